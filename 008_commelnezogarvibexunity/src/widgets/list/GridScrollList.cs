/*
 * Splits flat data into rows of ItemPerLine entries before handing them to ScrollList.SetData, so
 * each wrap item receives one row as a List<object>.
 */
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.unity.widgets.list {
    public class GridScrollList : ScrollList {
        public int ItemPerLine = 1;
        public Action<MyUIWrapContentItem> OnItemSetData;
        public override object SetData(object[] data, bool clearWidgets = true, bool clearData = true, bool resetScroll = true, int insertIndex = int.MaxValue) {
            // Null or empty data goes through unchanged.
            if (data == null || data.Length <= 0) {
                return base.SetData(data, clearWidgets, clearData, resetScroll, insertIndex);
            }
            var arrayData = new List<List<object>>();
            // The outer loop advances only through the inner one, so ItemPerLine must be at least
            // 1. Example: 7 items at 3 per line give rows of 3, 3 and 1.
            for (int i = 0; i < data.Length;) {
                var row = new List<object>();
                arrayData.Add(row);
                for (int j = 0; j < ItemPerLine && i < data.Length; j++, i++) {
                    row.Add(data[i]);
                }
            }
            return base.SetData(arrayData.ToArray(), clearWidgets, clearData, resetScroll, insertIndex);
        }
    }
}
