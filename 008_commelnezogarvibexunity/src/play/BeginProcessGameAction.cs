/*
 * Marker game action with the fixed code "__00" and no fields beyond those of the base.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class BeginProcessGameAction : AbstractGameAction
    {
        public BeginProcessGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__00")
        {
        }
    }
}
