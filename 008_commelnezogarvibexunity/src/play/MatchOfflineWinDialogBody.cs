/*
 * Win dialog body for an offline match: SetData fills the time labels and, for higher map types,
 * relabels the buttons and title. Play-again closes with OFFLINE_PLAY_AGAIN and next closes with
 * OK.
 */
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;
using I2.Loc;

namespace com.melnezo.garvibex.unity.play
{
    public class MatchOfflineWinDialogBody : DialogBody
    {
        public UILabel Title;
        public UILabel MyTime;
        public UILabel BestTime;
        public UILabel Left;
        public UILabel Right;
        public void SetData(string myTime, string bestTime, int maptype)
        {
            try
            {
                this.MyTime.text = myTime;
                this.BestTime.text = ScriptLocalization.MatchResult_YourBest.FormatWith(bestTime);
                // For maptype 14 or more, the left, right and title labels get the play-again,
                // play-online and completion texts; below that they keep the prefab's texts.
                // Example: maptype 13 leaves them unchanged.
                if (maptype >= 14)
                {
                    Left.text = ScriptLocalization.Button_Play_Again;
                    Right.text = ScriptLocalization.Button_PlayOnline;
                    Title.text = ScriptLocalization.MatchResult_Congratulation_Complete;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnPlayAgainButtonClicked()
        {
            this.Close((int)EDialogResult.OFFLINE_PLAY_AGAIN);
        }
        // Called by Unity
        public void OnNextButtonClicked()
        {
            this.Close((int)EDialogResult.OK);

        }
    }
}
