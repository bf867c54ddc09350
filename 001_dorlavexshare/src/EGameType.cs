/*
 * A fixed set of game-type objects, each holding a short string code, used in place of an enum so
 * that a type can travel as text and come back as its shared instance. Parse and ToString
 * round-trip for every listed type.
 */
using System;

namespace dorlavex.share
{
	public class EGameType
	{
		public static readonly EGameType ALL		= new EGameType("All");
		public static readonly EGameType PHOM		= new EGameType("GP");
		public static readonly EGameType SAM		= new EGameType("GS");
		public static readonly EGameType TLMN		= new EGameType("GM");
		public static readonly EGameType POKER		= new EGameType("GK");
		public static readonly EGameType XITO		= new EGameType("GX");
		public static readonly EGameType POLYLINE	= new EGameType("GY");
		public static readonly EGameType BINH		= new EGameType("GI");
		public static readonly EGameType BACAY		= new EGameType("GB");
		public static readonly EGameType LIENG		= new EGameType("GL");
		public static readonly EGameType TAMCUC		= new EGameType("GT");
		public static readonly EGameType CHAN		= new EGameType("GC");

		public readonly string Code;

		/// <summary>
		/// The constructor is protected, so the only instances are the static fields above or
		/// subclass instances. Parse knows only the listed codes.
		/// </summary>
		protected EGameType(string code)
		{
			Code = code;
		}

		/// <summary>
		/// Compares string values in the listed order and returns the shared static instance, so
		/// parsed results can be compared by reference. A null, unknown or differently cased code
		/// throws NotImplementedException.
		/// </summary>
		public static EGameType Parse(string code)
		{
			if (EGameType.ALL.Code == code) return EGameType.ALL;
			else if (EGameType.PHOM.Code == code) return EGameType.PHOM;
			else if (EGameType.SAM.Code == code) return EGameType.SAM;
			else if (EGameType.TLMN.Code == code) return EGameType.TLMN;
			else if (EGameType.POKER.Code == code) return EGameType.POKER;
			else if (EGameType.XITO.Code == code) return EGameType.XITO;
			else if (EGameType.POLYLINE.Code == code) return EGameType.POLYLINE;
			else if (EGameType.BINH.Code == code) return EGameType.BINH;
			else if (EGameType.BACAY.Code == code) return EGameType.BACAY;
			else if (EGameType.LIENG.Code == code) return EGameType.LIENG;
			else if (EGameType.TAMCUC.Code == code) return EGameType.TAMCUC;
			else if (EGameType.CHAN.Code == code) return EGameType.CHAN;
			else throw new NotImplementedException();
		}

		public override string ToString ()
		{
			return this.Code;
		}
	}
}
