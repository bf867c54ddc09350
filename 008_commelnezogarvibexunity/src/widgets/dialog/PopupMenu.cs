/*
 * Opens a popup menu: it builds a PopupMenuDialogBody, gives it the items and an anchor position,
 * and shows it in a MyPanel with a scale animation. When the panel finishes, the chosen
 * PopupMenuItemInfo, or null, goes to onFinished. After Show, the panel's background is hidden and
 * the dim screen made almost clear, so only the menu itself stands out.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class PopupMenu 
	{
		private const string PrefabResourceName = "PopupMenuDialogBody";

		public static void Show(List<PopupMenuItemTemplate.PopupMenuItemInfo> menus, Vector3 localPosition, Action<PopupMenuItemTemplate.PopupMenuItemInfo> onFinished)
		{
            try
            {
				// Without a callback nothing is created, since there would be no way to report the
				// choice.
				if(onFinished == null)
					return;

				var body = PrefabResourceName.CreateGameObjectFromPrefab<PopupMenuDialogBody>();
                body.SetData(menus, localPosition);

                var dialog = MyPanel.Show( body, DialogBase.AnimationType.SCALE, (result, data) =>
                {
                    try
                    {
                        if (data == null)
                            onFinished.Invoke(null);
                        else
                            onFinished.Invoke(data as PopupMenuItemTemplate.PopupMenuItemInfo);
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessException(ex);
                    }
                });

                // Done after Show, so it overrides the alpha MyPanel.Show just set on the dim
                // screen.
                NGUITools.SetActive(dialog.BackgroundSprite.gameObject, false);
                dialog.DimScreen.GetComponent<UISprite>().alpha = 0.1f;

            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
		}
	}
}
