/*
 * A static logging front end: each public Log* method checks its OPTION_SHOW_* switch and then
 * passes to Log, which formats the message and raises OnLogged with the level, optional sub-level,
 * current time, color name, text and a stack trace. Nothing is written anywhere unless a handler
 * subscribes to OnLogged. Methods marked Conditional("DEBUG") are dropped at call sites compiled
 * without the DEBUG symbol, so debug, suspicion, thread-info and stack-trace calls cost nothing
 * there. Failures inside logging are reported through LogException, which swallows any error of
 * its own.
 */
using System;
using System.Diagnostics;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.core.share
{
	public class LogManager
	{
		public const string INFOTYPE_START_PERMANENT = "Core-Thread-Start-Permanent";
		public const string INFOTYPE_START_ONCE = "Core-Thread-Start-Once";
		public const string INFOTYPE_STOP = "Core-Thread-Stop";
		public const string INFOTYPE_PROCESS = "Core-Thread-Process";
		
		public const EColor COLOR_HIGHLIGHT = EColor.magenta;
		
		public enum EColor
		{
			black,
			blue,
			clear,
			cyan,
			gray,
			grey,
			green,
			magenta,
			red,
			white,
			yellow,
			DarkViolet,
			Magenta,
			Teal,
			Red
		}
		
		public enum ELogLevel
		{
			EXCEPTION,
			ERROR,
			WARNING,
			DEBUG,
			SUSPECTION,
			TRACE,
			ASSERT
		}
		/// <summary>
		/// Subscribers receive already formatted text, and trace is either the caller's trace or
		/// the current Environment.StackTrace when none was given.
		/// </summary>
		public delegate void OnLoggedHandler(ELogLevel level, string subLevel, DateTime time, string color, string text, string trace);

		public static event OnLoggedHandler OnLogged;
		
		/// <summary>
		/// These are read on every call, so setting one to false silences that level at runtime. No
		/// switch exists for SUSPECTION or TRACE.
		/// </summary>
		public static bool OPTION_SHOW_DEBUG = true;
		public static bool OPTION_SHOW_WARNING = true;
		public static bool OPTION_SHOW_ERROR = true;
		public static bool OPTION_SHOW_EXCEPTION = true;

		#region API 
		#region for only debug
		[Conditional("DEBUG")]
		public static void LogDebug(string msg, params object[] args)
		{
			try {
				if(OPTION_SHOW_DEBUG == false) return;
				Log(ELogLevel.DEBUG, null, msg, null, null, args);
			}
			catch (Exception ex) { 
				LogException(ex); 
			}
		}

		[Conditional("DEBUG")]
		public static void LogDebug(EColor color, string msg, params object[] args)
		{
			try {
				if(OPTION_SHOW_DEBUG == false) return;
				if(string.IsNullOrEmpty(msg)) return;
				// Only the lowercase enum names are mapped. Any other value, such as DarkViolet or
				// Teal, passes an empty color string on to Log.
				string colorDesc = string.Empty;
				if (color == EColor.black) colorDesc = "black";
				else if (color == EColor.blue) colorDesc = "blue";
				else if (color == EColor.clear) colorDesc = "clear";
				else if (color == EColor.cyan) colorDesc = "cyan";
				else if (color == EColor.gray) colorDesc = "gray";
				else if (color == EColor.grey) colorDesc = "grey";
				else if (color == EColor.green) colorDesc = "green";
				else if (color == EColor.magenta) colorDesc = "magenta";
				else if (color == EColor.red) colorDesc = "red";
				else if (color == EColor.white) colorDesc = "white";
				else if (color == EColor.yellow) colorDesc = "yellow";
				Log(ELogLevel.DEBUG, null, msg, colorDesc, null, args);
			}
			catch (Exception ex) { 
				LogException(ex); 
			}
		}

		[Conditional("DEBUG")]
		public static void LogDebugHighlight(string msg, params object[] args)
		{
			LogDebug(COLOR_HIGHLIGHT, msg, args);
		}

		[Conditional("DEBUG")]
		public static void LogSuspection(string msg, params object[] args)
		{
			Log(ELogLevel.SUSPECTION, null, msg, EColor.white.ToString(), null, args);
		}
		#endregion
		
		public static void LogError(string msg, params object[] args)
		{
			try {
				if(OPTION_SHOW_ERROR == false) return;
				Log(ELogLevel.ERROR, null, msg, "red", null, args);
			}
			catch (Exception ex) { 
				LogException(ex);
			}
		}
		public static void LogWarning(string msg, params object[] args)
		{
			try {
				if(OPTION_SHOW_WARNING == false) return;
				Log(ELogLevel.WARNING, null, msg, "pink", null, args);
			}
			catch (Exception ex) { 
				LogException(ex);
			}
		}
		public static void LogException(Exception ex, string subLevel = null)
		{
			try {
				if(OPTION_SHOW_EXCEPTION == false) return;
				// A null exception is ignored. The empty catch below means a failure while
				// reporting an exception cannot recurse back into LogException.
				if(ex == null) return;
				Log(ELogLevel.EXCEPTION, subLevel, ex.Message, "red", ex.StackTrace, null);
			}
			catch (Exception) { 
			}
		}

		[Conditional("DEBUG")]
		public static void LogThreadInfo(string sourceName, string infoType, DateTime time, params object[] args)
		{
			// Builds one fixed-width row: an 11-column time field, the source name padded or cut
			// to 80 columns plus three spaces, and then the description.
			string infoTypeDescription = string.Empty;
			if(infoType != null)
				switch (infoType) {
					case INFOTYPE_START_PERMANENT: 
						infoTypeDescription = "START permanent thread";
						break;
					case INFOTYPE_START_ONCE:
						infoTypeDescription = "START one-time thread";
						break;
					case INFOTYPE_STOP: 
						infoTypeDescription = "STOP thread";
						break;
					case INFOTYPE_PROCESS: 
						// A process event shows args[1], and with fewer than two arguments only
						// "PROCESS" appears.
						if(args != null && args.Length >= 2) infoTypeDescription = string.Format("UNPROCESSED {0}", args[1]);
						else infoTypeDescription = "PROCESS";
						break;
					default:
						infoTypeDescription = infoType;
						break;
				}
			// DateTime.MinValue means no time and becomes eleven spaces after padding. "HH:mm:ss"
			// is 8 characters, so three spaces follow it, as in "14:05:09   ".
			string timeDescription = (time == DateTime.MinValue) ? string.Empty : time.ToString("HH:mm:ss");
			if(timeDescription.Length < 11) timeDescription = timeDescription.PadRight(11, ' ');
			string threadNameDescription = (sourceName == null) ? string.Empty : sourceName;
			if(threadNameDescription.Length < 80) threadNameDescription = threadNameDescription.PadRight(80, ' ');
			else threadNameDescription = threadNameDescription.Substring(0, 80);
			threadNameDescription += "   ";
			// This is passed with no arguments, so Format returns the text unchanged and braces
			// inside a source name are never read as placeholders.
			LogDebug(timeDescription + threadNameDescription + infoTypeDescription);
		}

		[Conditional("DEBUG")]
		public static void PrintStackTrace(string msg, params object[] args)
		{
			try {
				if(string.IsNullOrEmpty(msg)) return;
				Log(ELogLevel.TRACE, null, msg, null, Environment.StackTrace, args);
			}
			catch (Exception ex) { 
				LogException(ex); 
			}
		}

		#endregion
		#region static function
		public static void Log(ELogLevel level, string subLevel, string msg, string color, string trace, params object[] args)
		{
			try {
				// Null or empty messages are dropped here before any formatting, and every wrapper
				// inherits this rule.
				if(string.IsNullOrEmpty(msg)) return;
				if (OnLogged != null)
					OnLogged(level, subLevel, DateTime.Now, color, Format(msg, args), string.IsNullOrEmpty(trace) ? Environment.StackTrace : trace);
			}
			catch (Exception ex) {
				// Errors raised while logging at EXCEPTION level are dropped rather than reported
				// again, which stops Log and LogException from calling each other endlessly.
				if(level != ELogLevel.EXCEPTION) LogException(ex);
			}
		}
		
		private static object[] PreProcess(object[] args)
		{
			// Each argument is replaced by the result of Extensions.ToStringDebug before
			// string.Format sees it. Null or empty arrays are returned as they are.
			if(args == null || args.Length == 0) return args;
			object[] result = new object[args.Length];
			for (int i = 0; i < args.Length; i++) {
				result [i] = Extensions.ToStringDebug(args [i]);
			}
			return result;
		}

		public static string Format(string msg, params object[] args)
		{
			// Without arguments the message comes back unchanged, so literal braces are kept. With
			// arguments, a malformed pattern makes string.Format throw FormatException, which the
			// calling Log reports as an exception.
			if(args == null || args.Length == 0) return msg;
			return (string.IsNullOrEmpty(msg)) ? null : string.Format(msg, PreProcess(args));
		}
		#endregion
	}
}
