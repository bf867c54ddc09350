/*
 * Signal payload for an attack. In private fields it holds the game type, room, table, auto and
 * cross-attack flags, seat, two cells, hash check, new map and damage figures.
 */
namespace com.melnezo.garvibex.unity.play.signal
{
    using dorlavex.share;

    public class SendAttackSignalArgs
    {
        private EGameType gameType;
        private byte roomID;
        private byte tableID;
        private bool autoFlag;
        private bool isCrossAttack;
        private int seatNo;
        private int row1;
        private int col1;
        private int row2;
        private int col2;
        private int hashCheck;
        private byte[] newMap;

        private int damageScore;
        private float damageRatio;
        private float specialRatio;

        public SendAttackSignalArgs()
        {
        }
    }
}
