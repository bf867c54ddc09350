/*
 * Fits a child RectTransform inside the NGUI widget on the same object and places it by alignment.
 * Start subscribes UpdateSize to the late-reposition event of each MyMonoBehaviour on this object
 * and runs it once; OnDestroy unsubscribes. UpdateSize sizes the child from the widget and lets a
 * subclass change that size through CustomizeChildSize. It then positions the child and, when
 * AutoResize is on, writes the result plus padding back to the widget.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using UnityEngine;

[RequireComponent(typeof (UIWidget))]
public class MyRectTransformResizer : MonoBehaviour
{
    public SpriteAlignment RectAlignment;
    public bool AutoResize = false;
    public Vector2 PaddingResize = Vector2.zero;
    private RectTransform _trans;
    private UIWidget _widget;

    protected virtual void Start() {
        try {
            // Lắng nghe sự kiện, khi repos => reresize
            var listMonobehaviours = GetComponents<MyMonoBehaviour>();
            if (listMonobehaviours != null) {
                foreach (var myMonoBehaviour in listMonobehaviours) {
                    // Removing before adding keeps a single subscription if Start runs again for
                    // the same components.
                    myMonoBehaviour.OnLateReposition -= UpdateSize;
                    myMonoBehaviour.OnLateReposition += UpdateSize;
                }
            }
            UpdateSize();
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    protected virtual void OnDestroy() {
        try {
            var listMonobehaviours = GetComponents<MyMonoBehaviour>();
            if (listMonobehaviours != null) {
                foreach (var myMonoBehaviour in listMonobehaviours) {
                    // Each removal is guarded on its own, so one failure does not stop the rest
                    // from being unsubscribed.
                    try {
                        myMonoBehaviour.OnLateReposition -= UpdateSize;
                    } catch (Exception) {
                    }
                }
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    protected virtual void UpdateSize() {
        try {
            var widget = GetWidget();
            if (widget == null) {
                return;
            }

            var rectTransform = GetRectTransform();
            // The child first takes the widget's size (less the padding when AutoResize), centered;
            // subclasses may then shrink it.
            rectTransform.sizeDelta = AutoResize
                ? new Vector2(widget.width - PaddingResize.x, widget.height - PaddingResize.y)
                : new Vector2(widget.width * 1.0f, widget.height * 1.0f);
            rectTransform.pivot = new Vector2(0.5f, 0.5f);

            var childWidth = rectTransform.sizeDelta.x;
            var childHeight = rectTransform.sizeDelta.y;
            // Subclasses may replace these values, but sizeDelta keeps the widget-based size; only
            // the positioning and the AutoResize write-back use the changed values.
            CustomizeChildSize(ref childWidth, ref childHeight);

            // With Custom alignment the child keeps whatever local position it already has.
            if (RectAlignment != SpriteAlignment.Custom) {
                var x = 0f;
                var y = 0f;
                var width = widget.width * 1.0f;
                var height = widget.height * 1.0f;
                var pivotOffset = widget.pivotOffset;
                Vector2 ratio = Convert();
                
                // x
                if (pivotOffset.x == 0) {
                    // Each branch picks the range for the child's centre from the widget's pivot,
                    // with ratio 0 against the left edge and 1 against the right. For example, a
                    // centre pivot, width 200 and child 100 give a range of -50 to 50, so
                    // BottomLeft puts x at -50.
                    x = Mathf.Lerp(childWidth / 2f, width - childWidth / 2f, ratio.x);
                } else if (pivotOffset.x == 0.5f) {
                    x = Mathf.Lerp(-width / 2f + childWidth / 2f, width / 2f - childWidth / 2f, ratio.x);
                } else {
                    x = Mathf.Lerp(-width + childWidth / 2f, -childWidth / 2f, ratio.x);
                }

                // y
                if (pivotOffset.y == 0) {
                    // Same for y, with ratio 0 at the bottom edge and 1 at the top.
                    y = Mathf.Lerp(childHeight / 2f, height - childHeight / 2f, ratio.y);
                } else if (pivotOffset.y == 0.5f) {
                    y = Mathf.Lerp(-height / 2f + childHeight / 2f, height / 2f - childHeight / 2f, ratio.y);
                } else {
                    y = Mathf.Lerp(-height + childHeight / 2f, -childHeight / 2f, ratio.y);
                }
                
                rectTransform.localPosition = new Vector3(x, y, rectTransform.localPosition.z);
            }

            // For example, a 200x50 widget with padding (20,10) starts the child at 180x40; if a
            // subclass reports 120x30, the widget becomes 140x40, and the next UpdateSize starts
            // from that.
            if (AutoResize) {
                // Update size div
                widget.width = Mathf.RoundToInt(childWidth + PaddingResize.x);
                widget.height = Mathf.RoundToInt(childHeight + PaddingResize.y);
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    protected virtual void CustomizeChildSize(ref float childWidth, ref float childHeight) {
    }

    protected UIWidget GetWidget() {
        if (_widget == null) {
            _widget = GetComponent<UIWidget>();
        }
        return _widget;
    }

    private RectTransform GetRectTransform() {
        if (_trans == null) {
            // GetComponentInChildren checks this object itself before its children, and the first
            // match is cached.
            _trans = GetComponentInChildren<RectTransform>();
        }
        return _trans;
    }

    /// <summary>
    /// Turns the alignment into 0–1 fractions along x and y, where 0 is left or bottom; Custom
    /// falls to the default, but UpdateSize never calls this for it.
    /// </summary>
    private Vector2 Convert() {
        switch (RectAlignment) {
            case SpriteAlignment.BottomCenter:
                return new Vector2(0.5f, 0f);
            case SpriteAlignment.BottomLeft:
                return new Vector2(0f, 0f);
            case SpriteAlignment.BottomRight:
                return new Vector2(1f, 0);
            case SpriteAlignment.Center:
                return new Vector2(0.5f, 0.5f);
            case SpriteAlignment.LeftCenter:
                return new Vector2(0f, 0.5f);
            case SpriteAlignment.RightCenter:
                return new Vector2(1f, 0.5f);
            case SpriteAlignment.TopCenter:
                return new Vector2(0.5f, 1f);
            case SpriteAlignment.TopLeft:
                return new Vector2(0f, 1f);
            case SpriteAlignment.TopRight:
                return new Vector2(1f, 1f);
            default:
                return Vector2.zero;
        }
    }
}
