/*
 * Supplies localized match-type names and a formatted match-info line, and converts server
 * timestamps counted in seconds from 1 January 2010.
 */
using com.melnezo.garvibex.core.share.extensions;

using I2.Loc;

using System;

namespace com.melnezo.garvibex.unity.play
{
	public static class Localization
	{
		internal static string GetName(EMatchType matchType)
		{
			switch (matchType)
			{
				case EMatchType.CLAN: return ScriptLocalization.MatchType_Clan;
				case EMatchType.FREE_FOR_ALL: return ScriptLocalization.MatchType_FreeForAll;
				case EMatchType.OFFLINE: return ScriptLocalization.MatchType_Offline;
				case EMatchType.SIDE_BY_SIDE: return ScriptLocalization.MatchType_SideBySide;
				// Any match type not listed here throws rather than returning a fallback label.
				default: throw new NotImplementedException();
			}
		}

		internal static string GetMatchInfo(string serverName, string roomNo, string tableNo, string smallBlind, EMatchType matchType, string matchNo)
		{
			return ScriptLocalization
				.Match_Info
				.FormatWith(serverName, roomNo, tableNo, smallBlind, GetName(matchType), matchNo);
		}

		public static DateTime ToClientTime(this long serverTimeInSeconds)
		{
			// The result has an unspecified DateTime kind; for example, 86400 gives 2 January 2010
			// at midnight.
			return new DateTime(2010, 1, 1).AddSeconds(serverTimeInSeconds);
		}
	}
}
