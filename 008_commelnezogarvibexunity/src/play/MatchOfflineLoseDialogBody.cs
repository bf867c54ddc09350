/*
 * Loss dialog body for an offline match: SetData fills the time labels, and the back and replay
 * buttons close the dialog with NO or YES respectively.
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
    public class MatchOfflineLoseDialogBody : DialogBody
    {
        public UILabel MyTime;
        public UILabel BestTime;
        /// <summary>
        /// myTime is shown as given, and bestTime is placed into the localized best-time template.
        /// Any error, such as an unassigned label, goes to ExceptionManager.
        /// </summary>
        public void SetData(string myTime, string bestTime)
        {
            try
            {
                this.MyTime.text = myTime;
                this.BestTime.text = ScriptLocalization.MatchResult_YourBest.FormatWith(bestTime);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Called by Unity
        public void OnBackButtonClicked()
        {
            this.Close((int)EDialogResult.NO);

        }

        // Called by Unity
        public void OnReplayButtonClicked()
        {
            this.Close((int)EDialogResult.YES);

        }
    }
}
