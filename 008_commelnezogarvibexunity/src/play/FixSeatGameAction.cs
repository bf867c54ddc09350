/*
 * Game action with code "F" and no fields of its own. Only the base seat, table, match and time
 * data describe it.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class FixSeatGameAction : AbstractGameAction
    {
        public FixSeatGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "F")
        {
        }
    }
}
