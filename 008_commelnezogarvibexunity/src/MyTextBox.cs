/*
 * Resizer for a TextMeshPro input field. SetText writes the field's text and reruns the base
 * UpdateSize, OnClicked focuses the field for typing, and alpha reads and writes the NGUI widget's
 * alpha.
 */
using System;
using com.melnezo.garvibex.core.share;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof (UIWidget))]
public class MyTextBox : MyRectTransformResizer
{
    [SerializeField]
    private TMP_InputField InputField;
    public float alpha {
        get { return GetWidget().alpha; }
        set { GetWidget().alpha = value; }
    }

    public void SetText(string text) {
        try {
            InputField.text = text;
            // Nothing here overrides CustomizeChildSize, so the resize follows the widget alone.
            UpdateSize();
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }

    public void OnClicked() {
        try {
            InputField.ActivateInputField();
        } catch (Exception e) {
            ExceptionManager.ProcessException(e);
        }
    }
    
}
