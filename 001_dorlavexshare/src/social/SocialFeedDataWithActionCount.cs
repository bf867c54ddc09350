/*
 * Extends the basic feed payload with per-action counters and a list of actions already done. Both
 * are keyed by the numeric value of ESocialActionType written as decimal text. Parsing first fills
 * the inherited fields, then merges the ActionCount map and appends ActionDone entries into the
 * existing readonly collections, which are never cleared. The helper methods turn an action type
 * into its key and read or update these collections.
 */
#region Using

using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

#endregion

namespace dorlavex.share.social {
    public class SocialFeedDataWithActionCount : SocialFeedData, IJsonDeserializable<SocialFeedDataWithActionCount>, ISocialAction {
        /// <summary>
        /// Keys are action values as text, so an action type with underlying value 3 is stored
        /// under "3".
        /// </summary>
        public readonly Dictionary<string, int> ActionCount = new Dictionary<string, int>();
        public readonly List<string> ActionDone = new List<string>();
        public string LikeAlso;

        public SocialFeedDataWithActionCount ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            if (base.ParseFromDictionary(dic) == null) {
                return null;
            }

            // Entries overwrite existing keys and are added otherwise. Each value goes through
            // Convert.ToInt32, so both numeric and numeric-text values are accepted.
            Dictionary<string, object> dicActionCount = dic.GetObject<object, string, object>("ActionCount") as Dictionary<string, object>;
            if (dicActionCount != null) {
                foreach (KeyValuePair<string, object> pair in dicActionCount) {
                    this.ActionCount[pair.Key] = Convert.ToInt32(pair.Value);
                }
            }

            // Entries are appended without a duplicate check, unlike AddActionDone, so parsing
            // twice into one instance repeats them.
            List<object> liActionDone = dic.GetObject<List<object>, string, object>("ActionDone");
            if (liActionDone != null) {
                foreach (object o in liActionDone) {
                    this.ActionDone.Add(Convert.ToString(o));
                }
            }

            LikeAlso = dic.GetString("LikeAlso");

            return this;
        }

        /// <summary>
        /// Copies only the six inherited fields; the counters, the done list and LikeAlso keep
        /// their current values.
        /// </summary>
        public SocialFeedDataWithActionCount Parse(SocialFeedData org) {
            base.Parse(org);
            return this;
        }

        public bool HasActionDone(ESocialActionType actionType) {
            return this.ActionDone.Contains(((int)actionType).ToString());
        }

        public void AddActionDone(ESocialActionType actionType) {
            if (this.HasActionDone(actionType)) {
                return;
            }

            this.ActionDone.Add(((int)actionType).ToString());
        }

        public int GetActionCount(ESocialActionType actionType) {
            return this.ActionCount.GetInt32(((int)actionType).ToString());
        }

        public void SetActionCount(ESocialActionType actionType, int value) {
            this.ActionCount[((int)actionType).ToString()] = value;
        }

        /// <summary>
        /// Reads the current count, adds value and stores the sum. With a stored 4 and the default
        /// step of 1, the map holds 5 and 5 is returned.
        /// </summary>
        public int IncreaseActionCount(ESocialActionType actionType, int value = 1) {
            int tVal = this.GetActionCount(actionType) + value;
            this.SetActionCount(actionType, tVal);

            return tVal;
        }
    }
}
