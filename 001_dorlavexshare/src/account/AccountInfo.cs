/*
 * Holds one account's profile, experience, currency, capacity and social counters.
 * ParseFromDictionary fills the object from a string-keyed dictionary, assigning every field in
 * place and returning the same instance, so it can be chained after construction. GetString and
 * GetInt32 come from the imported extensions namespace. The numeric fields are declared nullable,
 * yet the parse passes 0 as the fallback for each of them. Because the class is internal, only its
 * own assembly can use it.
 */
using System.Collections.Generic;
using com.melnezo.garvibex.core.share.extensions;
namespace dorlavex.share.account
{
    internal class AccountInfo : IJsonDeserializable<AccountInfo>
    {
        public string AccountName;
        public string AccountAvatar;
        public string Status;

        public string FullName;
        public string Age;
        public string Gender;
        public string Place;
        public string MyWord;
        public string Description;

        public int? ExpTitle;         // danh h?u
        public int? ExpLevel;         // c?p ?? hi?n t?I
        public int? ExpScore;         // kinh nghi?m hi?n t?I
        public int? ExpWinCount;      // s? saon th?ng
        public int? ExpPlayCount;     // s? saon ch?i
        public string ExpBestGameType; // lo?i game t?t nh?t ??t ???c
        public string ExpMostPlayedGameType;      // lo?i game ch?i nhi?u nh?t

        public int? CurrentChip;
        public int? CurrentGem;
        public int? CurrentStorage;
        public int? MaxChip;
        public int? MaxSpeed;
        public int? MaxStorage;

        public int? LovedCount;
        public int? PostCount;
        public int? LikedCount;
        public int? CommentedCount;

        public int? MostLikedCount;
        public string MostLikedFeedID;
        public int? MostCommentedCount;
        public string MostCommentedFeedID;

        /// <summary>
        /// Assigns all fields from dic on each call, so a second parse replaces every earlier
        /// value; for example, new AccountInfo().ParseFromDictionary(d) yields the filled instance.
        /// </summary>
        public AccountInfo ParseFromDictionary(Dictionary<string, object> dic)
        {
            // A null dictionary leaves every field as it was, which is null on a new instance, and
            // still returns this.
            if (dic == null) return this;

            AccountName = dic.GetString("AccountName");
            AccountAvatar = dic.GetString("AccountAvatar");
            Status = dic.GetString("Status");

            FullName = dic.GetString("FullName");
            Age = dic.GetString("Age");
            Gender = dic.GetString("Gender");
            Place = dic.GetString("Place");
            MyWord = dic.GetString("MyWord");
            Description = dic.GetString("Description");

            // Integer reads pass 0 as their fallback. Among the string reads, only MostLikedFeedID
            // and MostCommentedFeedID pass null explicitly; the rest use the one-argument form.
            ExpTitle = dic.GetInt32("ExpTitle", 0);
            ExpLevel = dic.GetInt32("ExpLevel", 0);
            ExpScore = dic.GetInt32("ExpScore", 0);
            ExpWinCount = dic.GetInt32("ExpWinCount", 0);
            ExpPlayCount = dic.GetInt32("ExpPlayCount", 0);
            ExpBestGameType = dic.GetString("ExpBestGameType");
            ExpMostPlayedGameType = dic.GetString("ExpMostPlayedGameType");

            CurrentChip = dic.GetInt32("CurrentChip", 0);
            CurrentGem = dic.GetInt32("CurrentGem", 0);
            CurrentStorage = dic.GetInt32("CurrentStorage", 0);
            MaxChip = dic.GetInt32("MaxChip", 0);
            MaxSpeed = dic.GetInt32("MaxSpeed", 0);
            MaxStorage = dic.GetInt32("MaxStorage", 0);

            LovedCount = dic.GetInt32("LovedCount", 0);
            PostCount = dic.GetInt32("PostCount", 0);
            LikedCount = dic.GetInt32("LikedCount", 0);
            CommentedCount = dic.GetInt32("CommentedCount", 0);
            MostLikedCount = dic.GetInt32("MostLikedCount", 0);
            MostLikedFeedID = dic.GetString("MostLikedFeedID", null);
            MostCommentedCount = dic.GetInt32("MostCommentedCount", 0);
            MostCommentedFeedID = dic.GetString("MostCommentedFeedID", null);

            return this;
        }
    }
}
