/*
 * Lets grid cells fire the inherited click callback with the clicked cell, reporting any exception
 * the callback throws.
 */
using System;

namespace com.melnezo.garvibex.unity.widgets.list {
    public class GridScrollListItem : ScrollListItem {
        public void RaiseClickEvent(MyUIWrapContentItem item) {
            try {
                if (_callbackOnClicked != null) {
                    _callbackOnClicked(item);
                }
            }
            catch (Exception ex) {
                core.share.ExceptionManager.ProcessException(ex);
            }
        }
    }
}
