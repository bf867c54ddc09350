using System;

namespace com.melnezo.garvibex.core.share
{
	/// <summary>
	/// The one place a caught exception is reported; it goes to LogManager like any other entry.
	/// </summary>
	public static class ExceptionManager
	{
		public static void ProcessException(this Exception ex, string subLevel = null)
		{
			LogManager.LogException(ex, subLevel);
		}
	}
}
