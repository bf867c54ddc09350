/*
 * Fills upgrade records in place from a parsed dictionary. The combo variant first lets the base
 * class fill the shared fields, then reads its own two.
 */
using System.Collections.Generic;
using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share
{
	public class UpgradeInfo : IJsonDeserializable<UpgradeInfo>
	{
		// Khi hiển thị
		public int Level = 0;
		public int MaxCapacity = 0;
		public int? Gem;
		public int? Chip;
		public int? WorkTime;

		/// <summary>
		/// On a null dic it returns null and leaves the fields untouched. Otherwise it overwrites
		/// every field and returns this.
		/// </summary>
		public virtual UpgradeInfo ParseFromDictionary(Dictionary<string, object> dic)
		{
			if (dic == null) return null;

			Level = dic.GetInt32("Level");
			MaxCapacity = dic.GetInt32("MaxCapacity");
			Gem = dic.GetInt32("Gem");
			Chip = dic.GetInt32("Chip");
			WorkTime = dic.GetInt32("WorkTime");

			return this;
		}
	}

	public class UpgradeComboInfo : UpgradeInfo, IJsonDeserializable<UpgradeComboInfo>
	{
		public int AssetType = 0;
		public bool IsGem = true;

		/// <summary>
		/// Declared virtual rather than override, so it hides the base method. A call through an
		/// UpgradeInfo reference runs only the base parse and leaves AssetType and IsGem unchanged.
		/// </summary>
		public virtual UpgradeComboInfo ParseFromDictionary(Dictionary<string, object> dic)
		{
			if (dic == null) return null;

			base.ParseFromDictionary(dic);
			AssetType = dic.GetInt32("AssetType");
			IsGem = dic.GetBool("IsGem", true);

			return this;
		}
	}
}
