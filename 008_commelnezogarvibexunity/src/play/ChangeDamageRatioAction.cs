/*
 * Game action with code "__95" that sets one seat's damage ratio as a float. As with every action,
 * equality ignores the seat and the ratio and uses only the base identity fields.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class ChangeDamageRatioAction : AbstractGameAction
    {
        public ChangeDamageRatioAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime, 
            int seatNo, float damageRatio)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__95")
        {
            SeatNo = seatNo;
            DamageRatio = damageRatio;
        }
        public readonly int SeatNo;
        public readonly float DamageRatio;
    }
}
