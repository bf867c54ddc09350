/*
 * Game action with code "PI" describing a magic item used by a seat. It holds the item type, its
 * cost, the remaining count, the blood added, a damage ratio, current and maximum blood, and an
 * end time. Every figure arrives already computed, and the class only stores it. MagicItemCommand,
 * which builds the matching request, sends the same code.
 */
using dorlavex.share;
using System;
using UnityEngine;

namespace com.melnezo.garvibex.unity.play
{
    public class MagicGameAction : AbstractGameAction
    {
        public MagicGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo, EMagicItemType magicItemType, long cost, int remainCount, long addedBlood, float damageRatio,long currentBlood, long maxBlood, DateTime endTime)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "PI")
        {
            SeatNo = seatNo;
            MagicItemType = magicItemType;
            Cost = cost;
            RemainCount = remainCount;
            AddedBlood = addedBlood;
            DamageRatio = damageRatio;
            EndTime = endTime;
            CurrentBlood = currentBlood;
            MaxBlood = maxBlood;

        }


        public readonly int SeatNo;
        public readonly EMagicItemType MagicItemType;
        public readonly long Cost;
        public readonly int RemainCount;
        public readonly long AddedBlood;
        public readonly long CurrentBlood;
        public readonly long MaxBlood;
        public readonly float DamageRatio;
        public readonly DateTime EndTime;
    }
}
