/*
 * Game action with code "P9" recording money added to a seat, as a long amount with an
 * EIncreaseMoneyReason. DecreaseMoneyGameAction is the matching type under code "P8".
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class IncreaseMoneyGameAction : AbstractGameAction
    {
        

        public IncreaseMoneyGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo, long money, EIncreaseMoneyReason reason)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "P9")
        {
            SeatNo = seatNo;
            Money = money;
            Reason = reason;
        }

        public readonly long Money;
        public readonly EIncreaseMoneyReason Reason;
        public readonly int SeatNo;
    }
}
