/*
 * Drives an NGUI scroll view whose rows are recycled by a wrap-content manager that clones a
 * template item. InitStart sizes the template from screen-relative ratios and creates the manager.
 * SetData, Reset and Remove then work through that manager, and InitStart, Reset and SetData each
 * show or hide the no-data placeholder. Row sizes can follow the screen: the ratios fix row height
 * or width as a fraction of it, and OnScreenSizeChanged resizes the live rows. Clicks from rows
 * come back through OnItemClicked, which keeps one selected ScrollListItem and forwards the click
 * to OnClicked.
 */
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.unity.common;
using System;
using com.melnezo.garvibex.core.share;
using System.Collections.Generic;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets.list
{
    public class ScrollList : MyMonoBehaviour
    {
        public MyUIWrapContent WrapContent;
        public ScrollListItem TemplateWidget;
        public UIScrollView ScrollView;
        public GameObject NoDataWidget;
        public bool SortData;
        /// <summary>
        /// Raised after the selection has been updated, with the wrap-content item that was
        /// clicked.
        /// </summary>
        public Action<MyUIWrapContentItem> OnClicked;

        /// <summary>
        /// Created lazily by SetupWrapContentManager from InitStart or SetData, whichever runs
        /// first.
        /// </summary>
        private MyUIWrapContentManager<object> _manager;
        private UIWidget _templateWidget;
        private ScrollListItem _selectedItem;
        private bool _isHorizontalScroll;

        /// <summary>
        /// A value of 0 or below turns screen-relative sizing off; for example, Y = 0.08 on a
        /// 1080-high screen gives rows 86 high.
        /// </summary>
        public float ItemSizeRatioX = -1;
		public float ItemSizeRatioY = -1;
        /// <summary>
        /// Copied to the template and to every created row; when false, clicking the already
        /// selected row raises OnClicked again.
        /// </summary>
        public bool UseSelection = true;
        public bool UseNoDataWidget = true;
        /// <summary>
        /// When false, the item spacing is not updated in InitStart, LateReposition or
        /// OnScreenSizeChanged, although OnItemCreated still applies the ratios to new rows.
        /// </summary>
        public bool AutoUpdateWrapItemSize = true;

        protected override void InitStart()
        {
            try
            {
                base.InitStart();

                // The scroll direction decides which template dimension becomes the wrap spacing.
                _isHorizontalScroll = ScrollView.movement == UIScrollView.Movement.Horizontal;

                if (_templateWidget == null) _templateWidget = TemplateWidget.GetComponent<UIWidget>();
                bool needUpdateWidgetCollider = false;
                // A height ratio always resizes the template, but it only becomes the spacing for
                // a vertical list; the width block below does the same for horizontal lists.
                if (AutoUpdateWrapItemSize && ItemSizeRatioY > 0 && _templateWidget != null)
                {
                    // For example, 1080 × 0.08 = 86.4, rounded to 86.
                    _templateWidget.SetHeight((Mathf.RoundToInt(Definition.ScreenHeight * ItemSizeRatioY)));
                    needUpdateWidgetCollider = true;

                    //reset item size
                    if (!_isHorizontalScroll)
                    {
                        WrapContent.itemSize = _templateWidget.height;
                        // The children are re-sorted after each spacing change, here and in the
                        // other places itemSize is set.
                        WrapContent.SortAlphabetically();
                    }
                }

                if (AutoUpdateWrapItemSize && ItemSizeRatioX > 0 && _templateWidget != null)
                {
                    _templateWidget.SetWidth(Mathf.RoundToInt(Definition.ScreenWidth * ItemSizeRatioX));
                    needUpdateWidgetCollider = true;

                    //reset item size
                    if (_isHorizontalScroll)
                    {
                        WrapContent.itemSize = _templateWidget.width;
                        WrapContent.SortAlphabetically();
                    }
                }
                if (needUpdateWidgetCollider)
                {
                    // The collider is resized once after either dimension changes, so the click
                    // area matches the new template size.
                    _templateWidget.ResizeCollider();
                }

                // The manager must exist before HasData can be asked on the next line.
                SetupWrapContentManager();

                NGUITools.SetActive(NoDataWidget, UseNoDataWidget && (_manager == null || !_manager.HasData()));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// base.Destroy sits outside the try, so it still runs if the manager cleanup throws.
        /// </summary>
        protected override void Destroy()
        {
            try
            {
                _selectedItem = null;
                _templateWidget = null;
                if (_manager != null) _manager.Destroy();
                _manager = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            base.Destroy();
        }

        protected override void LateReposition()
        {
            try
            {
                base.LateReposition();
                // When no positive ratio fixes the size, the spacing follows the template's
                // current height or width, which is read again on every reposition.
                if (AutoUpdateWrapItemSize && !_isHorizontalScroll && !(ItemSizeRatioY > 0))
                {
                    WrapContent.itemSize = _templateWidget.height;
                    WrapContent.SortAlphabetically();
                }
                else if (AutoUpdateWrapItemSize && _isHorizontalScroll && !(ItemSizeRatioX > 0))
                {
                    WrapContent.itemSize = _templateWidget.width;
                    WrapContent.SortAlphabetically();
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        protected override void OnScreenSizeChanged(ScreenSizeChangedSignalArgs[] args)
        {
            try
            {
                base.OnScreenSizeChanged(args);

                // Both loops walk every child of the wrap content, active or not; children without
                // a UIWidget are skipped.
                if (AutoUpdateWrapItemSize && ItemSizeRatioY > 0)
                {
                    // Computed from the screen size after the change.
                    int newHeight = Mathf.RoundToInt(Definition.ScreenHeight * ItemSizeRatioY);
                    Transform t = WrapContent.transform;
                    for (int i = t.childCount - 1; i >= 0; i--)
                    {
                        UIWidget w = t.GetChild(i).GetComponent<UIWidget>();
                        if (w != null) w.height = newHeight;
                    }

                    if (!_isHorizontalScroll)
                    {
                        WrapContent.itemSize = newHeight;
                        WrapContent.SortAlphabetically();
                    }
                }

                if (AutoUpdateWrapItemSize && ItemSizeRatioX > 0)
                {
                    int newWidth = Mathf.RoundToInt(com.melnezo.garvibex.unity.common.Definition.ScreenWidth * ItemSizeRatioX);
                    Transform t = WrapContent.transform;
                    for (int i = t.childCount - 1; i >= 0; i--)
                    {
                        UIWidget w = t.GetChild(i).GetComponent<UIWidget>();
                        if (w != null) w.width = newWidth;
                    }

                    if (_isHorizontalScroll)
                    {
                        WrapContent.itemSize = newWidth;
                        WrapContent.SortAlphabetically();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void Reset(bool resetScroll = true)
        {
            try
            {
                // Does nothing to the data when no manager exists yet, but still updates the
                // placeholder and the scroll position.
                if (_manager != null) _manager.Reset();

                NGUITools.SetActive(NoDataWidget, UseNoDataWidget && (_manager == null || !_manager.HasData()));

                if (resetScroll) ScrollView.ResetPosition();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// The flags and insertIndex go unchanged to the manager, together with the scroll
        /// direction; returns what the manager returns, or null on failure.
        /// </summary>
        public virtual object SetData(object[] data, bool clearWidgets = true, bool clearData = false,
            bool resetScroll = true, int insertIndex = Int32.MaxValue)
        {
            try
            {
                // SetData can run before InitStart, so the manager is created here if needed.
                SetupWrapContentManager();
                if (ScrollView != null) _isHorizontalScroll = ScrollView.movement == UIScrollView.Movement.Horizontal;

                // A non-null array is copied into a new list before it reaches the manager; null
                // is passed on as null.
                List<object> newData =
                    _manager.SetData(data == null ? null : new List<object>(data), clearWidgets, clearData,
                        _isHorizontalScroll, insertIndex);

                NGUITools.SetActive(NoDataWidget, UseNoDataWidget && (_manager == null || !_manager.HasData()));

                if (resetScroll && ScrollView != null)
                {
                    if (!_isHorizontalScroll)
                    {
                        ScrollView.ResetPosition();
                        // For a vertical list, a second reset is scheduled through UnityThread.Run
                        // with a delay argument of 200.
                        UnityThread.Run(200, new object(), () => { ScrollView.ResetPosition(); }, true);
                    }
                    else
                    {
                        // A horizontal list instead moves the scroll view's transform straight
                        // back to the origin.
                        ScrollView.transform.localPosition = Vector3.zero;
                    }
                }
                return newData;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return null;
            }
        }

        public void SetNoDataText(string text)
        {
            try
            {
                // The placeholder's first child must carry a MyLabel, which is preferred, or a
                // UILabel; if both are missing the access throws and is only logged.
                MyLabel label = NoDataWidget.transform.GetChild(0).GetComponent<MyLabel>();
                if (label != null) label.SetText(text);
                else NoDataWidget.transform.GetChild(0).GetComponent<UILabel>().text = text;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Picks the localised loading text or no-data text.
        /// </summary>
        public void SetNoDataText(bool isLoading)
        {
            if (isLoading)
            {
                SetNoDataText(CMyLanguage.Cm_Sys_LoadingData);
            }
            else
            {
                SetNoDataText(CMyLanguage.Cm_Sys_NoData);
            }
        }

        public void Remove(object item)
        {
            try
            {
                // Before any manager exists this throws on null and the error is only logged.
                _manager.Remove(item);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Returns component T from the first active child whose item matches the data; data with
        /// no active row, or any error, gives default(T).
        /// </summary>
        public T FindItem<T>(object data)
        {
            try
            {
                MyUIWrapContentItem result = null;
                Transform t = WrapContent.transform;
                for (int i = 0, iMax = t.childCount; i < iMax; ++i)
                {
                    Transform child = t.GetChild(i);
                    if (child == null || !child.GetActive()) continue;

                    MyUIWrapContentItem item = child.GetComponent<MyUIWrapContentItem>();
                    if (item == null) continue;

                    if (item.IsMatchData(data))
                    {
                        result = item;
                        break;
                    }
                }

                if (result == null) return default(T);

                return result.GetComponent<T>();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return default(T);
            }
        }

        public void SetSelected(object data)
        {
            try
            {
                // Goes through the same path as a real click, so OnClicked is raised as well.
                MyUIWrapContentItem item = FindItem<MyUIWrapContentItem>(data);
                if (item == null) return;

                OnItemClicked(item);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        
        public ScrollListItem GetSelectedItem()
        {
            // Null when nothing is selected.
            return _selectedItem;
        }

        /// <summary>
        /// Unmarks the row, removes a leftover hover tint and forgets it, without raising
        /// OnClicked.
        /// </summary>
        public void ClearSelected()
        {
            try
            {
                if (_selectedItem == null) return;

                _selectedItem.SetSelected(false);
                _selectedItem.ClearHoverColor();
                _selectedItem = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void SetupWrapContentManager()
        {
            // Runs only once; later calls keep the existing manager and callbacks.
            if (_manager != null) return;

            _manager = new MyUIWrapContentManager<object>(WrapContent, TemplateWidget, SortData, 10);
            TemplateWidget.SetOnClickedCallback(OnItemClicked);
            TemplateWidget.UseSelection = UseSelection;

            // OnItemCreated sets the click callback and UseSelection again on every created row.
            _manager.OnItemCreated = OnItemCreated;
        }

        /// <summary>
        /// Overrides that do not call this base lose the click wiring and the ratio sizing of new
        /// rows.
        /// </summary>
        protected virtual void OnItemCreated(GameObject go)
        {
            try
            {
                if (go == null) return;

                ScrollListItem myItem = go.GetComponent<ScrollListItem>();
                if (myItem != null)
                {
                    myItem.SetOnClickedCallback(OnItemClicked);
                    myItem.UseSelection = UseSelection;

                    // GetComponentsInChildren includes the row itself; nested items get
                    // UseSelection but not the click callback.
                    ScrollListItem[] children = myItem.GetComponentsInChildren<ScrollListItem>();
                    if (children != null)
                    {
                        foreach (var child in children)
                        {
                            if (child == null) continue;
                            child.UseSelection = UseSelection;
                        }
                    }
                }

                // Applied whether or not AutoUpdateWrapItemSize is set.
                if (ItemSizeRatioY > 0)
                {
                    UIWidget w = go.GetComponent<UIWidget>();
                    if (w != null)
                    {
                       w.height = (Mathf.RoundToInt(Definition.ScreenHeight * ItemSizeRatioY));
                    }
                }

                if (ItemSizeRatioX > 0)
                {
                    UIWidget w = go.GetComponent<UIWidget>();
                    if (w != null)
                    {
                        w.width = (Mathf.RoundToInt(Definition.ScreenWidth * ItemSizeRatioX));
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        private void OnItemClicked(MyUIWrapContentItem item)
        {
            try
            {
                if (item == null) return;

                ScrollListItem clickedItem = item.GetComponent<ScrollListItem>();
                if (clickedItem == null) return;
                // With selection on, clicking the current row is ignored; with it off, every click
                // is forwarded.
                if (UseSelection && clickedItem == _selectedItem) return;
                // The old row is unmarked in its own try, so a failure there does not block the
                // new selection.
                try
                {
                    if (_selectedItem != null)
                    {
                        _selectedItem.SetSelected(false);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex);
                }
                
                _selectedItem = clickedItem;
                // The row is tracked as selected even when UseSelection is off; it simply shows no
                // selected colour then.
                _selectedItem.SetSelected(true);

                if (OnClicked != null) OnClicked(item);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
