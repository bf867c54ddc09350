/*
 * Shows a titled window built from the "Window" Resources prefab around a dialog body. Show
 * instantiates the window, stores the animation type, adds the body and passes the title to the
 * base Show. Reposition fits the header and main window to the body's UIWidget and applies
 * IsShowCloseButton to both the close button and the header's collider.
 */
using System;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class Window : DialogBase
	{
		private static string PrefabResourceName = "Window";
        public UIWidget     DialogHeader;
        public GameObject   CloseButton;
        public bool        IsShowCloseButton = true;

        /// <summary>
        /// 신규로 생성해서 Window를 띄운다.
        /// </summary>
        /// <param name="dialogBodyPrefabName">Body가 될 프리팹의 이름</param>
        /// <param name="actionOnFinish">완료될 때 호출되는 함수</param>
        public static Window Show( string title, string dialogBodyPrefabName, AnimationType anim = AnimationType.TOP_TO_CENTER, bool cache = false, Action<int, object> actionOnFinish = null )
		{
            // Unlike MyPanel, this overload defaults cache to false.
            var dialogBody = dialogBodyPrefabName.CreateGameObjectFromPrefab<DialogBody>( cache);
            return Show( title, dialogBody, anim, actionOnFinish);
        }

        /// <summary>
        /// 팝업창을 띄우고 표시해주는 정적함수
        /// </summary>
        public static Window Show( string title, DialogBody dialogBody, AnimationType anim = AnimationType.TOP_TO_CENTER, Action<int, object> actionOnFinish = null )
		{
			try
			{
                var windowGameObject = PrefabResourceName.CreateGameObjectFromPrefab<Window>();
                windowGameObject._animationType = anim;
                windowGameObject.AddDialogBody( dialogBody);
                windowGameObject.Show( title, actionOnFinish);

                return windowGameObject;
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				// Null on failure, so callers must check the result before using it.
				return null;
			}
		}

		protected override void InitStart()
		{
			try
			{
				base.InitStart();

                // Sets the close button early; Reposition applies the flag again on each pass.
                NGUITools.SetActive( CloseButton, IsShowCloseButton);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		public override void Reposition()
		{
			try
			{
				base.Reposition();

				if (_widgetDialogBody == null)
					return;

				var widget = _widgetDialogBody.GetComponent<UIWidget>();
				if( widget != null)
		        {
					DialogHeader.width = widget.width;
					WindowMain.width = widget.width;
					// The main window is as tall as the body plus the header, and the header is as
					// wide as the body.
					WindowMain.height = widget.height + DialogHeader.height;
				}

                // Applied again on every pass, so changing IsShowCloseButton after start takes
                // effect at the next Reposition.
                NGUITools.SetActive( CloseButton, IsShowCloseButton);
				// The header's BoxCollider is enabled only when the close button is shown.
				DialogHeader.GetComponent<BoxCollider>().enabled = IsShowCloseButton;
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}
	}
}
