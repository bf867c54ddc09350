/*
 * Game action with code "__93" recording a change to a seat's blood: the offset applied, current
 * and maximum blood as longs, and an IsChange flag. It has the same fields as
 * ChangeBloodOffsetAction, but its code differs, so the two never compare equal.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class ChangeBalBloodOffsetAction : AbstractGameAction
    {
        public ChangeBalBloodOffsetAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo, long bloodOffset, long curentBlood, long maxBlood, bool isChange)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__93")
        {
            SeatNo = seatNo;
            BloodOffset = bloodOffset;
            CurentBlood = curentBlood;
            MaxBlood = maxBlood;
            IsChange = isChange;
        }
        public readonly int SeatNo;
        public readonly long BloodOffset;
        public readonly long CurentBlood;
        public readonly long MaxBlood;
        public readonly bool IsChange;
    }
}
