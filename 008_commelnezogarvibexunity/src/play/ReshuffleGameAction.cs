/*
 * Game action with code "PR" carrying a reshuffled board for a seat: an offset, a hash check, the
 * map bytes and a map type. ShuffleGameAction has the same fields under code "P0", so the two
 * never compare equal.
 */
using dorlavex.share;
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class ReshuffleGameAction : AbstractGameAction
    {

        public ReshuffleGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo, int offset,
            int hashCheck, byte[] map, int mapType)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "PR")
        {
            SeatNo = seatNo;
            Offset = offset;
            HashCheck = hashCheck;
            Map = map;
            MapType = mapType;
        }

        public readonly int SeatNo;
        public readonly int Offset;
        public readonly int HashCheck;
        public readonly byte[] Map;
        public readonly int MapType;
    }
}
