/*
 * Adds ranking fields to a UserData and fills them from the same dictionary that supplies the
 * inherited user fields.
 */
#region Using

using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

#endregion

namespace dorlavex.share.rank {
    public class RankUser : UserData, IJsonDeserializable<RankUser> {
        public int RankType;
        public string SubRankType;
        public int GiftType;
        public int Score;

        public virtual RankUser ParseFromDictionary(Dictionary<string, object> dic) {
            // The inherited UserData fields are read first, then the rank type, sub-rank, gift
            // type and score.
            base.ParseFromDictionary(dic);
            
            this.RankType = dic.GetInt32("RankType");
            this.SubRankType = dic.GetString("SubRankType");
            this.GiftType = dic.GetInt32("GiftType");
            this.Score = dic.GetInt32("Score");

            return this;
        }
    }
}
