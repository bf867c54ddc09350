/*
 * Keeps a list of dialog bodies in the order they were shown, and decides whether a back press is
 * consumed by a dialog or left to the scene.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.widgets.panel;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.tooltip;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public static class DialogManager
	{
		private static readonly List<DialogBody> _showingDialogs = new List<DialogBody>();
		// NOTE: should be called by Dialog Widget
		internal static void RegisterShowingDialog(DialogBody dlg) { if (dlg != null) { _showingDialogs.Add(dlg); } }
		internal static void UnregisterShowingDialog(DialogBody dlg) { if (dlg != null) { _showingDialogs.Remove(dlg); } }
		// OK to PREVENT scene back : return true
		public static bool OnBackButtonClicked()
		{
			try
			{
				// Only the most recently registered dialog is considered. A waiting panel swallows
				// back without closing. An inactive top dialog returns false so the scene handles
				// back. Otherwise the dialog closes with its default cancel result, and its host
				// then unregisters it.
				if (_showingDialogs.Count <= 0) { return false; }
				DialogBody dlg = _showingDialogs[_showingDialogs.Count - 1];
				if (dlg is WaitingPanelDialogBody)
				{
					return true;
				}
				if (Definition.GetActive(dlg) == false)
				{
					return false;
				}
				dlg.Close(dlg.DefaultCancelResult, null);
				return true;
			}
			catch (Exception err) 
			{ 
				ExceptionManager.ProcessException(err);
				return false;
			}
		}
	}
}
