/*
 * Album is an album that is parsed from a dictionary and that also tracks social actions.
 * ActionCount maps an action type's integer, written as a string, to a count. ActionDone lists the
 * action types already done, stored as strings in the same form. The Items field holds packed "url
 * + description" keys, which ParseItems unpacks into AlbumItem objects. Relative URLs get a fixed
 * prefix, both when the avatar URL is parsed and when item URLs are unpacked.
 */
using System;
using System.Collections.Generic;

using com.melnezo.garvibex.core.share.extensions;

using dorlavex.share.social;

namespace dorlavex.share.entertainment
{
    /// <summary>
    /// Represent an Album Item.
    /// </summary>
    public class Album : IJsonDeserializable<Album>, ISocialAction
    {
        public string ID;
        public string Name;
        public string AvatarUrl;
        public string FeedID;
        public DateTime? CreatedTime;
        /// <summary>
        /// List of URL to the images or video.
        /// </summary>
        public List<string> Items;

        /// <summary>
        /// Both collections are readonly and are never cleared. Parsing again overwrites counts key
        /// by key but appends to ActionDone, which can create duplicates.
        /// </summary>
        public readonly Dictionary<string, int> ActionCount = new Dictionary<string, int>();
        public readonly List<string> ActionDone = new List<string>();
        public string LikeAlso;

        public Album ParseFromDictionary(Dictionary<string, object> dic)
        {
            if (dic == null) return null;

            this.ID = dic.GetString("ID", null);
            this.Name = dic.GetString("Name", null);
            this.AvatarUrl = dic.GetString("AvatarUrl", null);
            this.CreatedTime = dic.GetDateTime("CreatedTime", null);
            this.FeedID = dic.GetString("FeedID", null);

            var itemsList = dic.GetObject<List<object>, string, object>("Items", null);
            // Items is only assigned when the key exists. Otherwise it keeps its earlier value,
            // which is null on a new instance.
            if (itemsList != null)
            {
                this.Items = new List<string>();
                foreach (var item in itemsList)
                    this.Items.Add(Convert.ToString(item));
            }

            if (!string.IsNullOrEmpty(this.AvatarUrl) && !this.AvatarUrl.ToLower().Contains("http"))
                this.AvatarUrl = "0__??__0" + this.AvatarUrl;

            // Casting with "as" makes a value that is not a dictionary count as absent.
            // Convert.ToInt32 throws on a value that is not numeric.
            var actionCount = dic.GetObject<object, string, object>("ActionCount", null) as Dictionary<string, object>;

            if (actionCount != null)
            {
                foreach (var entry in actionCount)
                    ActionCount[entry.Key] = Convert.ToInt32(entry.Value);
            }

            itemsList = dic.GetObject<List<object>, string, object>("ActionDone", null);
            if (itemsList != null)
            {
                foreach (var item in itemsList)
                    ActionDone.Add(Convert.ToString(item));
            }

            this.LikeAlso = dic.GetString("LikeAlso", null);

            return this;
        }

        /// <summary>
        /// Parse <see cref="Items"/> to proper information for AlbumItem.
        /// </summary>
        public List<AlbumItem> ParseItems()
        {
            // Returns null, not an empty list, when there are no items.
            if (Items == null || Items.Count <= 0) return null;

            var albumItems = new List<AlbumItem>();

            foreach (var item in this.Items)
            {
                var parts = ClientUtils.SplitKey(item);
                // Items that split into fewer than two parts are skipped. Parts after the second
                // are ignored.
                if (parts == null || parts.Length < 2) continue;

                // An empty first part becomes a null Url. A non-empty part without "http" gets the
                // same prefix as AvatarUrl.
                albumItems.Add(new AlbumItem()
                {
                    Album = this,
                    Url = string.IsNullOrEmpty(parts[0])
                        ? null
                        : parts[0].ToLower().Contains("http")
                            ? parts[0]
                            : "0__??__0" + parts[0],
                    Description = parts[1]
                });
            }

            return albumItems;
        }

        /// <summary>
        /// Check if the current instance has done such action.
        /// </summary>
        public bool HasActionDone(ESocialActionType actionType)
        {
            // The key is the enum's integer value as a decimal string; for example, a type whose
            // value is 3 is stored as "3". The search is linear over the list.
            return this.ActionDone.Contains(((int)actionType).ToString());
        }

        /// <summary>
        /// Add an action type which is done to the instance.
        /// </summary>
        public void AddActionDone(ESocialActionType actionType)
        {
            // This check keeps each action type in the list at most once when it is added through
            // this method.
            if (this.HasActionDone(actionType))
                return;

            this.ActionDone.Add(((int)actionType).ToString());
        }

        public int GetActionCount(ESocialActionType actionType)
        {
            return this.ActionCount.GetInt32(((int)actionType).ToString(), 0);
        }

        public void SetActionCount(ESocialActionType actionType, int value)
        {
            this.ActionCount[((int)actionType).ToString()] = value;
        }

        public int IncreaseActionCount(ESocialActionType actionType, int value = 1)
        {
            // Reads the current count, which is 0 if absent, and adds value. For example, a count
            // of 2 plus 1 stores and returns 3. A negative value decreases the count.
            var newAmount = this.GetActionCount(actionType) + value;
            this.SetActionCount(actionType, newAmount);

            return newAmount;
        }

        /// <summary>
        /// An AlbumItem is one unpacked entry. It keeps a back-reference to the Album it came from.
        /// </summary>
        public class AlbumItem
        {
            public Album Album;
            public string Url;
            public string Description;
        }
    }
}
