/*
 * Links an object to the nearest UIScrollView above it by adding, or reusing, a UIDragScrollView
 * that points at that scroll view. After this one-time setup in InitStart, the component disables
 * itself in play mode, so only the added NGUI component stays active.
 */
using System;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
    public class MyUIDragScrollView : MyMonoBehaviour
    {
        protected override void InitStart() {
            try {
                base.InitStart();

                var uiScrollView = GetComponentInParent<UIScrollView>();
                if (uiScrollView!=null) {
                    var myUIDragScrollView = gameObject.AddMissingComponent<UIDragScrollView>();
                    if (myUIDragScrollView != null) {
                        myUIDragScrollView.scrollView = uiScrollView;
                    }
                }

                // Desable in none Editor mode
                if (Application.isPlaying) {
                    enabled = false;
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }
    }
}
