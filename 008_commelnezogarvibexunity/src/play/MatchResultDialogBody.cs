/*
 * Post-match result body: SetData fills one player row per result and highlights the caller's
 * seat. In play mode it then starts a countdown label that runs from MAX_COUNT_DOWN to 0 and
 * closes the dialog with OK when it ends. The quit button closes with CANCEL, the next button with
 * OK.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;

namespace com.melnezo.garvibex.unity.play
{
    public class MatchResultDialogBody : DialogBody
    {
        [UnityEngine.SerializeField]
        private MatchResultPlayerItem[] Players;

        public UILabel CountDownLabel;

        /// <summary>
        /// Countdown length in seconds; this default is replaced on every SetData call.
        /// </summary>
        int MAX_TIME_IN_SECOND = 5;

        int MAX_COUNT_DOWN = 9;

        /// <summary>
        /// Rows are matched to results by index, so results must not outnumber Players. An extra
        /// result throws, the rest of SetData is skipped and the countdown does not start.
        /// </summary>
        public void SetData(List<MatchResult> results, int mySeatNo,int Max_TIME_IN_SECOND)
        {
            try
            {
                for (int i = 0; i < results.Count; i++)
                {
                    MatchResultPlayerItem player = Players[i];
                    MatchResult result = results[i];
                    player.SetData(result.AccName, result.ExperienceScore, result.ExperienceLevel, result.WarFee, result.PrizeMoney, result.SeatNo == mySeatNo);
                    NGUITools.SetActive(player.gameObject, true);
                }
                // The duration is at least one second: passing 0 or -3 gives 1, passing 7 gives 7.
                if (Max_TIME_IN_SECOND <= 1)
                {
                    MAX_TIME_IN_SECOND = 1;
                }
                else
                {
                    MAX_TIME_IN_SECOND = Max_TIME_IN_SECOND;

                }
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

        public void OnQuitButtonClicked()
        {
            this.Close((int)EDialogResult.CANCEL);
        }

        public void OnNextButtonClicked()
        {
            this.Close((int)EDialogResult.OK);
        }

        private void ShowCountDown()
        {
            try
            {
                // The label shows the rounded tween value, so with the defaults it counts 9 down
                // to 0 over 5 seconds, dropping roughly every 0.56 seconds.
                LeanTween.value(this.gameObject, this.MAX_COUNT_DOWN, 0, this.MAX_TIME_IN_SECOND)
                    .setOnUpdate((float v) =>
                    {
                        try
                        {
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
                            this.OnNextButtonClicked();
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
