/*
 * Session result body: SetData fills the labels for count, starting chips, current chips and their
 * difference, and the OK button closes the dialog with OK.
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
    public class PlayResultDialogBody : DialogBody
    {
        public UILabel LblSoVan;

        public UILabel LblSoChipBanDau;

        public UILabel LblSoChipHienTai;

        public UILabel LblSoChipKetQua;

        /// <summary>
        /// Returns true when every label was set, and false when any step threw, after passing the
        /// error to ExceptionManager.
        /// </summary>
        public bool SetData(long soVan, long soChipBanDau, long soChipHienTai)
        {
            try
            {
                this.LblSoVan.text = Definition.FormatMoney(soVan);
                this.LblSoChipBanDau.text = Definition.FormatMoney(soChipBanDau);
                this.LblSoChipHienTai.text = Definition.FormatMoney(soChipHienTai);
                // The result is current minus starting chips, so 1000 to 1500 gives 500 and 1000
                // to 800 gives -200, which FormatMoney then formats.
                this.LblSoChipKetQua.text = Definition.FormatMoney(soChipHienTai-soChipBanDau);
                return true;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                return false;
            }
        }

        #region Event handler

        // Called by Unity
        public void OnOkButtonClick()
        {
            try
            {
                this.Close((int)EDialogResult.OK);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        #endregion Event handler
    }
}
