/*
 * Game action that records a seat, an account code and a new character ID as a long. Equality
 * comes from the base fields only, so the character ID plays no part when two actions are
 * compared.
 */
using System;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Code "CI", which the parser hands to the animators' ChangeCharacterID.
    /// </summary>
    public class ChangeCharacterID : AbstractGameAction
    {

        public ChangeCharacterID(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo,string accountCode, long characterID)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "CI")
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
