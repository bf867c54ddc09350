using System;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Shares code "J" with LeaveSeatGameAction, so instances with equal ID, table and match
    /// compare equal across the two types.
    /// </summary>
    public class ChangeCharacterID : AbstractGameAction
    {

        public ChangeCharacterID(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo,string accountCode, long characterID)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "J")
        {
            SeatNo = seatNo;
            AccountCode = accountCode;
            CharacterID = characterID;
        }
     

        public readonly int SeatNo;
        public readonly string AccountCode;
        public readonly long CharacterID;
    }
}
