/*
 * Shows a dialog body inside a panel built from the "MyPanel1" Resources prefab. It works like
 * MyPanel but leaves the dim screen as the prefab sets it. Show instantiates the panel, stores the
 * animation type, adds the body and shows it with no title. Reposition sizes WindowMain to the
 * body's UIWidget.
 */
using System;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class MyPanel1 : DialogBase
	{

		private UIWidget			_uiWidget;
		
		/// <summary>
		/// 패널프리팹의 리소스 이름. Resources 폴더 안에 정해진 문자열로 된 리소스 이름을 가진 프리팹이 있어야 한다.
		/// </summary>
		private const string PrefabResourceName = "MyPanel1";
		
		public static MyPanel1 Show(string bodyPrefabName, AnimationType anim, bool cache = true, Action<int, object> actionOnFinish = null)
		{
			// Calls the string extension from the extensions namespace; the private helper below
			// is not an extension method.
			var body = bodyPrefabName.CreateGameObjectFromPrefab<DialogBody>(cache);
			return Show(body, anim, actionOnFinish);
		}

		/// <summary>
		/// 팝업창을 띄우고 표시해주는 정적함수
		/// </summary>
		public static MyPanel1 Show(DialogBody body, AnimationType anim, Action<int, object> actionOnFinish = null)
		{
			try
			{
				var dialog = PrefabResourceName.CreateGameObjectFromPrefab<MyPanel1>();
				dialog._animationType = anim;

				dialog.AddDialogBody(body);
				dialog.Show(null, actionOnFinish);

				return dialog;
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				// Returns null when the panel can't be built, so callers must check the result.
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
		/// Returns null for an empty name or a missing prefab; otherwise it returns the T component
		/// of a new instance, which is null if the prefab has none.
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
