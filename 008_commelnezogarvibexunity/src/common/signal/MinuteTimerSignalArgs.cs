/*
 * Empty argument class; it carries no data for the minute-timer signal.
 */
namespace com.melnezo.garvibex.unity.common.signal
{
	public class MinuteTimerSignalArgs
	{
		public MinuteTimerSignalArgs()
		{
		}
	}
}
