/*
 * Static helpers that build a MessageBoxDialogBody from the prefab, fill in the message, title and
 * buttons, and show it through MyPanel. Alert, Confirm and Inform differ only in title and button
 * set. Every path ends in ShowEx, which uses the scale animation and turns off closing by
 * background click.
 */
using System;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.panel;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	/// <summary>
	/// NOTE: create GameObject from prefab, GameObject name must equals to prefab name for createing multiple GameObjects from same prefab.
	/// Usage:
	/// 	MessageBox.Show("message");
	/// </summary>
	public class MessageBox
	{
		public static MessageBoxDialogBody Alert(string message, Action<DialogResult> onFinished = null)
		{
			return MessageBox.Show(message
							, CMyLanguage.Cm_Sys_Alert
							, MessageBoxButtons.OK
							, onFinished);
		}
		public static MessageBoxDialogBody Confirm(string message, Action<DialogResult> onFinished = null)
		{
			return MessageBox.Show(message
							, CMyLanguage.Cm_Sys_Confirm
							, MessageBoxButtons.YesNo
							, onFinished);
		}
		public static MessageBoxDialogBody Inform(string message, Action<DialogResult> onFinished = null)
		{
			return MessageBox.Show(message
							, CMyLanguage.Cm_Sys_Inform
							, MessageBoxButtons.OK
							, onFinished);
		}
		public static MessageBoxDialogBody Show(string message, MessageBoxButtons buttons = MessageBoxButtons.OK, Action<DialogResult> onFinished = null)
		{
			return Show(message, CMyLanguage.Cm_Sys_Inform, buttons, onFinished);
		}
		public static MessageBoxDialogBody Show(string message, string title, MessageBoxButtons buttons = MessageBoxButtons.OK, Action<DialogResult> onFinished = null)
		{
			return ShowEx(message, title, buttons: buttons, onFinished: onFinished);
		}

		private const string PrefabResourceName = "MessageBoxDialogBody";
		/// <summary>
		/// A new body is created from the prefab on every call. The localize function goes to
		/// SetButtons. When onFinished is given, the integer result is cast to DialogResult, and
		/// any exception from the caller's callback goes to ExceptionManager. When it is absent, no
		/// finish callback is passed. The body is returned so the caller can keep or close it.
		/// </summary>
		public static MessageBoxDialogBody ShowEx(string message, string title
				, MessageBoxButtons buttons = MessageBoxButtons.OK
				, Func<string, string> localize = null
				, Action<DialogResult> onFinished = null)
		{
			MessageBoxDialogBody mbdb = PrefabResourceName.CreateGameObjectFromPrefab<MessageBoxDialogBody>(true);
			mbdb.SetMessage(message).SetTitle(title).SetButtons(buttons, localize);
			if (onFinished == null)
			{
				MyPanel.Show(mbdb, DialogBase.AnimationType.SCALE).HideWhenClickBackground = false;
			}
			else
			{
				MyPanel.Show(mbdb, DialogBase.AnimationType.SCALE, (int r, object d) =>
				{
					try { onFinished((DialogResult)r); }
					catch (Exception err) { ExceptionManager.ProcessException(err); }
				}).HideWhenClickBackground = false;
			}
			return mbdb;
		}
	}
}
