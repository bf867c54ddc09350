/*
 * Unity component that, on click, dispatches its configured stage ID, stage name and start flag as
 * a signal to any listener of that signal type.
 */
using com.melnezo.garvibex.core.share.signal;
using UnityEngine;

namespace com.melnezo.garvibex.unity.home
{
	public class OfflineButton : MonoBehaviour
	{
		/// <summary>
		/// Defaults to -1, so a button left unconfigured sends -1.
		/// </summary>
		public int StageID = -1;
		public string StageName;
		public bool IsStart;

		public void OnClicked()
		{
			SignalManager.GetSignal<OfflineButtonClickEventSignalArgs>().Dispatch(new OfflineButtonClickEventSignalArgs
			{
				StageID = this.StageID,
				StageName = this.StageName,
				IsStart = IsStart
			});
		}
	}
}
