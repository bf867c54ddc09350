/*
 * Game action with code "__98" carrying one seat number, MySeatNo, which is kept apart from the
 * base CausedSeatNo.
 */
using dorlavex.share;
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class MySeatGameAction : AbstractGameAction
    {
        public MySeatGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int mySeatNo)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "__98")
        {
            MySeatNo = mySeatNo;
        }


        public readonly int MySeatNo;
    }
}
