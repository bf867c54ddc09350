/*
 * Describes the top player of one ranking, parsed from a dictionary whose nested Player entry
 * holds the player's RankUser data.
 */
#region Using

using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

#endregion

namespace dorlavex.share.rank {
    public class TopRankMasterInfo : IJsonDeserializable<TopRankMasterInfo> {
        public int RankType;
        public string SubRankType;
        public RankUser Player;

        public virtual TopRankMasterInfo ParseFromDictionary(Dictionary<string, object> dic) {
            this.RankType = dic.GetInt32("RankType");
            this.SubRankType = dic.GetString("SubRankType");

            // The nested Player dictionary is handed to a fresh RankUser, which reads both its
            // user fields and its ranking fields from it.
            this.Player = new RankUser().ParseFromDictionary(dic.GetObject<Dictionary<string, object>, string, object>("Player"));
            return this;
        }
    }
}
