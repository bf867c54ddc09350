/*
 * Shows a dialog body inside a panel built from the "MyPanel" Resources prefab. Show instantiates
 * the panel, stores the animation type, sets the dim screen's alpha, adds the body and shows it
 * with no title. Reposition then makes WindowMain the same size as the body's UIWidget.
 */
using com.melnezo.garvibex.core.client.unity.extensions;
using System;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class MyPanel : DialogBase
	{
		private UIWidget			_uiWidget;
		
		/// <summary>
		/// 패널프리팹의 리소스 이름. Resources 폴더 안에 정해진 문자열로 된 리소스 이름을 가진 프리팹이 있어야 한다.
		/// </summary>
		private const string PrefabResourceName = "MyPanel";

		public static MyPanel Show(string bodyPrefabName, AnimationType anim, bool cache = true, Action<int, object> actionOnFinish = null)
		{
			// This is the string extension from the extensions namespace, not the private static
			// helper below, since that helper is not an extension method.
			var body = bodyPrefabName.CreateGameObjectFromPrefab<DialogBody>(cache);
			return Show(body, anim, actionOnFinish);
		}

		/// <summary>
		/// 팝업창을 띄우고 표시해주는 정적함수
		/// </summary>
		public static MyPanel Show(DialogBody body, AnimationType anim, Action<int, object> actionOnFinish = null)
		{
			try
			{
				var dialog = PrefabResourceName.CreateGameObjectFromPrefab<MyPanel>();
				dialog._animationType = anim;

				dialog.DimScreen.GetComponent<UISprite>().alpha = 0.8627451f;

				dialog.AddDialogBody(body);
				dialog.Show(null, actionOnFinish);

				return dialog;
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				// Callers get null when the prefab is missing or setup throws, so they must check
				// the result.
				return null;
			}
		}

		public override void Reposition()
		{
			try
			{
				base.Reposition();

				if (_widgetDialogBody == null)
					return;

				if (_uiWidget == null)
					_uiWidget = _widgetDialogBody.GetComponent<UIWidget>();

				if (_uiWidget != null)
				{
					// The window is sized from the body alone, with no room added for a header.
					WindowMain.width = _uiWidget.width;
					WindowMain.height = _uiWidget.height;
				}
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Returns null for a null or empty name or a missing resource; otherwise it instantiates
		/// the prefab and returns its T component, which is null if the prefab has none.
		/// </summary>
		private static T CreateGameObjectFromPrefab<T>(string prefabName, bool cache = true) where T : MonoBehaviour
		{
			if (string.IsNullOrEmpty(prefabName))
				return null;

			var prefab = Resources.Load<GameObject>(prefabName);
			return prefab == null ? null : Instantiate(prefab).GetComponent<T>();
		}
	}
}
