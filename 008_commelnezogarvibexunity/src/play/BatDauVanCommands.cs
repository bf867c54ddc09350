/*
 * Command that sends code "C" with the given auto flag for a game, room and table through
 * GameBaseCommand.
 */
namespace com.melnezo.garvibex.unity.play
{
    using common.command;
    using dorlavex.share;
    using core.client.network;

    public class BatDauVanCommands : GameBaseCommand
    {
        public BatDauVanCommands(EGameType gameType, byte roomID, byte tableID, bool autoFlag, string debugTurn = null, string debugCardList = null)
            : base(gameType, roomID, tableID, "C", autoFlag)
        {
        }
    }
}
