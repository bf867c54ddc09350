
/*
 * Message dialog body with an optional title, a main text and an optional second button. Each
 * button closes the dialog with its own result code.
 */
namespace com.melnezo.garvibex.unity.app
{
	using UnityEngine;

	public class MyShowBox : com.melnezo.garvibex.unity.widgets.dialog.DialogBody
	{
		public GameObject Title;
		public UILabel lbMain;
		public UILabel lbTitle;
		public GameObject buttonCan;

		public void SetData(bool Showtitle, string strTitle, string strMain, bool okCan = false)
		{
			NGUITools.SetActive(Title, Showtitle);
			if (Showtitle)
			{
				lbTitle.text = strTitle;
			}
			lbMain.text = strMain;
			// When okCan is true, the button's active state is left as it is.
			if (!okCan)
			{
				buttonCan.SetActive(false);
			}
			
		}

		public void OnCamButtonClicked()
		{
			Close(ServerAnswer.ResultCode.RESPONE_CA_CUTOM_OK);
		}

		public void OnOkButtonClicked()
		{
			Close(ServerAnswer.ResultCode.RESPONE_OK_CUTOM_OK);
		}
	}
}
