/*
 * Marks a game object with a single Exclude flag, which is true unless changed in the Inspector.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
	public class FlexBoxChild : MonoBehaviour
	{
		public bool Exclude = true;
	}
}
