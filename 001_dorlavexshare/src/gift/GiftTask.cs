/*
 * Parses gift task definitions from a string-keyed dictionary and copies them between instances.
 * GiftTaskByUser adds a per-user DoneCount on top of the shared GiftTask fields. Its parser first
 * lets the base parser fill the eight task fields from the same dictionary, then reads its own
 * counter. Both parsers return null for a null dictionary; otherwise they fill and return the same
 * instance.
 */
#region Using

using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

#endregion

namespace dorlavex.share.gift {
    public class GiftTaskByUser : GiftTask, IJsonDeserializable<GiftTaskByUser> {
        public int DoneCount = 0;

        /// <summary>
        /// This method hides the GiftTask parser rather than overriding it, because its return type
        /// differs. A call made through a GiftTask reference therefore runs only the base parser
        /// and leaves DoneCount unread.
        /// </summary>
        public virtual GiftTaskByUser ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            base.ParseFromDictionary(dic);
            this.DoneCount = dic.GetInt32("DoneCount");

            return this;
        }
    }


    public class GiftTask : IJsonDeserializable<GiftTask> {
        public int CategoryType = 10000;
        public int TaskType = 0;
        public int Chip = 0;
        public int Gem = 0;
        public byte MaxCount = 1;
        public bool Enabled = true;
        public byte Order = 0;
        public int GiftType = 0;

        public virtual GiftTask ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            this.CategoryType = dic.GetInt32("CategoryType", 10000);
            this.TaskType = dic.GetInt32("TaskType");
            this.Chip = dic.GetInt32("Chip");
            this.Gem = dic.GetInt32("Gem");
            // A new task starts with MaxCount 1, but parsing passes 0 as the fallback, so a parsed
            // task need not keep the field default.
            this.MaxCount = dic.GetByte("MaxCount", 0);
            this.Enabled = dic.GetBool("Enabled");
            this.Order = dic.GetByte("Order", 0);
            this.GiftType = dic.GetInt32("GiftType", 0);

            return this;
        }

        /// <summary>
        /// Copies only the eight GiftTask fields, so DoneCount on a GiftTaskByUser target keeps its
        /// current value.
        /// </summary>
        public virtual void CopyMe(GiftTask obj) {
            if (obj == null) {
                return;
            }

            this.CategoryType = obj.CategoryType;
            this.TaskType = obj.TaskType;
            this.Chip = obj.Chip;
            this.Gem = obj.Gem;
            this.MaxCount = obj.MaxCount;
            this.Enabled = obj.Enabled;
            this.Order = obj.Order;
            this.GiftType = obj.GiftType;
        }
    }
}
