/*
 * Builds a dialog from the "Dialog" prefab, places a body inside it and sizes the window to fit
 * that body. The name-based Show loads the body prefab and passes it to the body-based Show. That
 * overload sets the animation, attaches the body and shows the dialog. It returns null if any of
 * these steps throws.
 */
namespace com.melnezo.garvibex.unity.widgets.dialog
{
	using System;

	using com.melnezo.garvibex.core.client.unity.extensions;
	using com.melnezo.garvibex.core.share;

	using UnityEngine;

	public class Dialog : DialogBase
	{
		private const string PrefabResourceName = "Dialog";

		private UIWidget _uiWidget;

		public static Dialog Show(string title, string dialogBodyPrefabName, AnimationType anim = AnimationType.TOP_TO_CENTER,
			Action<int, object> actionOnFinish = null)
		{
			var body = Extensions.CreateGameObjectFromPrefab<DialogBody>(dialogBodyPrefabName);
			return Show(title, body, anim, actionOnFinish);
		}

		public static Dialog Show(string title, DialogBody dialogBody, AnimationType anim = AnimationType.TOP_TO_CENTER,
			Action<int, object> actionOnFinish = null)
		{
			try
			{
				var dialog = Extensions.CreateGameObjectFromPrefab<Dialog>(PrefabResourceName);
				dialog._animationType = anim;

				dialog.AddDialogBody(dialogBody);
				dialog.Show(title, actionOnFinish);
				return dialog;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
				return null;
			}
		}

		public override void Reposition()
		{
			try
			{
				base.Reposition();

				if (_widgetDialogBody == null)
				{
					return;
				}

				if (_uiWidget == null)
				{
					// Looked up once and cached. WindowMain then takes the body widget's width and
					// height, so the window frame matches its content.
					_uiWidget = _widgetDialogBody.GetComponent<UIWidget>();
				}

				if (_uiWidget != null)
				{
					WindowMain.width = _uiWidget.width;
					WindowMain.height = _uiWidget.height;
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		public override void AddDialogBody(DialogBody widget)
		{
			try
			{
				base.AddDialogBody(widget);

				if (widget == null)
				{
					return;
				}

				// Starts from the body's cancel result, so closing without an explicit result
				// reports that value.
				_dialogResult = widget.DefaultCancelResult;
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}
	}
}
