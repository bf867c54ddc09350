/*
 * Game action with code "__94" that sets one seat's special ratio as a float. As with every
 * action, equality ignores the seat and the ratio and uses only the base identity fields.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class ChangeSpecialRatioAction : AbstractGameAction
    {
        public ChangeSpecialRatioAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime, 
            int seatNo, float specialRatio)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__94")
        {
            SeatNo = seatNo;
            SpecialRatio = specialRatio;
        }
        public readonly int SeatNo;
        public readonly float SpecialRatio;
    }
}
