/*
 * Shows the list of a popup menu and turns a click into the dialog result. SetData sizes and
 * places the window before the items exist: it measures the longest text with the template label,
 * sets width and height from screen-relative margins, and clamps the position onto the screen.
 * After layout, LateReposition widens the window again from the labels that were actually created.
 * InitStart connects list clicks to OnItemClicked, which closes the dialog with the chosen item.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.list;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class PopupMenuDialogBody : DialogBody
	{

		public ScrollList MenuScrollList;

		protected override void InitStart()
		{
            try
            {
				base.InitStart();

				MenuScrollList.OnClicked = OnItemClicked;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
		}

		protected override void LateReposition()
		{
			base.LateReposition();

			try
			{
				var labels = MenuScrollList.WrapContent.GetComponentsInChildren<UILabel>();
				if (labels == null || labels.Length <= 0)
					return;

				// Starts at int.MinValue so the first label's width always replaces it.
				var maxWidth = int.MinValue;
				foreach (var item in labels)
				{
					maxWidth = Mathf.Max(maxWidth, item.width);
				}

				maxWidth += 4;
				// The margin is the larger of 20% of the content width and 5% of the screen width.
				var horzMargin = Mathf.Max(maxWidth * 0.2f, Definition.ScreenWidth * 0.05f);

                var window = GetComponent<UIWidget>();
                window.width = Mathf.RoundToInt(maxWidth + horzMargin);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		public void SetData(List<PopupMenuItemTemplate.PopupMenuItemInfo> menus, Vector3 localPosition)
		{
			try
			{
				var screenWidth = Definition.ScreenWidth;
				var screenHeight = Definition.ScreenHeight;

				var maxWidth = int.MinValue;
				string longestText = null;
				// Longest by character count, not printed width; on a tie the first item is kept.
				foreach (var item in menus)
				{
					if (maxWidth < item.Text.Length)
					{
						maxWidth = item.Text.Length;
						longestText = item.Text;
					}
				}

				var templateLabel = this.MenuScrollList.TemplateWidget.GetComponent<PopupMenuItemTemplate>().Label;
				templateLabel.text = longestText;
				// Forces the label to update so printedSize reflects the new text.
				templateLabel.MarkAsChanged();
				var labelSize = templateLabel.printedSize;

				// Trace: printed width 150 for 10 characters gives 170, then 174 below; on a
				// 1200-wide screen the margin is max(34.8, 60) = 60, so the window is 234 wide. An
				// empty list gives 0, so the width comes only from the 4 and the margin.
				maxWidth = string.IsNullOrEmpty(longestText)
					? 0
					: Mathf.RoundToInt(labelSize.x + longestText.Length * 2);
				// Cleared so the template doesn't show the measuring text.
				templateLabel.text = string.Empty;

				maxWidth += 4;
				var horzMargin = Mathf.Max(maxWidth * 0.2f, screenWidth * 0.05f);

				var window = GetComponent<UIWidget>();
				var menuItemHeight = screenHeight * 0.1f;
				var vertMargin = menuItemHeight * 0.5f;
				window.width = Mathf.RoundToInt(maxWidth + horzMargin);
				// Each row is 10% of the screen height; more than 5 items caps the window at 5
				// rows plus half a row, so on an 800-high screen 7 items give 440 and 3 items give
				// 240.
				window.height = menus.Count > 5
					? Mathf.RoundToInt(menuItemHeight * 5 + vertMargin)
					: Mathf.RoundToInt(menuItemHeight * menus.Count);

				
				// The given position is used as the menu's top-left corner, turned into the center
				// that localPosition expects.
				var localPositionX = localPosition.x + window.width / 2;
				var localPositionY = localPosition.y - window.height / 2;

				// Each clamp pulls an edge back inside the screen, measured from the screen
				// center; if the window is larger than the screen, the later clamp in each pair
				// wins.
				if (localPositionX + window.width / 2 > screenWidth / 2)
				{
					localPositionX = screenWidth / 2 - window.width / 2;
				}

				if (localPositionX - window.width / 2 < -screenWidth / 2)
				{
					localPositionX = -screenWidth / 2 + window.width / 2;
				}

				if (localPositionY - window.height / 2 < -screenHeight / 2)
				{
					localPositionY = -screenHeight / 2 + window.height / 2;
				}

				if (localPositionY + window.height / 2 > screenHeight / 2)
				{
					localPositionY = screenHeight / 2 - window.height / 2;
				}

				window.transform.localPosition = new Vector3(localPositionX, localPositionY, 0);

				MenuScrollList.SetData(menus.ToArray());
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		private void OnItemClicked(MyUIWrapContentItem arg)
		{
            try
            {                
                if (arg == null)
                {
                    // A click with no item or no menu data closes with -1 and null, which
                    // PopupMenu passes on as null.
                    Close(-1, null );
                    return;
                }

                var data = arg.GetData<PopupMenuItemTemplate.PopupMenuItemInfo>();
                if (data == null)
                {
                    Close(-1, null );
                    return;
                }
                
                // Closes with 3 and the picked item; PopupMenu only looks at the data.
                Close(3, data );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
		}
	}
}
