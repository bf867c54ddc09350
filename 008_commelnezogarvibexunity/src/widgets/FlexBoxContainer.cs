/*
 * Arranges the child transforms of an NGUI container into a grid and can stretch them and resize
 * the container to fit. FindChildList gathers the eligible children, optionally in reverse and
 * then sorted, into a cached list. The base class's LateReposition hook calls the private
 * LateReposition(List) overload. That overload splits the children into groups of SubAxisLines
 * items and measures every group and every cross line. It then spreads the spare space by the
 * alignment settings, writes stretched sizes back to the widgets, and places each child from a
 * running cursor. GetWidgetInfo snapshots each widget's size, pivot and aspect settings so the
 * passes can work on plain numbers before anything is written back.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
    /// <summary>
    /// Lays out the children of this object. The enums below only select how sizes and positions
    /// are computed in the layout pass.
    /// </summary>
    [ExecuteInEditMode]
    public class FlexBoxContainer : MyMonoBehaviour
    {

        /// <summary>
        /// Column directions stack groups downward and place the items of a group left to right.
        /// Row directions place groups left to right and stack each group's items downward. With
        /// SubAxisLines of 1 this gives a single column or a single row. The reversed values only
        /// flip the order in which FindChildList collects the children.
        /// </summary>
        public enum FlexBoxDirection
        {
            Row,
            RowReversed,
            Column,
            ColumnReversed
        }

        /// <summary>
        /// Used twice: for spreading the groups and lines inside the container, and for placing an
        /// item inside its grid cell. For cell placement, SpaceBetween and SpaceAround act like
        /// Center, while Start, Stretch and None leave the item at the cell's start.
        /// </summary>
        public enum FlexBoxAlignment
        {
            Start,
            Center,
            End,
            Stretch,
            SpaceBetween,
            SpaceAround,
            None
        }

        /// <summary>
        /// Custom uses OnCustomSort when it is set, and otherwise the virtual Sort method. Any
        /// sorting runs after the reversed collection, so it replaces the order that a reversed
        /// direction produced.
        /// </summary>
        public enum SortingMode
        {
            None,
            Alphabetic,
            Horizontal,
            Vertical,
            Custom
        }

        public FlexBoxDirection Direction;
        public FlexBoxAlignment MainAxisAlignment;
        public FlexBoxAlignment ItemMainAxisAlignment = FlexBoxAlignment.Center;
        public FlexBoxAlignment SubAxisAlignment;
        public FlexBoxAlignment ItemSubAxisAlignment = FlexBoxAlignment.Center;
        /// <summary>
        /// Number of items per group. Values of zero or less are treated as 1.
        /// </summary>
        public int SubAxisLines = 1;
        /// <summary>
        /// When true, the child list is built once and reused until it is empty. Children added or
        /// removed later are not picked up while the cached list still has entries.
        /// </summary>
        public bool FixedChildrenList = true;
        /// <summary>
        /// Zero or negative means no limit on how many children are collected.
        /// </summary>
        public int MaxChildrend = -1;
        public bool HideInactiveChild = true;
        /// <summary>
        /// Added, after rounding, to the width or height written to the container when UpdateSize
        /// is on.
        /// </summary>
        public Vector2 PaddingSize = Vector2.zero;
        
        public SortingMode Sorting = SortingMode.None;
        /// <summary>
        /// Comparer used only when Sorting is Custom.
        /// </summary>
        public Comparison<Transform> OnCustomSort;
        /// <summary>
        /// When true, the container's own widget is resized to the computed content extent.
        /// </summary>
        public bool UpdateSize = false;
        /// <summary>
        /// When true, the parent UIScrollView found at start is reset after each layout.
        /// </summary>
        public bool UpdateScroll = false;


        /// <summary>
        /// Ordered children that the layout pass works on. It is filled by FindChildList and
        /// cleared on destroy.
        /// </summary>
        readonly List<Transform> _childs = new List<Transform>();
        private UIScrollView _scroll;

        
        /// <summary>
        /// Caches the nearest UIScrollView on this object or its parents. UpdateScroll has no
        /// effect when none is found.
        /// </summary>
        protected override void InitStart()
        {
            try
            {
                base.InitStart();
                _scroll = GetComponentInParent<UIScrollView>();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// base.Destroy sits outside the try block, so base cleanup still runs if clearing the list
        /// throws.
        /// </summary>
        protected override void Destroy()
        {
            try
            {
                _childs.Clear();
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
                // The list is rebuilt when it is empty or when FixedChildrenList is off. Otherwise
                // the cached order from an earlier call is reused.
                if (_childs == null || _childs.Count <= 0 || FixedChildrenList == false)
                {
                    FindChildList();
                }
                if (_childs != null && _childs.Count > 0)
                {
                    LateReposition(_childs);
                    // The scroll view is reset only after a layout that had children, so that it
                    // sees the new positions.
                    if (UpdateScroll && _scroll != null)
                    {
                        _scroll.ResetPosition();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Snapshot of one widget, sprite or panel. Width and Height stay writable because the
        /// stretch pass changes them before they are written back to the component.
        /// </summary>
        private class WidgetInfo
        {
            public int Width;
            public int Height;
            public readonly Vector2 PivotOffset;
            public readonly UIWidget.AspectRatioSource KeepAspectRatio;
            public readonly float AspectRatio;
            public readonly Transform Transform;
            public readonly UIWidget Widget;
            public readonly UISprite Sprite;
            public readonly UIPanel Panel;

            public WidgetInfo(int width, int height, Vector2 pivotOffset, UIWidget.AspectRatioSource keepAspectRatio, float aspectRatio,
                Transform transform, UIWidget widget, UISprite sprite, UIPanel panel)
            {
                Width = width;
                Height = height;
                PivotOffset = pivotOffset;
                KeepAspectRatio = keepAspectRatio;
                AspectRatio = aspectRatio;
                Transform = transform;
                Widget = widget;
                Sprite = sprite;
                Panel = panel;
            }
        }

        /// <summary>
        /// Computes the grid and places every child. All measuring and stretching happens on the
        /// WidgetInfo copies, and components change only at the write-back steps. If the container
        /// itself yields no WidgetInfo, nothing is done.
        /// </summary>
        private void LateReposition(List<Transform> childrend)
        {
            try
            {
                if (childrend == null) return;
                var widgetInfo = GetWidgetInfo(transform);
                if (widgetInfo == null) return;

                // The number of groups is the child count divided by the group size, rounded up.
                // For example, 7 children with SubAxisLines 3 give 7/3 = 2, and since 2*3 < 7 the
                // result becomes 3 groups.
                int lines = SubAxisLines <= 0 ? 1 : SubAxisLines;
                int main = childrend.Count / lines;
                if (main * lines < childrend.Count) main++;

                // info[group, line] holds the item at that grid cell. The max arrays give each
                // group's thickness along the stacking axis and each line's thickness across it.
                var info = new WidgetInfo[main, lines];
                var mainMaxSizes = new int[main];
                var subMaxSizes = new int[lines];
                var mainCounts = new int[main];
                var subCounts = new int[lines];

                int mainSize = 0;
                int subSize = 0;

                var mainSizes = new int[main];
                var subSizes = new int[lines];

                // Maxima start at int.MinValue so that the first item placed in a group or line
                // always sets them.
                for (int mainIndex = 0; mainIndex < main; mainIndex++)
                {
                    mainSizes[mainIndex] = 0;
                    mainMaxSizes[mainIndex] = int.MinValue;
                    mainCounts[mainIndex] = 0;
                }

                for (int subIndex = 0; subIndex < lines; subIndex++)
                {
                    subSizes[subIndex] = 0;
                    subMaxSizes[subIndex] = int.MinValue;
                    subCounts[subIndex] = 0;
                }

                int mainIdx = 0;
                int subIdx = 0;

                bool hasChilds = false;
                foreach (var t in childrend)
                {
                    if (t == null) continue;
                    // Inactive children are skipped here as well, because a fixed cached list may
                    // hold children that have since been deactivated.
                    if (HideInactiveChild && !t.GetActive()) continue;
                    UIStretch stretch = t.GetComponent<UIStretch>();
                    if (stretch != null && stretch.isActiveAndEnabled)
                    {
                        // An active UIStretch on the child has its Start method invoked by name
                        // with zero delay before the child's size is read.
                        stretch.Invoke("Start", 0);
                    }
                    var childInfo = GetWidgetInfo(t);
                    // Panels and children without a widget, sprite or panel are skipped. They take
                    // no cell, and the next item fills the cell they would have used.
                    if (childInfo == null || childInfo.Panel != null) continue;
                    info[mainIdx, subIdx] = childInfo;

                    mainCounts[mainIdx]++;
                    subCounts[subIdx]++;

                    // In column directions a group runs left to right. mainSizes then sums widths
                    // within a group, and mainMaxSizes keeps the tallest item as the group's
                    // height. subSizes sums heights down a line, and subMaxSizes keeps the widest
                    // item in that line. Row directions swap width and height in each of these
                    // roles.
                    if (IsVerticalDirection)
                    {
                        mainSizes[mainIdx] += childInfo.Width;
                        subSizes[subIdx] += childInfo.Height;

                        if (mainMaxSizes[mainIdx] < childInfo.Height) mainMaxSizes[mainIdx] = childInfo.Height;
                        if (subMaxSizes[subIdx] < childInfo.Width) subMaxSizes[subIdx] = childInfo.Width;
                    }
                    else
                    {
                        mainSizes[mainIdx] += childInfo.Height;
                        subSizes[subIdx] += childInfo.Width;

                        if (mainMaxSizes[mainIdx] < childInfo.Width) mainMaxSizes[mainIdx] = childInfo.Width;
                        if (subMaxSizes[subIdx] < childInfo.Height) subMaxSizes[subIdx] = childInfo.Height;
                    }

                    // subSize and mainSize end as the largest totals along each axis. They are the
                    // content extent used for the padding and for the container size.
                    if (subSize < subSizes[subIdx]) subSize = subSizes[subIdx];
                    if (mainSize < mainSizes[mainIdx]) mainSize = mainSizes[mainIdx];
                    hasChilds = true;

                    // Cells fill one group line by line before moving on to the next group.
                    subIdx++;
                    if (subIdx >= lines)
                    {
                        subIdx = 0;
                        mainIdx++;
                    }
                }

                // When no child could be measured, the method returns before anything is
                // stretched, moved or resized.
                if (hasChilds == false) return;
                // Clears every cell after the last placed item. The later loops stop a group at
                // its first null cell, so the unused tail of the grid is never read.
                for (; mainIdx < main; mainIdx++)
                {
                    for (; subIdx < lines; subIdx++)
                    {
                        info[mainIdx, subIdx] = null;
                    }
                    subIdx = 0;
                }

                // The space available on each axis is the larger of the container's size and the
                // content extent, so content is never squeezed below its measured size.
                int mainSizeNeeded = IsVerticalDirection ? Math.Max(widgetInfo.Width, mainSize) : Math.Max(widgetInfo.Height, mainSize);
                int subSizeNeeded = IsVerticalDirection ? Math.Max(widgetInfo.Height, subSize) : Math.Max(widgetInfo.Width, subSize);

                // Spreads the spare space along the group-stacking axis over the group
                // thicknesses, giving the remainder one unit at a time to the first groups. For
                // example, 20 spare units over 3 groups give 20/3 = 6 with a remainder of 2, so
                // the deltas are 7, 7 and 6. The post-decrement in add-- makes the first add
                // groups receive the extra unit.
                if (MainAxisAlignment == FlexBoxAlignment.Stretch)
                {
                    int remaing = (subSizeNeeded - subSize) / main;
                    int add = (subSizeNeeded - subSize) - (remaing * main);

                    for (int mainIndex = 0; mainIndex < main; mainIndex++)
                    {
                        var delta = remaing + ((add-- > 0) ? 1 : 0);
                        if (delta <= 0) continue;
                        mainMaxSizes[mainIndex] += delta;
                        if (subSize < mainMaxSizes[mainIndex]) subSize = mainMaxSizes[mainIndex];
                    }
                }

                // Same distribution as above, but the spare space across the groups goes to the
                // line thicknesses.
                if (SubAxisAlignment == FlexBoxAlignment.Stretch)
                {
                    int remaing = (mainSizeNeeded - mainSize) / lines;
                    int add = (mainSizeNeeded - mainSize) - (remaing * lines);

                    for (int mainIndex = 0; mainIndex < lines; mainIndex++)
                    {
                        var delta = remaing + ((add-- > 0) ? 1 : 0);
                        if (delta <= 0) continue;
                        subMaxSizes[mainIndex] += delta;
                        if (mainSize < subMaxSizes[mainIndex]) mainSize = subMaxSizes[mainIndex];
                    }
                }

                // Recomputed because the stretch steps may have raised mainSize or subSize.
                mainSizeNeeded = IsVerticalDirection ? Math.Max(widgetInfo.Width, mainSize) : Math.Max(widgetInfo.Height, mainSize);
                subSizeNeeded = IsVerticalDirection ? Math.Max(widgetInfo.Height, subSize) : Math.Max(widgetInfo.Width, subSize);

                // With Start, Center or End alignment, the available space on that axis shrinks to
                // the content extent. That leaves no padding, and the container is later sized to
                // fit the content exactly.
                if (UpdateSize)
                {
                    if (MainAxisAlignment != FlexBoxAlignment.None &&
                        MainAxisAlignment != FlexBoxAlignment.SpaceAround &&
                        MainAxisAlignment != FlexBoxAlignment.SpaceBetween &&
                        MainAxisAlignment != FlexBoxAlignment.Stretch)
                    {
                        subSizeNeeded = subSize;
                    }

                    if (SubAxisAlignment != FlexBoxAlignment.None &&
                        SubAxisAlignment != FlexBoxAlignment.SpaceAround &&
                        SubAxisAlignment != FlexBoxAlignment.SpaceBetween &&
                        SubAxisAlignment != FlexBoxAlignment.Stretch)
                    {
                        mainSizeNeeded = mainSize;
                    }
                }

                // Sets each item's size to its group or line thickness. When the item keeps its
                // aspect ratio, the other side is derived from the new one and can widen the
                // matching thickness. A later item in the same line therefore sees the raised
                // value.
                if (MainAxisAlignment == FlexBoxAlignment.Stretch || SubAxisAlignment == FlexBoxAlignment.Stretch)
                {
                    for (int mainIndex = 0; mainIndex < main; mainIndex++)
                    {
                        for (int subIndex = 0; subIndex < lines; subIndex++)
                        {
                            var i = info[mainIndex,subIndex];
                            // Cells are filled in order, so the first null cell ends the group.
                            if (i == null) break;
                            if (IsVerticalDirection)
                            {
                                if (MainAxisAlignment == FlexBoxAlignment.Stretch)
                                {
                                    i.Height = mainMaxSizes[mainIndex];
                                    if (i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth ||
                                        i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
                                    {

                                        // AspectRatio is width divided by height. For example,
                                        // with a ratio of 2 a stretched height of 50 gives a width
                                        // of 100. A ratio of zero leaves the other side unchanged.
                                        if (i.AspectRatio != 0)
                                        {
                                            i.Width = (int)(i.Height * i.AspectRatio);
                                            if (subMaxSizes[subIndex] < i.Width) { subMaxSizes[subIndex] = i.Width; }
                                        }
                                    }
                                }

                                if (SubAxisAlignment == FlexBoxAlignment.Stretch)
                                {
                                    i.Width = subMaxSizes[subIndex];
                                    if (i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth ||
                                        i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
                                    {
                                        if (i.AspectRatio != 0)
                                        {
                                            i.Height = (int)(i.Width / i.AspectRatio);

                                            if (mainMaxSizes[mainIndex] < i.Height) { mainMaxSizes[mainIndex] = i.Height; }
                                        }
                                        
                                    }
                                }
                            }
                            else
                            {
                                if (MainAxisAlignment == FlexBoxAlignment.Stretch)
                                {
                                    i.Width = mainMaxSizes[mainIndex];
                                    if (i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth ||
                                        i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
                                    {
                                        if (i.AspectRatio != 0)
                                        {
                                            i.Height = (int)(i.Width / i.AspectRatio);
                                            if (subMaxSizes[subIndex] < i.Height) { subMaxSizes[subIndex] = i.Height; }
                                        }
                                    }
                                }

                                if (SubAxisAlignment == FlexBoxAlignment.Stretch)
                                {
                                    i.Height = subMaxSizes[subIndex];
                                    if (i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnWidth ||
                                        i.KeepAspectRatio == UIWidget.AspectRatioSource.BasedOnHeight)
                                    {
                                        if (i.AspectRatio != 0)
                                        {
                                            i.Width = (int)(i.Height * i.AspectRatio);
                                            if (mainMaxSizes[mainIndex] < i.Width) { mainMaxSizes[mainIndex] = i.Width; }
                                        }
                                    }
                                }
                            }

                            // The new size goes to the UIWidget when one was found, and otherwise
                            // to the sprite. Panels never reach this point.
                            if (i.Widget != null)
                            {
                                i.Widget.height = i.Height;
                                i.Widget.width = i.Width;
                            }
                            else if (i.Sprite != null)
                            {
                                i.Sprite.width = i.Width;
                                i.Sprite.height = i.Height;
                            }
                        }   
                    }
                }
                
                int delta_main = 0;
                int delta_sub = 0;
                int start_main = 0;
                int start_sub = 0;

                // Leftover space after the content. mainPadding is measured along the axis the
                // groups stack on, and subPadding along the axis inside a group.
                int mainPadding = subSizeNeeded - subSize;
                int subPadding = mainSizeNeeded - mainSize;

                if (mainPadding > 0)
                {
                    switch (MainAxisAlignment)
                    {
                        case FlexBoxAlignment.Center: start_main = mainPadding / 2; break;
                        case FlexBoxAlignment.End: start_main = mainPadding; break;
                        // SpaceBetween puts equal gaps only between groups, for example 40 spare
                        // units over 3 groups give 20 per gap. A single group is centred instead,
                        // which also avoids dividing by zero.
                        case FlexBoxAlignment.SpaceBetween:
                            if (main <= 1)
                            {
                                start_main = mainPadding / 2;
                                delta_main = 0;
                            }
                            else
                            {
                                start_main = 0;
                                delta_main = mainPadding / (main - 1);
                            }
                            break;
                        // SpaceAround uses main + 1 equal gaps, including the leading one. For
                        // example, 40 spare units over 3 groups give a start offset of 10 and a
                        // step of 10.
                        case FlexBoxAlignment.SpaceAround:
                            delta_main = mainPadding / (main + 1);
                            start_main = delta_main;
                            break;
                    }
                }

                if (subPadding > 0)
                {
                    switch (SubAxisAlignment)
                    {
                        case FlexBoxAlignment.Center:
                            start_sub = subPadding / 2;
                            break;
                        case FlexBoxAlignment.End:
                            start_sub = subPadding;
                            break;
                        case FlexBoxAlignment.SpaceAround:
                            start_sub = subPadding / (lines + 1);
                            delta_sub = start_sub;
                            break;
                        case FlexBoxAlignment.SpaceBetween:
                            if (lines <= 1)
                            {
                                start_sub = subPadding / 2;
                                delta_sub = 0;
                            }
                            else
                            {
                                start_sub = 0;
                                delta_sub = subPadding / (lines - 1);
                            }
                            break;
                    }
                }


                // Cursor at the top-left corner of the current cell, relative to the content's
                // top-left corner. Y grows upward, so moving down subtracts.
                float tx = 0f;
                float ty = 0f;

                for (int mainIndex = 0; mainIndex < main; mainIndex++)
                {
                    for (int subIndex = 0; subIndex < lines; subIndex++)
                    {
                        var item = info[mainIndex, subIndex];
                        if (item == null) break;
                        // The cursor resets to the start offsets at the first group and at the
                        // first item of each group, so each group begins at the same cross
                        // position.
                        if (mainIndex == 0 || subIndex == 0)
                        {
                            if (IsVerticalDirection)
                            {
                                if (mainIndex == 0) ty = -start_main;
                                if (subIndex == 0) tx = start_sub;
                            }
                            else
                            {
                                if (mainIndex == 0) tx = start_main;
                                if (subIndex == 0) ty = -start_sub;
                            }
                        }

                        float lx = tx;
                        float ly = ty;
                        // d1 and d2 are how much smaller the item is than its cell along the
                        // stacking axis and across it. They are used only when positive.
                        int d1 = mainMaxSizes[mainIndex] - (IsVerticalDirection ? item.Height : item.Width);
                        int d2 = subMaxSizes[subIndex] - (!IsVerticalDirection ? item.Height : item.Width);

                        if (d1 > 0)
                        {
                            switch (ItemMainAxisAlignment)
                            {
                                case FlexBoxAlignment.Center:
                                case FlexBoxAlignment.SpaceBetween:
                                case FlexBoxAlignment.SpaceAround:
                                    if (IsVerticalDirection) ly -= d1 / 2;
                                    else lx += d1 / 2;
                                    break;
                                case FlexBoxAlignment.End:
                                    if (IsVerticalDirection) ly -= d1;
                                    else lx += d1;
                                    break;
                            }
                        }

                        if (d2 > 0)
                        {
                            switch (ItemSubAxisAlignment)
                            {
                                case FlexBoxAlignment.Center:
                                case FlexBoxAlignment.SpaceBetween:
                                case FlexBoxAlignment.SpaceAround:
                                    if (IsVerticalDirection == false) ly -= d2 / 2;
                                    else lx += d2 / 2;
                                    break;
                                case FlexBoxAlignment.End:
                                    if (IsVerticalDirection == false) ly -= d2;
                                    else lx += d2;
                                    break;
                            }
                        }

                        // Moves the point from the cell's top-left corner to the item's pivot. For
                        // example, a 100 by 40 item with a centred pivot moves 50 right and 20
                        // down.
                        lx += Mathf.Lerp(0f, item.Width, item.PivotOffset.x);
                        ly -= Mathf.Lerp(item.Height, 0f, item.PivotOffset.y);

                        var devWidth = IsVerticalDirection ? mainSizeNeeded : subSizeNeeded;
                        var devHeight = !IsVerticalDirection ? mainSizeNeeded : subSizeNeeded;

                        // Makes the point relative to the container's pivot over the content
                        // extent. For a centred pivot on a 300 by 200 extent, the point moves 150
                        // left and 100 up.
                        lx -= Mathf.Lerp(0f, devWidth, widgetInfo.PivotOffset.x);
                        ly += Mathf.Lerp(devHeight, 0f, widgetInfo.PivotOffset.y);

                        // When the content is wider than the container, Start and End shift the
                        // point by half the excess. For example, with a centred pivot, content 300
                        // wide in a 200 wide container starts at -150. Start adds 50, so the left
                        // edge lands on the container's left edge at -100. End subtracts 50, so
                        // the right edge lands on +100.
                        if (widgetInfo.Width < devWidth)
                        {
                            if (IsVerticalDirection == false && MainAxisAlignment == FlexBoxAlignment.Start || 
                                IsVerticalDirection == true && SubAxisAlignment == FlexBoxAlignment.Start)
                            {
                                lx += (devWidth - widgetInfo.Width) / 2;
                            }
                            else if (IsVerticalDirection == false && MainAxisAlignment == FlexBoxAlignment.End || 
                                IsVerticalDirection == true && SubAxisAlignment == FlexBoxAlignment.End)
                            {
                                lx -= (devWidth - widgetInfo.Width) / 2;
                            }
                        }

                        if (widgetInfo.Height < devHeight)
                        {
                            if (IsVerticalDirection == false && SubAxisAlignment == FlexBoxAlignment.Start || 
                                IsVerticalDirection == true && MainAxisAlignment == FlexBoxAlignment.Start)
                            {
                                ly -= (devHeight - widgetInfo.Height) / 2;
                            }
                            else if (IsVerticalDirection == false && SubAxisAlignment == FlexBoxAlignment.End || 
                                IsVerticalDirection == true && MainAxisAlignment == FlexBoxAlignment.End)
                            {
                                ly += (devHeight - widgetInfo.Height) / 2;
                            }
                        }


                        var p = item.Transform.localPosition;

                        var x1 = lx;
                        var y1 = ly;
                        // With SubAxisAlignment None, the item keeps its current coordinate across
                        // the groups, and only the other coordinate is written.
                        if (IsVerticalDirection && SubAxisAlignment == FlexBoxAlignment.None)
                            x1 = p.x;
                        if (IsVerticalDirection == false && SubAxisAlignment == FlexBoxAlignment.None)
                            y1 = p.y;

                        item.Transform.localPosition = new Vector3(x1, y1, p.z);
                        // Steps to the next cell in the group, by the line's thickness plus any
                        // gap between lines.
                        if (IsVerticalDirection)
                            tx += subMaxSizes[subIndex] + delta_sub;
                        else
                            ty -= subMaxSizes[subIndex] + delta_sub;
                    }

                    // After a group, the cursor moves past it by the group's thickness plus any
                    // gap between groups. The cross coordinate returns to zero so that the reset
                    // above can apply the start offset.
                    if (IsVerticalDirection)
                    {
                        tx = 0f;
                        ty -= mainMaxSizes[mainIndex] + delta_main;
                    }
                    else
                    {
                        tx += mainMaxSizes[mainIndex] + delta_main;
                        ty = 0f;
                    }
                }

                // Writes the computed extents plus PaddingSize to the container widget. Row
                // directions put the group-stacking extent into width, column directions put it
                // into height, and None on an axis leaves that side untouched.
                if (UpdateSize && widgetInfo.Widget != null)
                {
                    if (MainAxisAlignment != FlexBoxAlignment.None)
                    {
                         if (Direction == FlexBoxDirection.Row || Direction == FlexBoxDirection.RowReversed)
                         {
                             widgetInfo.Widget.width =  subSizeNeeded + Mathf.RoundToInt(PaddingSize.x);
                         }
                         else
                         {
                             widgetInfo.Widget.height = subSizeNeeded + Mathf.RoundToInt(PaddingSize.y);
                         }
                     
                    }
                    if (SubAxisAlignment != FlexBoxAlignment.None)
                    {
                         if (Direction == FlexBoxDirection.Row || Direction == FlexBoxDirection.RowReversed)
                         {
                             widgetInfo.Widget.height =  mainSizeNeeded + Mathf.RoundToInt(PaddingSize.y);
                         }
                         else
                         {
                             widgetInfo.Widget.width = mainSizeNeeded + Mathf.RoundToInt(PaddingSize.x);
                         }
                         
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Rebuilds the cached child list from the direct children, skipping null and optionally
        /// inactive children and any whose FlexBoxChild is marked Exclude. The walk runs from the
        /// last child backwards for reversed directions.
        /// </summary>
        private void FindChildList()
        {
            try
            {
                _childs.Clear();
                Transform localTransform = transform;
                int count = localTransform.childCount;
                // The pre-decrement stops the walk once max children are added. For example, a
                // limit of 3 breaks right after the third accepted child.
                int max = MaxChildrend <= 0 ? int.MaxValue : MaxChildrend;

                if (Direction == FlexBoxDirection.ColumnReversed || Direction == FlexBoxDirection.RowReversed)
                {
                    for (int i = count - 1; i >= 0; i--)
                    {
                        var child = localTransform.GetChild(i);
                        if (child == null) continue;
                        if (HideInactiveChild && !child.GetActive()) continue;
                        FlexBoxChild fb = child.GetComponent<FlexBoxChild>();
                        if (fb != null && fb.Exclude) continue;
                        _childs.Add(child);
                        if (--max <= 0) break;
                    }
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        var child = localTransform.GetChild(i);
                        if (child == null) continue;
                        if (HideInactiveChild && !child.GetActive()) continue;
                        FlexBoxChild fb = child.GetComponent<FlexBoxChild>();
                        if (fb != null && fb.Exclude) continue;
                        _childs.Add(child);
                        if (--max <= 0) break;
                    }
                }

                // Sorting runs after collection, so the limit applies in child or reversed order
                // before the kept items are reordered.
                if (Sorting != SortingMode.None)
                {
                    if (Sorting == SortingMode.Alphabetic) _childs.Sort(UIGrid.SortByName);
                    else if (Sorting == SortingMode.Horizontal) _childs.Sort(UIGrid.SortHorizontal);
                    else if (Sorting == SortingMode.Vertical) _childs.Sort(UIGrid.SortVertical);
                    else if (OnCustomSort != null) _childs.Sort(OnCustomSort);
                    else Sort(_childs);
                }
            }

            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        /// <summary>
        /// Looks for a UIWidget first, then a UISprite, then a UIPanel. Panels get a centred pivot
        /// and no aspect ratio. It returns null when none is found or when reading them throws.
        /// </summary>
        private WidgetInfo GetWidgetInfo(Transform t)
        {
            try
            {
                UIWidget widget = t.GetComponent<UIWidget>();

                if (widget != null)
                    return new WidgetInfo(widget.width, widget.height, widget.pivotOffset, widget.keepAspectRatio, widget.aspectRatio, t, widget, null, null);

                UISprite sprite = t.GetComponent<UISprite>();

                if (sprite != null)
                    return new WidgetInfo(sprite.width, sprite.height, sprite.pivotOffset, sprite.keepAspectRatio, sprite.aspectRatio, t, null, sprite, null);

                UIPanel panel = t.GetComponent<UIPanel>();

                if (panel != null)
                    return new WidgetInfo((int)panel.width, (int)panel.height, new Vector2(0.5f, 0.5f), UIWidget.AspectRatioSource.Free, 0f, t, null, null, panel);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
            return null;
        }

        /// <summary>
        /// True only for Column and ColumnReversed. Every axis choice in the layout pass depends on
        /// this value.
        /// </summary>
        protected bool IsVerticalDirection
        {
            get
            {
                return Direction == FlexBoxDirection.Column || Direction == FlexBoxDirection.ColumnReversed;
            }
        }

        protected bool IsHorizontalDirection
        {
            get
            {
                return Direction == FlexBoxDirection.Row || Direction == FlexBoxDirection.RowReversed;
            }
        }

        /// <summary>
        /// Fallback for Custom sorting when no OnCustomSort is set. By default it orders the
        /// children by name, and a subclass can override it.
        /// </summary>
        protected virtual void Sort(List<Transform> list)
        {
            list.Sort(UIGrid.SortByName);
        }
    }
}
