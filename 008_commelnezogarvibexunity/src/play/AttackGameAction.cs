/*
 * Records one attack as a game action. It holds two board cells by row and column, the attacking
 * seat, the damage figures, a board hash with the changed bytes, and optional path and moved-cell
 * lists. The code passed to the base depends on the cross-attack flag. A normal attack and a cross
 * attack with the same ID, table and match therefore never compare equal.
 */
using System;
using System.Collections.Generic;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.play
{
    public class AttackGameAction : AbstractGameAction
    {
        public AttackGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            bool isCrossAttack, int seatNo, int row1, int col1, int row2, int col2,
            int damageScore, float damageRatio, float specialRatio,
            int hashCheck, byte[] changedData,
            List<int> connectedPath = null, List<int> movedCells = null)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, isCrossAttack ? "PC" : "PA") //Attack normal 'PA', Cross Attack: 'PC'
        {
            IsCrossAttack = isCrossAttack;
            SeatNo = seatNo;
            Row1 = row1;
            Col1 = col1;
            Row2 = row2;
            Col2 = col2;

            DamageScore = damageScore;
            DamageRatio = damageRatio;
            SpecialRatio = specialRatio;

            HashCheck = hashCheck;
            ChangedData = changedData;

            ConnectedPath = connectedPath;
            MovedCells = movedCells;
        }

        public readonly int Row1;
        public readonly int Col1;
        public readonly int Row2;
        public readonly int Col2;
        public readonly int SeatNo;
        public readonly int HashCheck;
        public readonly byte[] ChangedData;
        public readonly bool IsCrossAttack;
        public readonly int DamageScore;
        public readonly float DamageRatio;
        public readonly float SpecialRatio;

        /// <summary>
        /// Left writable and null when the caller omits them, so readers must check before use.
        /// </summary>
        public List<int> ConnectedPath;
        public List<int> MovedCells;
    }
}
