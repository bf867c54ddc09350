/*
 * Holds data for a ranking screen. ItemData stores one entry's account, rank, avatar, level,
 * experience and match counts as strings, and ItemClickEventSignalArgs wraps a clicked entry.
 * TopData, like ShopData, keeps the scene to return to with an optional payload.
 */
namespace com.melnezo.garvibex.unity.top
{
    public class ItemData
    {
        public string AccCode { get; private set; }
        public string Rank { get; private set; }
        public string AccName { get; private set; }
        public string AvatarIdex { get; private set; }
        public string Level { get; private set; }
        public string EXP { get; private set; }
        public string MatchCount { get; private set; }
        public string MatchCountWin { get; private set; }
        /// <summary>
        /// Creates a new ItemData with all eight values copied through Set.
        /// </summary>
        public ItemData Clone()
        {
            ItemData Item = new ItemData();
            Item.Set(this.AccCode, Rank, AccName, AvatarIdex, Level, EXP, MatchCount, MatchCountWin);
            return Item;
        }
        /// <summary>
        /// Assigns all eight fields in order and returns this instance so calls can chain.
        /// </summary>
        public ItemData Set(string accCode, string rank, string accName, string avatarIdex, string level, string exp, string matchCount, string matchCountWin)
        {
            AccCode = accCode;
            Rank = rank;
            AccName = accName;
            AvatarIdex = avatarIdex;
            Level = level;
            EXP = exp;
            MatchCount = matchCount;
            MatchCountWin = matchCountWin;
            return this;
        }
    }

    public class ItemClickEventSignalArgs
    {
        public ItemData Itemdata;
    }

    public class TopData
    {
        public string PreviousScens { get; private set; }
        public object Obj { get; private set; }

        public TopData()
        {

        }

        public TopData Set(string previousScens, object obj = null)
        {
            PreviousScens = previousScens;
            Obj = obj;
            return this;
        }
    }
}
