/*
 * Command that sends code "K" with the auto flag off for the given game, room and table.
 */
namespace com.melnezo.garvibex.unity.play.command
{
    using common.command;
    using dorlavex.share;
    using core.client.network;

    public class LeaveCancelCommand : GameBaseCommand
    {
        public LeaveCancelCommand(EGameType gameType, byte roomID, byte tableID)
            : base(gameType, roomID, tableID, "K", false)
        {
            // không có tham số
        }
    }
}
