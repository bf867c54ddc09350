/*
 * Once per component, scales a UILabel's font size and spacing, and a UIPopupList's font size and
 * padding, by Screen.dpi / 200. It does this only when the factor exceeds 1 and each present
 * widget still has OriginalFontSize.
 */
using System;
using UnityEngine;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.widgets {
    public class FontManager : MonoBehaviour {
        public int OriginalFontSize = 20;
		private bool _isInit;

        public void Awake() {
            try {
                // Guard so a repeated Awake call cannot multiply the sizes twice.
                if (_isInit) {
                    return;
                }
                _isInit = true;

                var widget = GetComponent<UILabel>();
                // A size already changed from OriginalFontSize is taken as set on purpose, and
                // nothing is scaled.
                if (widget != null && widget.fontSize != OriginalFontSize) {
                    return;
                }
                var popupWidget = GetComponent<UIPopupList>();
               
                if (popupWidget != null && popupWidget.fontSize != OriginalFontSize) {
                    return;
                }

                if (widget == null && popupWidget == null) {
                    return;
                }
                // Example: 400 dpi gives 2, so 20 becomes 40. Any dpi up to 200, including a
                // reported 0, leaves the sizes unchanged.
                var dpis = Screen.dpi / 200f;
                if (dpis <= 1) {
                    return;
                }
                if (widget != null) {
                    widget.fontSize = Mathf.RoundToInt(widget.fontSize * dpis);
                    widget.spacingX = Mathf.RoundToInt(widget.spacingX * dpis);
                    widget.spacingY = Mathf.RoundToInt(widget.spacingY * dpis);
                    widget.MakePixelPerfect();
                }
                if (popupWidget != null) {
                    popupWidget.fontSize = Mathf.RoundToInt(popupWidget.fontSize * dpis);
                    popupWidget.padding = new Vector2(Mathf.RoundToInt(popupWidget.padding.x * dpis), Mathf.RoundToInt(popupWidget.padding.y * dpis));
                } 
            }
            catch (Exception ex) {
                ExceptionManager.ProcessException(ex);
            }
        } 
    }
}
