/*
 * Holds one magic item's type, remaining count and effect state. Clone copies each field into a
 * new instance, and since all four are value types the copy shares nothing with the source.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class MagicItemData
    {
        public EMagicItemType MagicItemType;
        public int RemainCount;
        public bool IsInEffect;
        public DateTime EndEffectTime;

        internal MagicItemData Clone()
        {
            return new MagicItemData
            {
                MagicItemType = this.MagicItemType,
                RemainCount = this.RemainCount,
                IsInEffect = this.IsInEffect,
                EndEffectTime = this.EndEffectTime
            };
        }
    }
}
