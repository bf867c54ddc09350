/*
 * Renders one GridScrollList row. SetData takes a List<object>, destroys the previous cells, and
 * clones TemplateWidget under Container once per element. Each cell gets its data, a click path to
 * GridItem, and a Grid.OnItemSetData call, and the container is then asked to reposition.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.list {
    public class GridScrollWrapContentItem : MyUIWrapContentItem {
        public GridScrollList Grid;
        public FlexBoxContainer Container;
        public GameObject TemplateWidget;
        public GridScrollListItem GridItem;

        public override MyUIWrapContentItem SetData(object data, int index) {
            try {
                base.SetData(data, index);
                Clear();
                // The row is whatever GridScrollList built. A missing or empty row leaves the
                // container emptied.
                var difData = GetData<List<object>>();
                if (difData == null || difData.Count <= 0) {
                    return this;
                }
                for (int i = 0; i < difData.Count; i++) {
                    var item = NGUITools.AddChild(Container.gameObject, TemplateWidget.gameObject);
                    NGUITools.SetActive(item, true);
                    var scrollWrapItem = item.GetComponent<MyUIWrapContentItem>();
                    // Cells get their index within the row (0..n−1), not a position in the full
                    // data.
                    scrollWrapItem.SetData(difData[i], i);
                    // The template is expected to carry both MyUIWrapContentItem and
                    // ScrollListItem.
                    var scrollListItem = item.GetComponent<ScrollListItem>();
                    scrollListItem.SetOnClickedCallback(OnItemClicked);
                    if (Grid.OnItemSetData != null) {
                        Grid.OnItemSetData(scrollWrapItem);
                    }
                }
                Container.ResetUpdateOnceReposition();
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
            return this;
        }

        void Start() {
            try {
                // Hides the template so it never appears as a cell.
                NGUITools.SetActive(TemplateWidget, false);
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }

        void Clear() {
            Transform t1 = Container.transform;
            Transform t2 = TemplateWidget.transform;
            for (int i = t1.childCount - 1; i >= 0; i--) {
                Transform t = t1.GetChild(i);
                // Keeps the template child and destroys only the clones.
                if (t != t2) {
                    NGUITools.Destroy(t.gameObject);
                }
            }
            NGUITools.SetActive(TemplateWidget.gameObject, false);
        }

        /// <summary>
        /// Forwards the clicked cell, not this row, to GridItem's click callback.
        /// </summary>
        private void OnItemClicked(MyUIWrapContentItem item) {
            try {
                GridItem.RaiseClickEvent(item);
            } catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
