/*
 * Empty argument class; it carries no data for the system reset signal.
 */
namespace com.melnezo.garvibex.unity.common.signal
{
	public class SystemResetSignalArgs
	{
		public SystemResetSignalArgs()
		{
		}
	}
}
