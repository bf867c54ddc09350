/*
 * Pre-match countdown body. On start it sets the default cancel result to CANCEL and, in play mode
 * only, counts the label down from 20 to 0 over 20 seconds, then closes with OK on its own. The OK
 * and cancel buttons close it early with OK or CANCEL.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;

namespace com.melnezo.garvibex.unity.play
{
    public class MatchStartCountDownDialogBody : DialogBody
    {
        public UILabel CountDownLabel;

        /// <summary>
        /// Equal count and duration make the shown number fall by one per second.
        /// </summary>
        private const int MAX_TIME_IN_SECOND = 20;

        private const int MAX_COUNT_DOWN = 20;

        protected override void InitStart()
        {
            try
            {
                base.InitStart();
                this.DefaultCancelResult = (int)EDialogResult.CANCEL;
                // Skipped outside play mode, so no tween starts while the editor runs this code.
                if (UnityEngine.Application.isPlaying)
                {
                    this.ShowCountDown();
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnOKButtonClicked()
        {
            this.Close((int)EDialogResult.OK);
        }

        public void OnCancelButtonClicked()
        {
            this.Close((int)EDialogResult.CANCEL);
        }

        private void ShowCountDown()
        {
            try
            {
                LeanTween.value(this.gameObject, MAX_COUNT_DOWN, 0, MAX_TIME_IN_SECOND)
                    .setOnUpdate((float v) =>
                    {
                        try
                        {
                            // Rounded to the nearest whole number, so a tween value of 19.4 shows
                            // 19 and 19.6 shows 20.
                            this.CountDownLabel.text = UnityEngine.Mathf.RoundToInt(v).ToString();
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                        }
                    })
                    .setOnComplete(() =>
                    {
                        try
                        {
                            this.Close((int)EDialogResult.OK);
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                        }
                    });
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
    }
}
