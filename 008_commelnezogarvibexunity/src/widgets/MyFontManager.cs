/*
 * Enlarges the font of a TextMeshPro text or input field on the same GameObject in proportion to
 * screen DPI, once at Awake. At or below 200 dpi the authored size is kept; above that the size is
 * multiplied by dpi/200. For example, 320 dpi gives 1.6, so a 20pt label becomes 32pt. A
 * Screen.dpi of 0 gives a ratio of 0 and leaves the size alone.
 */
using System;
using com.melnezo.garvibex.core.share;
using UnityEngine;

namespace com.melnezo.garvibex.unity.widgets
{
    public class MyFontManager : MonoBehaviour
    {
        private bool _isInit = false;
        /// <summary>
        /// -1 means no size has been captured yet; once captured, scaling always starts from the
        /// authored size, so it does not compound.
        /// </summary>
        private float _originalFontSize = -1;

        #region Unity
        public void Awake()
        {
            try
            {
                // Repeated Awake calls on the same component do nothing.
                if (_isInit) return;

                _isInit = true;

                UpdateFontSize();
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        #endregion

        private void UpdateFontSize()
        {
            try
            {
                var textMeshForUnity = GetComponent<TMPro.TextMeshProUGUI>();
                if (textMeshForUnity != null)
                {
                    float ratio = 1.0f * Screen.dpi / 200.0f;
                    if (ratio > 1f)
                    {
                        if (_originalFontSize < 0) _originalFontSize = textMeshForUnity.fontSize;
                        textMeshForUnity.fontSize = ratio * _originalFontSize;
                    }
                }

                var inputField = GetComponent<TMPro.TMP_InputField>();
                if (inputField != null)
                {
                    float ratio = 1.0f * Screen.dpi / 200.0f;
                    if (ratio > 1f)
                    {
                        // Shares the captured size with the text branch above, so when both
                        // components are present the input field is sized from the text's original
                        // size.
                        if (_originalFontSize < 0) _originalFontSize = inputField.pointSize;
                        inputField.pointSize = ratio * _originalFontSize;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
