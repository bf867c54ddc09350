/*
 * Holds one seat's player state: account, money, blood, experience, avatar, damage and special
 * ratios, map assignment and magic items keyed by type. Set fills the core fields in one call and
 * resets the ratios and map numbers. The narrower setters then change single fields as game
 * actions arrive. Every setter returns the same instance, so calls can be chained. Clone builds an
 * independent copy through Set and clones each magic item, so the copy can be edited without
 * touching this instance's items.
 */
using System.Collections.Generic;
using DraviNex.ClientUnity.GamePolyline;

namespace com.melnezo.garvibex.unity.play
{
    public class SeatData
    {
        public int SeatNo { get; private set; }

        public ESeatStatus Status { get; private set; }

        public string AccountCode { get; private set; }

        public string AccountName { get; private set; }

        public long TotalMoney { get; private set; }

        public long AvailableMoney { get; private set; }

        public long CurrentMoney { get; private set; }

        public long MaxBlood { get; private set; }

        public long CurrentBlood { get; private set; }

        public long ExperienceScore { get; private set; }

        public int ExperienceLevel { get; private set; }

        public long AvatarIndex { get; private set; }

        public float CurrentDamageRatio { get; private set; }

        public float CurrentSpecialRatio { get; private set; }

        public bool CanCrossConnect { get; private set; }

        public CMyMapManager MapManager { get; private set; }

        public int MapOffset { get; private set; }

        public int MapType { get; private set; }

        /// <summary>
        /// Holds at most one entry per EMagicItemType, because writing through the indexer replaces
        /// any existing entry for that key.
        /// </summary>
        public readonly Dictionary<EMagicItemType, MagicItemData> MagicItems =
            new Dictionary<EMagicItemType, MagicItemData>();

        public SeatData()
        {
        }

        /// <summary>
        /// Copies the core fields through Set, so the clone's damage and special ratios come back
        /// as 1 and its MapOffset and MapType as 0 rather than this seat's values. MapManager and
        /// CanCrossConnect stay at their defaults in the clone.
        /// </summary>
        public SeatData Clone()
        {
            SeatData result = new SeatData();
            // The arguments follow Set's parameter order, where avatarIndex comes before
            // experienceLevel, so swapping the last two would mix up the types.
            result.Set(SeatNo, Status, AccountCode, AccountName, TotalMoney, AvailableMoney, CurrentMoney, MaxBlood, CurrentBlood, ExperienceScore, AvatarIndex, ExperienceLevel);
            foreach (KeyValuePair<EMagicItemType, MagicItemData> p in MagicItems)
            {
                // Each item is cloned rather than shared, so later changes to an item in the copy
                // don't reach this seat's items.
                result.MagicItems[p.Key] = p.Value.Clone();
            }
            return result;
        }

        /// <summary>
        /// Overwrites every core field and also resets the ratios and map numbers. Calling it on a
        /// live seat discards any ratio or map change made earlier through SetCurrentDamageRatio,
        /// SetCurrentSpecialRatio or SetMap.
        /// </summary>
        public SeatData Set(int seatNo, ESeatStatus status, string accountCode, string accountName, long totalMoney,
                      long availableMoney, long currentMoney, long maxBlood, long currentBlood, long experienceScore,
                      long avatarIndex, int experienceLevel)
        {
            SeatNo = seatNo;
            Status = status;
            AccountCode = accountCode;
            AccountName = accountName;
            TotalMoney = totalMoney;
            AvailableMoney = availableMoney;
            CurrentMoney = currentMoney;
            MaxBlood = maxBlood;
            CurrentBlood = currentBlood;
            ExperienceScore = experienceScore;
            ExperienceLevel = experienceLevel;
            AvatarIndex = avatarIndex;

            // Both ratios restart at 1, the same starting value SeatView keeps for its own ratio
            // copies.
            CurrentDamageRatio = 1;
            CurrentSpecialRatio = 1;

            MapOffset = 0;
            MapType = 0;

            return this;
        }

        public SeatData SetCurrentMoney(long money)
        {
            CurrentMoney = money;
            return this;
        }

        public SeatData SetCurrentBlood(long blood)
        {

            CurrentBlood = blood;
            return this;
        }

        public SeatData SetMaxBlood(long blood)
        {

            MaxBlood = blood;
            return this;
        }

        public SeatData SetStatus(ESeatStatus status)
        {
            Status = status;
            return this;
        }

        /// <summary>
        /// MaxBlood is updated together with the experience values, so a level change can move the
        /// blood cap in the same call. CurrentBlood is left as it is.
        /// </summary>
        public SeatData SetExperience(long expScore, int expLevel, long maxBlood)
        {
            ExperienceLevel = expLevel;
            ExperienceScore = expScore;
            MaxBlood = maxBlood;
            return this;
        }

        /// <summary>
        /// The manager reference is stored as given, so this seat and its caller share the same
        /// CMyMapManager instance.
        /// </summary>
        public SeatData SetMap(CMyMapManager mapManager, int mapOffset, int mapType)
        {
            MapManager = mapManager;
            MapOffset = mapOffset;
            MapType = mapType;
            return this;
        }

        public SeatData SetCurrentDamageRatio(float value)
        {
            CurrentDamageRatio = value;
            return this;
        }

        public SeatData SetCurrentSpecialRatio(float value)
        {
            CurrentSpecialRatio = value;
            return this;
        }

        public SeatData EnableCrossConnect(bool enabled)
        {
            CanCrossConnect = enabled;
            return this;
        }

        public SeatData SetAvatarIndex(long avatarIndex)
        {
            AvatarIndex = avatarIndex;
            return this;
        }
    }
}
