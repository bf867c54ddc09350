/*
 * Empty argument class; it carries no data for the logout signal.
 */
namespace com.melnezo.garvibex.unity.common.signal
{
	public class LogoutSignalArgs
	{
		public LogoutSignalArgs()
		{
		}
	}
}
