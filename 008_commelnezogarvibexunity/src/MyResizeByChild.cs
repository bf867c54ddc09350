/*
 * Resizes an NGUI widget to enclose the NGUI widgets among its direct children, in edit mode as
 * well as at play time. LateReposition builds a bounding box from each child's local position,
 * size and pivot. It then sets the width, the height or both to that box plus Margin on each side.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

[RequireComponent(typeof (UIWidget))]
[ExecuteInEditMode]
public class MyResizeByChild : MyMonoBehaviour
{
    public enum EStyle
    {
        Horizontal,
        Vertical,
        Both
    }

    private UIWidget _widget;
    public EStyle UpdateStyle = EStyle.Both;
    public bool HideInactive = true;
    public Vector2 Margin = Vector2.zero;
    protected override void InitStart() {
        try {
            base.InitStart();
            _widget = GetComponent<UIWidget>();
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    protected override void LateReposition() {
        try {
            base.LateReposition();

            if (_widget == null) {
                return;
            }

            // Chúng ta sẽ duyệt tất cả các object con và lấy bound min max của tất cả cả
            float minX = int.MaxValue;
            float maxX = int.MinValue;
            float minY = int.MaxValue;
            float maxY = int.MinValue;

            var trans = transform;
            for (int i = 0, imax = trans.childCount; i < imax; i++) {
                var child = trans.GetChild(i);

                // Chỉ tính các child active
                if (HideInactive && !child.GetActive()) {
                    continue;
                }

                var childWidget = child.GetComponent<UIWidget>();
                if (childWidget == null) {
                    continue;
                }
                
                var childPostion = child.localPosition;
                var pivot = childWidget.pivotOffset;
                // The left edge is the position minus the pivot's share of the width: x 10, width
                // 100 and a centre pivot give -40 to 60.
                minX = Mathf.Min(minX, childPostion.x - Mathf.Lerp(0, childWidget.width, pivot.x));
                maxX = Mathf.Max(maxX, childPostion.x - Mathf.Lerp(0, childWidget.width, pivot.x) + childWidget.width);
                // A y pivot of 0 is the bottom, so the top edge is the position plus the height
                // above the pivot: y 0, height 40 and a bottom pivot give 0 to 40.
                minY = Mathf.Min(minY, childPostion.y + Mathf.Lerp(childWidget.height, 0, pivot.y) - childWidget.height);
                maxY = Mathf.Max(maxY, childPostion.y + Mathf.Lerp(childWidget.height, 0, pivot.y));
            }

            if (UpdateStyle == EStyle.Horizontal || UpdateStyle == EStyle.Both) {
                if (minX < maxX) {
                    // Margin is added twice, once for each side.
                    _widget.width = Mathf.RoundToInt(Mathf.Abs(maxX - minX) + Margin.x * 2);
                }
            }

            if (UpdateStyle == EStyle.Vertical || UpdateStyle == EStyle.Both) {
                if (minY < maxY) {
                    _widget.height = Mathf.RoundToInt(Mathf.Abs(maxY - minY) + Margin.y * 2);
                }
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }
}
