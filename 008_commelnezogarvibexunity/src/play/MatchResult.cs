/*
 * Holds one seat's result values as plain mutable fields: account, experience figures, war fee and
 * prize money.
 */
namespace com.melnezo.garvibex.unity.play
{
	public class MatchResult
	{
		public int SeatNo;
		public string AccCode;
		public string AccName;
		public long ExperienceScore;
		public long Experience;
		public int ExperienceLevel;
		public long WarFee;
		public long PrizeMoney;
	}
}
