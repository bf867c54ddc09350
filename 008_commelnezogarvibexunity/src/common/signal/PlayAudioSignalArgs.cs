/*
 * Audio request: paths to play and a delay in milliseconds.
 */
namespace com.melnezo.garvibex.unity.common.signal
{
	public class PlayAudioSignalArgs
	{
		public string[] Paths;
		public int DelayMs;
	}
}
