/*
 * Turns a float into text using a decimal-point shift, a maximum number of decimals and optional
 * blanking of zero. The constructor builds a .NET custom numeric pattern and the factor 10^shift
 * once. Format then takes one of two routes: it can multiply by that factor and apply the pattern
 * directly. Otherwise it formats the unshifted value and moves the decimal point by shuffling
 * digit characters between an integer string and a fraction string, trimming zeros both before and
 * after the move.
 */
using System;
using System.Text;

namespace com.melnezo.garvibex.core.share
{
	public class NumberFormatter
	{
		/// <summary>
		/// Passing this as decimalDigits puts a single optional decimal into the pattern and skips
		/// the final truncation of the fraction.
		/// </summary>
		public const int DECIMAL_DIGITS_INFINITE = -1;

		private readonly string _pattern;
		private readonly int _shift;
		private readonly double _unit;
		private readonly int _decimalDigits;
		private readonly bool _separationPositionAfter;
		private readonly bool _suppressZeroValue;

		private const string DECIMAL_SEPARATION = ".";
		private const string THOUSAND_SEPARATION = ",";

		public NumberFormatter(int shift, bool separationPositionAfter, int decimalDigits, bool suppressZeroValue, 
			string thousandSeparator = THOUSAND_SEPARATION, string decimalSeparator = DECIMAL_SEPARATION)
		{
			_shift = shift;
			_separationPositionAfter = separationPositionAfter;
			_decimalDigits = decimalDigits;
			_suppressZeroValue = suppressZeroValue;
			_unit = Math.Pow(10, _shift);

			_pattern = "";
			if (decimalDigits == DECIMAL_DIGITS_INFINITE) {
				_pattern = decimalSeparator + "#";
			}
			else if (decimalDigits > 0) {
				_pattern = decimalSeparator;
				while (decimalDigits-- > 0) {
					_pattern += "#";
				}
			}
			
			// Example: decimalDigits 2 with zeros not suppressed and default separators gives
			// "#,##0.##". With suppression the integer part is "#,###", so a value below one
			// prints no leading 0.
			_pattern = (suppressZeroValue ? "#"+thousandSeparator+"###" : "#"+thousandSeparator+"##0") + _pattern;
		}

		public string Format(float value)
		{
			if (value == 0 && _suppressZeroValue) return "";
			
			if (_separationPositionAfter) {
				// Example: shift 3 with value 1.5 formats 1500 as "1,500".
				return string.Format("{0:" + _pattern + "}", value * _unit);
			}

			string text = string.Format("{0:" + _pattern + "}", value);
			if (text == null) return "";
			
			text = text.Trim();
			
			// bo ky tu dac biet
			string v = "";
			string v1 = "";
			string sign = "";
			// Any minus sign is held aside in sign. The rest is split at the last "." into integer
			// digits v and fraction digits v1.
			if (text.StartsWith("-")) {
				sign = "-";
				text = text.Substring(1);
			}
			int index;
			
			// tach phan so nguyen va phan so le
			index = text.LastIndexOf(DECIMAL_SEPARATION);
			if (index == -1)
				v = text;
			else {
				DebugManager.Assert (index < text.Length);
				v1 = text.Substring(index + DECIMAL_SEPARATION.Length);
				v = text.Substring(0, index);
			}
			
			// bo tat ca so 0 o dau va o cuoi
			index = 0;
			while (index < v.Length) {
				if (v[index] == '0') index++;
				else if (v.StartsWith(THOUSAND_SEPARATION)) index += THOUSAND_SEPARATION.Length;
				else {
					break;
				}
			}
			
			v = (index < v.Length) ? v.Substring(index) : "";
			
			index = v1.Length - 1;
			while (index >= 0) {
				if (v1[index] == '0') index--;
				else if (v1.EndsWith(THOUSAND_SEPARATION)) index -= THOUSAND_SEPARATION.Length;
				else {
					break;
				}
			}
			v1 = (index >= 0) ? v1.Substring(0, index + 1) : "";
			
			// xu ly doi cho phan nguyen va phan le
			if (_shift < 0) {
				int count = Math.Abs(_shift);
				while (count > 0 && v.Length > 0) {
					if (v.EndsWith(THOUSAND_SEPARATION)) v = v.Substring(0, v.Length - THOUSAND_SEPARATION.Length);
					else {
						v1 = v.Substring(v.Length-1) + v1;
						v = v.Substring(0, v.Length-1);
						count--;
					}
				}
			}
			else if (_shift > 0) {
				int count = Math.Abs(_shift);
				if (v1.Length <= count) {
					v += v1; count -= v1.Length;
					while (count-- > 0) v += "0";
					v1 = "";
				} 
				else {
					v += v1.Substring(0, count);
					v1 = v1.Substring(count);
				}
			}
			
			//////
			// bo so 0 o dau phan nguyen & o cuoi phan le
			index = 0;
			while (index < v.Length) {
				if (v[index] == '0') index++;
				else if (v.StartsWith(THOUSAND_SEPARATION)) index += THOUSAND_SEPARATION.Length;
				else {
					break;
				}
			}
			
			v = (index < v.Length) ? v.Substring(index) : "";
			
			index = v1.Length - 1;
			while (index >= 0) {
				if (v1[index] == '0') index--;
				else if (v1.EndsWith(THOUSAND_SEPARATION)) index -= THOUSAND_SEPARATION.Length;
				else {
					break;
				}
			}
			v1 = (index >= 0) ? v1.Substring(0, index + 1) : "";
			
			// chat bo phan le neu qua dai!
			if (_decimalDigits >= 0) {
				// Extra fraction digits are cut off here rather than rounded.
				v1 = (v1.Length <= _decimalDigits) ? v1 : v1.Substring(0, _decimalDigits);
			}
			
			StringBuilder sb = new StringBuilder();
			if ("" != v1) {
				sb.Append(DECIMAL_SEPARATION);
				sb.Append(v1);
			}
			
			// A lone 0 is written when the integer part is empty, unless zeros are suppressed and
			// there is also no fraction.
			if ("" == v && (!_suppressZeroValue || "" != v1)) sb.Insert (0, '0');
			if ("" != v) sb.Insert(0, v);
			sb.Insert(0, sign);
			
			return sb.ToString();
		}
	} 
}
