/*
 * Dialog body that asks for a table password. The owner calls SetData to store the game type, set
 * the placeholder text and clear the field, then shows the dialog. OK closes with SUBMIT and the
 * entered text read through InputValueManager; Cancel closes with CANCEL. When no game type is
 * stored, OK behaves like Cancel.
 */
using dorlavex.share;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.core.share.extensions;
using System;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.widgets.input;

namespace com.melnezo.garvibex.unity.table{
    public class InputPassword : DialogBody
    {
        public UIInput TxtPassword;
        private EGameType _gameType;

        public void SetData(EGameType gameType, Language language)
        {
            try
            {
                _gameType = gameType;
                // The placeholder text goes into the first UILabel found under the input.
                TxtPassword.GetComponentInChildren<UILabel>().text = CMyLanguage.GetMsg(CMyLanguage.ST06_TABLE_CREATION_PLACEHOLDER_PASSWORD);
                TxtPassword.value = string.Empty;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        protected override void Destroy()
        {
            try
            {
                TxtPassword = null;
                _gameType = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            base.Destroy();
        }
        public void OnCancelButtonClick()
        {
            try
            {
                Close(DialogCloseEvent.CANCEL);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public void OnOkButtonClick()
        {
            try
            {
                if (_gameType == null)
                {
                    OnCancelButtonClick();
                    return;
                }
                // The value is read from InputValueManager by the input's GameObject name, not
                // from TxtPassword.value, and converted to a string; TableView ignores an empty
                // result.
                Close(DialogCloseEvent.SUBMIT, InputValueManager.Get(TxtPassword.name).ConvertString());
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

        }
    }
    public class Language
    {

    }
}
