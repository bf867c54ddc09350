/*
 * Adds no members; all of its behavior comes from BaseAnimator.
 */
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
	public class MatchTimeController :
		BaseAnimator
	{
	}
}
