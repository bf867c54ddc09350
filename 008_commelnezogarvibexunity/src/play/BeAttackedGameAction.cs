/*
 * Game action with the fixed code "__97" recording the damage one seat takes: the seat, the
 * cross-attack flag, the damage score and the damage and special ratios. Unlike AttackGameAction
 * it holds no cells or board data.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class BeAttackedGameAction : AbstractGameAction
    {
        public BeAttackedGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime, 
            int seatNo, bool isCrossAttack, int damageScore, float damageRatio, float specialRatio)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__97")
        {
            SeatNo = seatNo;
            IsCrossAttack = isCrossAttack;

            DamageScore = damageScore;
            DamageRatio = damageRatio;
            SpecialRatio = specialRatio;
        }
        public readonly int SeatNo;
        public readonly bool IsCrossAttack;
        public readonly int DamageScore;
        public readonly float DamageRatio;
        public readonly float SpecialRatio;     
    }
}
