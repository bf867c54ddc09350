/*
 * Exit confirmation body for an offline match: the cam button closes the dialog with NO and the OK
 * button with YES, for the opener to act on.
 */
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using UnityEngine;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;
using I2.Loc;

namespace com.melnezo.garvibex.unity.play
{
    public class MatchOfflineExit : DialogBody
    {
        public void OnCamButtonClicked()
        {
            this.Close((int)EDialogResult.NO);

        }
        public void OnOkButtonClicked()
        {
            this.Close((int)EDialogResult.YES);

        }
    }
}
