/*
 * Shortens a whole number for display. Values below 10,000 appear in full, values up to 99,999 as
 * thousands with one decimal, below ten million as whole thousands, below a hundred million as
 * millions with one decimal, and anything larger as whole millions, all without group separators.
 * Example: 12,345 gives "12.3K" and 1,234,567 gives "1235K".
 */
using System;

namespace com.melnezo.garvibex.core.share
{
	public class NumberShortenFormat
	{
		private static readonly NumberFormatter _formatterAll = new NumberFormatter(0, true, 0 , false, "", DECIMAL_SEPARATION);
		private static readonly NumberFormatter _formatterDigit = new NumberFormatter(0, true, 1, false, "", DECIMAL_SEPARATION);
		private const string DECIMAL_SEPARATION = ".";
		
		public static readonly NumberShortenFormat FORMATTER = new NumberShortenFormat();
		
		public string Format(object value)
		{
			return Format(Convert.ToInt64(value));
		}
		
		public string Format(long value)
		{
			if (value < 10000)
			{
				return _formatterAll.Format(value);
			}
			if (value < 100000)
			{
				return _formatterDigit.Format(1.0f * value/1000) + "K";
			}
			if (value < 10000000)
			{
				return _formatterAll.Format(1.0f * value/1000) + "K";
			}
			if (value < 100000000)
			{
				return _formatterDigit.Format(1.0f * value/1000000) + "M";
			}
			return _formatterAll.Format(1.0f * value/1000000) + "M";
		}
	}
}
