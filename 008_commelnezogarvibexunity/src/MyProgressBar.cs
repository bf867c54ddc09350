/*
 * Wraps an NGUI progress bar and its label, and writes the bar's 0–1 value as text in the style
 * LabelType selects. Min and Max matter only to the VALUE style, and setting either one refreshes
 * the label at once. The value property writes straight to the bar and does not refresh the label
 * itself.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using UnityEngine;

public class MyProgressBar : MonoBehaviour
{
    [SerializeField]
    private UILabel Label;
    [SerializeField]
    private UIProgressBar ProgressBar;
    public ELabelType LabelType;

    private float _min = 0;
    private float _max = 100;
    public float value {
        get { return ProgressBar.value; }
        set { ProgressBar.value = value; }
    }

    public float Min {
        get { return _min; }
        set {
            _min = value;
            OnProgressBarValueChanged();
        }
    }

    public float Max {
        get { return _max; }
        set {
            _max = value;
            OnProgressBarValueChanged();
        }
    }

    private void Start() {
        try {
            NGUITools.SetActive(Label.gameObject, LabelType != ELabelType.HIDE);
            // Keeps the filled part drawn above the background.
            ProgressBar.foregroundWidget.depth = ProgressBar.backgroundWidget.depth + 1;
        } catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
    }

    public void OnProgressBarValueChanged() {
        try {
            var value = ProgressBar.value;

            // HIDE returns without touching the label, which Start has already deactivated.
            switch (LabelType) {
                case ELabelType.HIDE:
                    return;
                case ELabelType.PERCENTAGE:
                    Label.text = Definition.FormatPercentage(value);
                    break;
                case ELabelType.RATIO:
                    // Rounds to two decimals: 0.456 becomes 46, then 0.46.
                    Label.text = (1.0f * Mathf.RoundToInt(value * 100) / 100).ToString();
                    break;
                case ELabelType.VALUE:
                    // Maps the fraction onto Min..Max and rounds it: with Min 0, Max 200 and value
                    // 0.25 the label shows 50.
                    Label.text = Mathf.RoundToInt(Min + (Max - Min)*value).ToString();
                    break;
                default:
                    break;
            }
        } catch (Exception ex) {
            ExceptionManager.ProcessException(ex);
        }
    }

    public enum ELabelType
    {
        HIDE,
        PERCENTAGE,
        RATIO,
        VALUE,
    }
}
