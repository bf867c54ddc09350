/*
 * A list row of a popup menu that shows the Text of its PopupMenuItemInfo. SetData lets the base
 * class store the data, reads it back as PopupMenuItemInfo and writes its Text into Label. When
 * the data is not of that type, the label keeps whatever it showed before.
 */
using System;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets.dialog
{
	public class PopupMenuItemTemplate : MyUIWrapContentItem
	{
		public class PopupMenuItemInfo
		{
			public int ID;
			public string Text;
		}

		public UILabel Label;

		public override MyUIWrapContentItem SetData(object data, int index)
		{
            try
            {
                base.SetData(data, index);

                var itemInfo = GetData<PopupMenuItemInfo>();
                if (itemInfo == null)
                    return this;

                Label.text = itemInfo.Text;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

			return this;
		}
	}
}
