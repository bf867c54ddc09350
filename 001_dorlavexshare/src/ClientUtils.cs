using System;
using System.Text;

namespace dorlavex.share
{
	/// <summary>
	/// CLASS ClientUtils
	/// DESCRIPTION	Các hàm public static dùng chung trong toàn bộ lớp dorlavex.share của client
	/// </summary>
	public class ClientUtils
	{
		/// <summary>
		/// Separator used to build and split combined keys. Parts that themselves contain it will
		/// split incorrectly.
		/// </summary>
		public const string SEPARATOR	= "|";

		private static readonly DateTime UNIX_START = new DateTime(1970, 1, 1);

		/// <summary>
		/// Returns defaultValue for anything Convert cannot handle, including out-of-range numbers.
		/// A null value gives 0, not defaultValue.
		/// </summary>
		public static int ConvertInt32(object value, int defaultValue)
		{
			try	{ return Convert.ToInt32(value); }
			catch (Exception) {	return defaultValue; }
		}

		#region String
		// Convert bat ky so luong gia tri thanh 1 string
		// Vd: GenerateKey("ABC", "123", "XYZ") 	= "ABC|123|XYZ"
		public static string GenerateKey(params object[] args)
		{
			// No arguments yields null, not an empty string.
			if (args == null || args.Length == 0) return null;

			var builder = new StringBuilder();
			var isFirst = true;

			foreach (var a in args)
			{
				if (!isFirst) builder.Append(SEPARATOR);

				// A null argument appends nothing, so GenerateKey("A", null) gives "A|".
				builder.Append(a);
				isFirst = false;
			}

			return builder.ToString();
		}

		public static bool IsCombinedKey(string key)
		{
			if (string.IsNullOrEmpty(key))
				return false;

			return key.Contains(ClientUtils.SEPARATOR);
		}

		// Vd: SplitKey("ABC|123|")  = [ "ABC" , 	"123" , 	"" ]

		public static string[] SplitKey(string key)
		{
			// A null or empty key yields null, not an empty array.
			if (string.IsNullOrEmpty(key)) return null;

			// None keeps empty parts, so the part positions stay stable.
			return key.Split(new string[] { ClientUtils.SEPARATOR }, StringSplitOptions.None);
		}
		#endregion

		#region DateTime
		/// <summary>
		/// Gives Unix seconds plus an offset. The cast to int truncates fractions and overflows
		/// after 2038. A Local or Unspecified time is converted to UTC first.
		/// </summary>
		public static int GetCurrentTimeStamp(int offset, DateTime time)
		{
			return (int)(time.ToUniversalTime() - UNIX_START).TotalSeconds + offset;
		}
		#endregion
	}
}
