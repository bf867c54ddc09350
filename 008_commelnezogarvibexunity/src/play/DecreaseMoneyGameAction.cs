/*
 * Game action with code "P8" recording money taken from a seat, as a long amount with an
 * EDecreaseMoneyReason. IncreaseMoneyGameAction is the matching type under code "P9".
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class DecreaseMoneyGameAction : AbstractGameAction
    {

        public DecreaseMoneyGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo, long money, EDecreaseMoneyReason reason)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "P8")
        {
            SeatNo = seatNo;
            Money = money;
            Reason = reason;
        }

        public readonly long Money;
        public readonly EDecreaseMoneyReason Reason;
        public readonly int SeatNo;
    }
}
