/*
 * Relays the OnClick message on the dimmed background to OnClicked, and drops all subscribers on
 * destroy.
 */
using System;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class DialogDimScreen : MonoBehaviour
	{
		public event Action OnClicked;

		void OnClick()
		{
			if (OnClicked != null) { OnClicked(); }
		}

		void OnDestroy()
		{
			OnClicked = null;
		}
	}
}
