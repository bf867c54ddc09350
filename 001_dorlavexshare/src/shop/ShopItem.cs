/*
 * Parses one shop entry from a string-keyed dictionary, reading numeric asset, price and duration
 * fields and the display texts, and returns null for a null dictionary.
 */
#region Using

using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

#endregion

namespace dorlavex.share.shop {
    public class ShopItem : IJsonDeserializable<ShopItem> {
        public int AssetType;
        public int Value;
        public int Currency;
        public int DurationInMinutes;
        public int? Title = null;

        public string Name;
        public string IconUrl;
        public string Description;
    
        public ShopItem ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            this.AssetType = dic.GetInt32("AssetType");
            this.Value = dic.GetInt32("Value");
            // Missing keys fall back to 99 for Currency and to -1 for DurationInMinutes and Title,
            // rather than to 0.
            this.Currency = dic.GetInt32("Currency", 99);
            this.DurationInMinutes = dic.GetInt32("DurationInMinutes", -1);
            this.Title = dic.GetInt32("Title", -1);

            this.Name = dic.GetString("Name");
            this.IconUrl = dic.GetString("IconUrl");
            this.Description = dic.GetString("Description");

            return this;
        }
    }
}
