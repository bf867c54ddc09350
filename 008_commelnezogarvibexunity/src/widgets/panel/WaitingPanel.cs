/*
 * Keeps at most one waiting panel on screen and tracks it through two static fields, one for the
 * panel and one for its body. Show creates the panel, or only updates its label if one already
 * exists. Hide and the panel's close callback both clear the fields. Exceptions go to
 * ExceptionManager instead of the caller.
 */
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.panel
{
	public class WaitingPanel
	{
		private const string PrefabResourceName = "WaitingPanelDialogBody";

		static MyPanel _currentPanel = null;
		static WaitingPanelDialogBody _currentBody = null;

		public static void Show(bool animate = true)
		{
			Show(CMyLanguage.Cm_Sys_Waiting, animate);
		}

		public static void Show(string text, bool animate = true, bool hideWhenClickBackground = false)
		{
			try
			{
				// When a panel is already open, the animate and hideWhenClickBackground arguments
				// are ignored and only the text changes.
				if (_currentPanel != null && _currentBody != null)
				{
					_currentBody.Label.text = text;

					return;
				}

				// Tạo
				_currentBody = Extensions.CreateGameObjectFromPrefab<WaitingPanelDialogBody>(PrefabResourceName);
				_currentBody.Label.text = text;
				_currentPanel = MyPanel.Show(_currentBody, animate ? DialogBase.AnimationType.Zoom : DialogBase.AnimationType.None, delegate (int ret, object data) {
					try
					{
						// Clearing the fields here lets the next Show build a new panel once this
						// one has closed.
						_currentPanel = null;
						_currentBody = null;
					}
					catch (System.Exception ex)
					{
						ExceptionManager.ProcessException(ex);
					}
				});
				_currentPanel.HideWhenClickBackground = hideWhenClickBackground;
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		public static void Hide()
		{
			try
			{
				if (_currentPanel == null)
					return;

				_currentPanel.Hide();

				_currentPanel = null;
				_currentBody = null;
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}
	}
}
