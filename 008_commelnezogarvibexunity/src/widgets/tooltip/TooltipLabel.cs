/*
 * Tooltip that shows text in Label over a Background sprite. SetText lets the label grow to fit
 * the text; if the printed width exceeds maxWidth, it fixes the width and lets the height grow so
 * the text wraps. Each setter then asks the background's MyUIAnchor to reposition once, so the
 * background follows the label's new size.
 */
using com.melnezo.garvibex.core.share;
using UnityEngine;
using com.melnezo.garvibex.unity.common;

namespace com.melnezo.garvibex.unity.widgets.tooltip
{
    public class TooltipLabel : TooltipBase
    {
        #region Properties
        public UILabel Label;
        public UISprite Background;

        private MyUIAnchor _anchorBackground;
        #endregion

        #region Methods

        public TooltipLabel SetText(string text, int maxWidth = -1)
        {
            if (maxWidth < 0)
            {
                // The default limit is half the screen width. On a screen 800 wide that is 400, so
                // text printing 520 wide wraps at 400.
                maxWidth = Definition.ScreenWidth/2;
            }
		    Label.overflowMethod = UILabel.Overflow.ResizeFreely;
            Label.text = text;
            if (Label.printedSize.x > maxWidth)
            {
                Label.overflowMethod = UILabel.Overflow.ResizeHeight;
                Label.width = maxWidth;
            }

            //update once reposition for background
            ResetUpdateOnceReposition();
            return this;
        }

        public TooltipLabel SetFont(int fontSize)
        {
            FontManager fontManager = Label.gameObject.GetComponent<FontManager>();
            fontManager.OriginalFontSize = fontSize;
            Label.fontSize = fontSize;


            //update once reposition for background
            ResetUpdateOnceReposition();
            return this;
        }

        public TooltipLabel SetFont(float ratio)
        {
            FontManager fontManager = Label.gameObject.GetComponent<FontManager>();
            // Scales the stored original size and rounds up: 24 × 1.1 = 26.4 becomes 27.
            // SetFont(int) then stores 27 as the new original, so a second call with the same
            // ratio scales from 27.
            int fontSize = Mathf.CeilToInt(fontManager.OriginalFontSize * ratio);
            return SetFont(fontSize);
        }

        public override TooltipLabel SetChildrenPivot(UIWidget.Pivot pivot)
        {
            base.SetChildrenPivot(pivot);
            // After the pivot change, the label is put back on the tooltip's origin.
            Label.transform.localPosition = Vector3.zero;

            //update once reposition for background
            ResetUpdateOnceReposition();
            return this;
        }

	    public override Vector2 GetSize()
	    {
            // Printed text size plus 20 by 10 of padding.
            return Label.printedSize + new Vector2(20, 10);
        }

        /// <summary>
        /// Ask background update once reposition when its parent (this widget) refresh its size
        /// it will warking back in next update
        /// </summary>
        private void ResetUpdateOnceReposition()
        {
            // Looked up once and then cached. If the component is missing, nothing is done and the
            // lookup repeats on the next call.
            if (_anchorBackground == null)
            {
                _anchorBackground = Background.gameObject.GetComponent<MyUIAnchor>();
            }

            if (_anchorBackground != null)
            {
                _anchorBackground.ResetUpdateOnceReposition();
            }
        }
        #endregion
    }
}
