/*
 * Holds a gift record filled in place from a parsed dictionary. CopyMe copies the same fields from
 * another gift, CompareTo orders gifts by GiftID, and ToString formats a short summary.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.gift
{
	public class Gift : IJsonDeserializable<Gift>, IComparable<Gift>
	{
		public string GiftID;
		public int GiftType = 0;
		/// <summary>
		/// The same default of 10000 is passed as the fallback in ParseFromDictionary, so the two
		/// values must stay in step.
		/// </summary>
		public int CategoryType = 10000;
		public string Time = null;
		public int? Score = null;
		public int? RankType = null;
		public int? Chip = null;
		public int? Gem = null;
		public int? Exp = null;
		public List<string> Treasures = null;
		public byte? IsOneTime = null;
		public byte? PostToWall = null;

		public int? Period = null;

		public virtual Gift ParseFromDictionary(Dictionary<string, object> dic)
		{
			if (dic == null) return null;

			this.GiftID = dic.GetString("GiftID");
			this.GiftType = dic.GetInt32("GiftType");
			this.CategoryType = dic.GetInt32("CategoryType", 10000);
			this.Time = dic.GetString("Time");
			this.Score = dic.GetInt32("Score");
			this.RankType = dic.GetInt32("RankType");
			this.Chip = dic.GetInt32("Chip");
			this.Gem = dic.GetInt32("Gem");
			this.Exp = dic.GetInt32("Exp");
			this.Treasures = dic.GetObject<List<string>, string, object>("Treasures");
			this.IsOneTime = dic.GetByte("IsOneTime");
			this.PostToWall = dic.GetByte("PostToWall");

			return this;
		}

		/// <summary>
		/// A null source leaves this gift unchanged. The copy is shallow: Treasures ends up
		/// referencing the same list as obj, so changes to one list show in both gifts.
		/// </summary>
		public void CopyMe(Gift obj)
		{
			if (obj == null)
				return;

			this.GiftID = obj.GiftID;
			this.GiftType = obj.GiftType;
			this.CategoryType = obj.CategoryType;
			this.Time = obj.Time;
			this.Score = obj.Score;
			this.RankType = obj.RankType;
			this.Chip = obj.Chip;
			this.Gem = obj.Gem;
			this.Exp = obj.Exp;
			this.Treasures = obj.Treasures;
			this.IsOneTime = obj.IsOneTime;
			this.PostToWall = obj.PostToWall;
		}

		/// <summary>
		/// A null other returns -1, placing this gift before it. Non-null gifts are ordered with
		/// string.Compare on GiftID, which is culture-sensitive and sorts a null GiftID before any
		/// string.
		/// </summary>
		public int CompareTo(Gift other)
		{
			if (other == null) return -1;

			return string.Compare(this.GiftID, other.GiftID);
		}

        /// <summary>
        /// Shows only GiftType, Time and Score. GiftID and the reward fields are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("<GiftType={0}, Time={1}, Score={2}>", GiftType, Time, Score);
        }
	}
}
