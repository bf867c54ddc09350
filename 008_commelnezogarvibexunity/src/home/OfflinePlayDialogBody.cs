/*
 * Fills an offline-stage dialog from local storage and closes it with a result code. SetData reads
 * the stage's saved score text and best time under keys built from the stage ID. It then fills the
 * labels, loads the stage image and shows the view button only when asked, and queues a re-layout
 * of both flex boxes. The button handlers close the dialog with result 3 (view) or 1 (play).
 */
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets;
using com.melnezo.garvibex.unity.widgets.dialog;
using System;
using System.Text;
using UnityEngine;

namespace com.melnezo.garvibex.unity.home
{
	public class OfflinePlayDialogBody : DialogBody
	{
		public UILabel StageLabel;
		public UILabel NameLabel;
		public UILabel BestScoreLabel;
		public UILabel TimeLabel;
		public TextureWidget AvatarTexture;
		public GameObject ViewButton;
		public FlexBoxContainer BodyFlexboxWidget;
		public GameObject Separator;
		public FlexBoxContainer FooterFlexboxWidget;
		public UILabel PlayButtonLabel;

		public void SetData(int stageID, string stageName, bool showViewButton)
		{
			try
			{
				// The key embeds the stage ID; for example, stage 2 reads LS_OFF_HS_2. A missing
				// entry shows the literal <Blank>.
				string time = LocalStorage.GetString("LS_OFF_HS_{0}".FormatWith(stageID), "<Blank>");

				StageLabel.text = (stageID).ToString();
				NameLabel.text = stageName;

				// With nothing stored for this stage, falls back to 8 * 60000 = 480000 before
				// formatting.
				float timeFloat = LocalStorage.GetFloat("LS_OFF_BT_{0}".FormatWith(stageID), 8 * 60000);
				var handleTimeStr = DialogBody.MyFormatMs2Time(timeFloat);
				BestScoreLabel.text = I2.Loc.ScriptLocalization.MatchResult_YourBest.FormatWith(handleTimeStr);
				TimeLabel.text = time;
				// Image names are one-based: stage ID 0 loads bgHomeOfflineStage1.jpg.
				AvatarTexture.Url = "bgHomeOfflineStage{0}.jpg".FormatWith(stageID + 1);
				AvatarTexture.StartDownload();
				NGUITools.SetActive(ViewButton, showViewButton);
				// When the view button is shown, the play button reads as replay.
				PlayButtonLabel.text = showViewButton ? I2.Loc.ScriptLocalization.Button_Replay : I2.Loc.ScriptLocalization.Button_Play;
				// Both flex containers are repositioned after the label text and view-button
				// visibility above have changed, since their layout depends on them.
				UnityThread.Run(200, new object(), () =>
				{
					BodyFlexboxWidget.ResetUpdateOnceReposition();
					FooterFlexboxWidget.ResetUpdateOnceReposition();
				}, true);
			}
			catch (Exception e)
			{
				// A failure part-way leaves the dialog partly filled instead of throwing to the
				// caller.
				ExceptionManager.ProcessException(e);
			}
		}

		public void OnViewButtonClicked()
		{
			Close(3, null);
		}

		public void OnPlayButtonClicked()
		{
			Close(1, null);
		}
	}
}
