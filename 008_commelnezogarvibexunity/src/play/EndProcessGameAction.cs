/*
 * Marker game action with the fixed code "__99" and only the base fields. BeginProcessGameAction
 * is the matching marker under code "__00".
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class EndProcessGameAction : AbstractGameAction
    {
        public EndProcessGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__99")
        {
        }
    }
}
