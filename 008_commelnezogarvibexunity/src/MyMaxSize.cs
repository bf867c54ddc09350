/*
 * Caps an NGUI widget's width and height at a fraction of a reference size each time the base
 * late-reposition step runs, in the editor as well as at play time. The widget is fetched once in
 * InitStart and is only ever shrunk, never enlarged.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

[RequireComponent(typeof (UIWidget))]
[ExecuteInEditMode]
public class MyMaxSize : MyMonoBehaviour
{
    public Vector2 Ratio = Vector2.zero;
    public UIWidget HorizontalWidget;
    public UIWidget VerticalWidget;
    private UIWidget _widget;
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

            // Width
            if (Ratio.x > 0) {
                // The reference is HorizontalWidget's width, or the screen width when it is unset;
                // for example, Ratio.x 0.8 with a 1280 screen caps the width at 1024.
                int width = Mathf.RoundToInt((HorizontalWidget == null ? Definition.ScreenWidth : HorizontalWidget.width) * Ratio.x);
                if (_widget.width > width) {
                    _widget.width = width;
                }
            }

            // Height
            if (Ratio.y > 0) {
                var height = Mathf.RoundToInt((VerticalWidget == null ? Definition.ScreenHeight : VerticalWidget.height) * Ratio.y);
                if (_widget.height > height) {
                    _widget.height = height;
                }
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }
}
