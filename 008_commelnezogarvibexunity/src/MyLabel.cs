/*
 * Fits a TextMeshPro label inside an NGUI widget, sized to its text on the axes the label's
 * ContentSizeFitter constrains. Start reads those flags, then runs the base Start, whose first
 * UpdateSize calls back into CustomizeChildSize. SetText repeats the same resize after changing
 * the text.
 */
using System;
using com.melnezo.garvibex.core.share;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (UIWidget))]
public class MyLabel : MyRectTransformResizer
{
    [SerializeField]
    private TextMeshProUGUI Label;
    /// <summary>
    /// The flags must be set before base.Start, because that call runs the first UpdateSize, which
    /// reads them.
    /// </summary>
    protected override void Start() {
        try {
            var contentSizeFitter = Label.GetComponent<ContentSizeFitter>();
            if (contentSizeFitter != null) {
                _isPreferredWidth = contentSizeFitter.horizontalFit != ContentSizeFitter.FitMode.Unconstrained;
                _isPreferredHeight = contentSizeFitter.verticalFit != ContentSizeFitter.FitMode.Unconstrained;
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
        base.Start();
    }

    private bool _isPreferredWidth;
    private bool _isPreferredHeight;

    protected override void CustomizeChildSize(ref float childWidth, ref float childHeight) {
        try {
            // Empty text gives a zero size instead of being measured, so a fitted axis collapses
            // to zero, plus padding when AutoResize is on.
            var preferredValues = string.IsNullOrEmpty(Label.text) ? Vector2.zero : Label.GetPreferredValues(Label.text);
            if (_isPreferredWidth) {
                childWidth = preferredValues.x;
            }
            if (_isPreferredHeight) {
                childHeight = preferredValues.y;
            }
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    public float alpha {
        get { return GetWidget().alpha; }
        set { GetWidget().alpha = value; }
    }

    public void SetText(string text) {
        try {
            Label.text = text;
            UpdateSize();
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }
}
