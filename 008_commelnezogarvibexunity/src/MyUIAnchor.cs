/*
 * Makes an NGUI rect update its anchors only when asked instead of continuously, and applies them
 * on each Reposition call. In play mode the component turns itself off when the rect has no
 * anchors.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using UnityEngine;

[RequireComponent(typeof (UIRect))]
[ExecuteInEditMode]
public class MyUIAnchor : MyMonoBehaviour
{
    private UIRect _widget;
    protected override void InitStart() {
        try {
            base.InitStart();

            _widget = GetComponent<UIRect>();
            if (_widget == null) {
                return;
            }
            // OnStart limits NGUI to a single automatic anchor update instead of one every frame.
            _widget.updateAnchors = UIRect.AnchorUpdate.OnStart;

            if (!_widget.isAnchored && Application.isPlaying) {
                enabled = false;
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    public override void Reposition() {
        try {
            base.Reposition();

            // Force recalculate size all widgets
            if (_widget == null) {
                return;
            }

            // Set again in case the mode changed after InitStart.
            _widget.updateAnchors = UIRect.AnchorUpdate.OnStart;

            // updateAnchors = UIRect.AnchorUpdate.OnStart may be = UIRect.AnchorUpdate.OnEnable
            if (!_widget.isAnchored) {
                if (Application.isPlaying) {
                    enabled = false;
                }
                return;
            }

            // Applies the anchors by hand, then marks the object dirty so the editor picks up the
            // change.
            _widget.UpdateAnchors();
            NGUITools.SetDirty(_widget.gameObject);
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }
}
