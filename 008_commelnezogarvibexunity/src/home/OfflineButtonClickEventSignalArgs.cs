/*
 * Payload of the offline button click signal; stage ID defaults to -1.
 */
namespace com.melnezo.garvibex.unity.home
{
	public class OfflineButtonClickEventSignalArgs
	{
		public int StageID = -1;
		public string StageName;
		public bool IsStart;
	}
}
