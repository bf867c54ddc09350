/*
 * Arranges this object's child transforms into a grid inside the area of the grandparent widget,
 * then resizes each child's UIWidget (or UISprite) and sets its local position. Item size, spacing
 * and margins are fractions of Definition.ScreenWidth/ScreenHeight, rounded to whole pixels. In
 * Horizontal style items fill a column top to bottom and then move right. In Vertical style they
 * fill a row left to right and then move down. LateReposition builds the child list if none is
 * held and calls ResetPosition, which places every item and then resets the scroll view through
 * UnityThread.Run.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.unity.model;
using UnityEngine;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.list;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;

public class FlexGrid : MyMonoBehaviour {
    /// <summary>
    /// Fallback count of items per line. It is used when ItemSize is 0 on the fill axis or when
    /// even one item does not fit. It must be above 0, otherwise ResetPosition throws and the
    /// exception is reported.
    /// </summary>
    public int maxPerLine = 1;
    /// <summary>
    /// Cross-axis size as a multiple of the fill-axis size. For example, with Horizontal style, a
    /// height of 200 and a ratio of 1.5, the width is floored to 300.
    /// </summary>
    public float cellSizeRatio = 1f;

    public UIScrollView ScrollView;
    public Style style;
    /// <summary>
    /// Fractions of screen width and height. A 0 component means that size is derived from the
    /// panel and maxPerLine.
    /// </summary>
    public Vector2 ItemSize = Vector2.zero;
    public ESpace HorizontalSpacing = ESpace.Fix;
    public ESpace VerticalSpacing = ESpace.Fix;
    /// <summary>
    /// In Fix mode these are the exact gaps. In Around mode they are the minimum gaps. They also
    /// reduce how many items fit per line.
    /// </summary>
    public Vector2 MinSpacing = Vector2.zero;
    /// <summary>
    /// Each component is multiplied by screen width (x, z) or height (y, w) and rounded, for
    /// example 0.05 × 1280 = 64 px.
    /// </summary>
    public Vector4 Margin = Vector4.zero;//Left/Top/Right/Bottom

    private Transform _myTransform;
    private UIWidget _myWidget;
    /// <summary>
    /// Grandparent widget whose width and height, minus margins, form the layout area.
    /// </summary>
    private UIWidget _parentWidget;
    /// <summary>
    /// Held across calls, so changes to the children are not picked up until this is null again.
    /// </summary>
    private List<Transform> _listChilds;

    /// <summary>
    /// How leftover space on an axis is spread. Between gives it all to the gaps. Around splits it
    /// over the gaps plus both ends, with MinSpacing as the floor. Fix uses MinSpacing gaps and
    /// centres the block.
    /// </summary>
    public enum ESpace {
        Between,
        Around,
        Fix
    }

    public enum Style {
        Horizontal,
        Vertical
    };

    /// <summary>
    /// When true, inactive children are neither placed nor counted.
    /// </summary>
    public bool hideInactiveChild = false;

    protected override void InitStart() {
        try {
            base.InitStart();
            _myTransform = transform;
            _myWidget = GetComponent<UIWidget>();
            // Assumes at least two ancestor levels exist. Without them this throws and is reported
            // by the catch.
            _parentWidget = _myTransform.parent.parent.GetComponent<UIWidget>();
            Reposition();
            ScrollView.ResetPosition();
        }
        catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
    }

    protected override void Destroy() {
        try {
            _myTransform = null;
            _myWidget = null;

            _listChilds.Clear();
            _listChilds = null;
        }
        catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
        base.Destroy();
    }

    public void UpdateScrollView() {
        ScrollView.UpdatePosition();
    }

    public bool IsScrolling() {
        try {
            // Any failure, such as an unassigned ScrollView, is reported and treated as not
            // scrolling.
            return ScrollView.isDragging;
        }
        catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
        return false;
    }

    protected override void LateReposition() {
        try {
            base.LateReposition();

            if (_myTransform == null) {
                _myTransform = transform;
            }
            if (_myWidget == null) {
                _myWidget = GetComponent<UIWidget>();
            }

            // Built only when no list is held yet. Destroy is where the list is cleared and set to
            // null.
            if (_listChilds == null) {
                _listChilds = GetChildList();
            }
            ResetPosition(_listChilds);
        }
        catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
    }

    private List<Transform> GetChildList() {
        var result = new List<Transform>();
        try {
            for (int i = 0; i < _myTransform.childCount; i++) {
                Transform child = _myTransform.GetChild(i);
                // `!child` uses Unity's null check, so destroyed children are skipped as well as
                // inactive ones.
                if (hideInactiveChild && (!child || Definition.GetActive(child) == false)) {
                    continue;
                }
                result.Add(child);
            }
        }
        catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
        return result;
    }

    private void ResetPosition(List<Transform> list) {
        try {
            if (list == null || list.Count <= 0) {
                return;
            }
            // Caught below and reported, so nothing is laid out.
            if (maxPerLine <= 0) {
                throw new Exception("maxPerLine <= 0");
            }

            var panelHeight = _parentWidget.height;
            var panelWidth = _parentWidget.width;
            var marginXleft = Mathf.RoundToInt(Margin.x * Definition.ScreenWidth);
            var marginYtop = Mathf.RoundToInt(Margin.y * Definition.ScreenHeight);
            var marginXright = Mathf.RoundToInt(Margin.z * Definition.ScreenWidth);
            var marginYbottom = Mathf.RoundToInt(Margin.w * Definition.ScreenHeight);

            panelHeight -= (marginYtop + marginYbottom);
            panelWidth -= (marginXleft + marginXright);

            var numberOfChild = 0;
            // Active state is checked again here because the held list may predate activation
            // changes.
            if (hideInactiveChild == false) {
                numberOfChild = list.Count;
            }
            else {
                for (int i = 0, length = list.Count; i < length; i++) {
                    if (Definition.GetActive(list[i])) {
                        numberOfChild++;
                    }
                }
            }
            if (numberOfChild <= 0) {
                return;
            }

            //input item size
            var eachItemWidth = Mathf.RoundToInt(Definition.ScreenWidth * ItemSize.x);
            var eachItemHeight = Mathf.RoundToInt(Definition.ScreenHeight * ItemSize.y);

            var minSpaceY = Mathf.RoundToInt(MinSpacing.y * Definition.ScreenHeight);
            var minSpaceX = Mathf.RoundToInt(MinSpacing.x * Definition.ScreenWidth);

            int startX, startY, spaceY, spaceX, numberOfLine, finalItemHeight, finalItemWidth;
            startY = -marginYtop;
            startX = marginXleft;
            spaceY = 0;
            spaceX = 0;
            numberOfLine = 0;
            var maxPerLine1 = 0;
            //calculate number of line
            if (style == Style.Horizontal) {
                //from input fixed height => calculate number of item per line
                if (eachItemHeight > 0) {
                    // Example: panel 500, item 100, gap 20. That gives 5 items, 5×100+4×20 = 580 >
                    // 500, so 4 items (460).
                    maxPerLine1 = panelHeight / eachItemHeight;
                    while (maxPerLine1 > 0) {
                        if (maxPerLine1 * eachItemHeight + (maxPerLine1 - 1) * minSpaceY > panelHeight) {
                            maxPerLine1--;
                        }
                        else {
                            break;
                        }
                    }
                }
                else {
                    maxPerLine1 = maxPerLine;
                }
                // Reached when a single item is taller than the panel.
                if (maxPerLine1 <= 0) {
                    maxPerLine1 = maxPerLine;
                }

                // Without a fixed item size the panel is split evenly, for example 600 / 3 = 200.
                finalItemHeight = eachItemHeight > 0 ? eachItemHeight : panelHeight / maxPerLine1;
                finalItemWidth = Mathf.FloorToInt(finalItemHeight * cellSizeRatio);
                // Ceiling division: 10 items at 4 per line gives 2 + 1 = 3 lines.
                numberOfLine = (numberOfChild / maxPerLine1) + (numberOfChild % maxPerLine1 == 0 ? 0 : 1);
            }
            else {
                //from input fixed width => calculate number of item per line
                if (eachItemWidth > 0) {
                    maxPerLine1 = panelWidth / eachItemWidth;
                    while (maxPerLine1 > 0) {
                        if (maxPerLine1 * eachItemWidth + (maxPerLine1 - 1) * minSpaceX > panelWidth) {
                            maxPerLine1--;
                        }
                        else {
                            break;
                        }
                    }
                }
                else {
                    maxPerLine1 = maxPerLine;
                }
                if (maxPerLine1 <= 0) {
                    maxPerLine1 = maxPerLine;
                }

                finalItemWidth = eachItemWidth > 0 ? eachItemWidth : panelWidth / maxPerLine1;
                finalItemHeight = Mathf.FloorToInt(finalItemWidth * cellSizeRatio);
                numberOfLine = (numberOfChild / maxPerLine1) + (numberOfChild % maxPerLine1 == 0 ? 0 : 1);
            }
            // In Horizontal style a line is a column, so items per line become rows and lines
            // become columns. Vertical style is the reverse.
            var rowCount = style == Style.Horizontal ? maxPerLine1 : numberOfLine;
            var columnCount = style == Style.Horizontal ? numberOfLine : maxPerLine1;

            //calculate empty space (panel height - total item height)
            int totalItemHeight = panelHeight - (finalItemHeight * rowCount);
            if (totalItemHeight < 0) {
                totalItemHeight = 0;
            }

            // A single row is centred with no gaps, and the top margin is not applied.
            if (rowCount <= 1) {
                startY = -totalItemHeight / 2;
            }
            else if (VerticalSpacing == ESpace.Between) {
                // Between keeps startY at the top margin. For example 100 / 3 gives gaps of 33,
                // and the remainder is dropped.
                spaceY = totalItemHeight / (rowCount - 1);
            }
            else if (VerticalSpacing == ESpace.Around) {
                // Example: 100 / 5 = 20, then raised to minSpaceY if smaller.
                spaceY = totalItemHeight / (rowCount + 1);
                if (spaceY < minSpaceY) {
                    spaceY = minSpaceY;
                }
                startY = -((totalItemHeight - (rowCount - 1) * spaceY) / 2);
                // When the gaps need more than the empty space, the block is pinned to the top
                // margin instead of being centred. For example (100 − 3×40)/2 = −10, negated to
                // 10.
                if (startY > 0) {
                    startY = -marginYtop;
                }
                else {
                    startY -= marginYtop;
                }
            }
            else if (VerticalSpacing == ESpace.Fix) {
                spaceY = minSpaceY;
                // Example: gap 20 over 4 rows gives −((100 − 60)/2) = −20, then the top margin is
                // subtracted.
                startY = -((totalItemHeight - (rowCount - 1) * spaceY) / 2);
                if (startY > 0) {
                    startY = -marginYtop;
                }
                else {
                    startY -= marginYtop;
                }
            }

            int totalItemWidth = panelWidth - (finalItemWidth * columnCount);
            if (totalItemWidth < 0) {
                totalItemWidth = 0;
            }

            if (columnCount <= 1) {
                // A single column is centred and ignores the left margin. X grows rightward, while
                // Y above grows downward as it becomes more negative.
                startX = totalItemWidth / 2;
            }
            else if (HorizontalSpacing == ESpace.Between) {
                spaceX = totalItemWidth / (columnCount - 1);
            }
            else if (HorizontalSpacing == ESpace.Around) {
                spaceX = totalItemWidth / (columnCount + 1);
                if (spaceX < minSpaceX) {
                    spaceX = minSpaceX;
                }
                startX = (totalItemWidth - (columnCount - 1) * spaceX) / 2;
                if (startX < 0) {
                    startX = marginXleft;
                }
                else {
                    startX += marginXleft;
                }
            }
            else if (HorizontalSpacing == ESpace.Fix) {
                spaceX = minSpaceX;
                startX = (totalItemWidth - (columnCount - 1) * spaceX) / 2;
                if (startX < 0) {
                    startX = marginXleft;
                }
                else {
                    startX += marginXleft;
                }
            }

            //update position for each
            int x = startX, y = startY, k = 0, limit = maxPerLine1;
            // k counts items in the current line. After `limit` items the position jumps to the
            // next line and k restarts.
            for (int j = 0, length = list.Count; j < length; j++) {
                var item = list[j];
                if (hideInactiveChild && Definition.GetActive(item) == false) {
                    continue;
                }

                // Integer pixel coordinates relative to this transform.
                item.localPosition = new Vector3(x, y, 0);

                // The UIWidget size takes precedence, and the UISprite is sized only when no
                // UIWidget is found.
                var itemWidget = item.GetComponent<UIWidget>();
                if (itemWidget != null) {
                    itemWidget.width = finalItemWidth;
                    itemWidget.height = finalItemHeight;
                }
                else {
                    var itemSprite = item.GetComponent<UISprite>();
                    if (itemSprite != null) {
                        itemSprite.width = finalItemWidth;
                        itemSprite.height = finalItemHeight;
                    }
                }

                if (++k >= limit && limit > 0) {
                    k = 0;
                    // For example, with limit 4 the 5th item moves one column right and back to
                    // startY.
                    if (style == Style.Horizontal) {
                        x += finalItemWidth + spaceX;
                        y = startY;
                    }
                    else {
                        x = startX;
                        y -= finalItemHeight + spaceY;
                    }
                }
                else {
                    if (style == Style.Horizontal) {
                        y -= finalItemHeight + spaceY;
                    }
                    else {
                        x += finalItemWidth + spaceX;
                    }
                }
            }

            if (ScrollView != null) {
                // Reset after every item has moved, so the scroll view sees the final bounds.
                UnityThread.Run(new object(), () => {
                    try {
                        ScrollView.ResetPosition();
                    }
                    catch (Exception ex) {
                        ExceptionManager.ProcessException(ex);
                    }
                }, true);
            }
        }
        catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
    }
}
