/*
 * Game action with code "__96" recording a change to a seat's blood: the offset, current and
 * maximum blood as longs, and an IsChange flag. It has the same fields as
 * ChangeBalBloodOffsetAction, but its code differs, so the two never compare equal.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class ChangeBloodOffsetAction : AbstractGameAction
    {
        public ChangeBloodOffsetAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime, 
            int seatNo, long bloodOffset, long curentBlood, long maxBlood, bool isChange)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__96")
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
