using System;

namespace com.melnezo.garvibex.core.share
{
	/// <summary>
	/// Checks and reports that go to LogManager; a failed assertion is logged as an error and does
	/// not stop the caller.
	/// </summary>
	public static class DebugManager
	{
		public static void Assert(bool condition)
		{
			if (!condition) LogManager.LogError("Assertion failed");
		}

		public static void Assert(bool condition, string msg, params object[] args)
		{
			if (!condition) LogManager.LogError("Assertion failed: " + msg, args);
		}

		public static void Error(string msg, params object[] args)
		{
			LogManager.LogError(msg, args);
		}

		public static void Warning(string msg, params object[] args)
		{
			LogManager.LogWarning(msg, args);
		}
	}
}
