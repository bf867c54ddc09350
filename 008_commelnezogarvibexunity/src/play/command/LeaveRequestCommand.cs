/*
 * Command that sends code "J" with the auto flag off for the given game, room and table.
 */
namespace com.melnezo.garvibex.unity.play.command
{
    using common.command;
    using dorlavex.share;
    using core.client.network;

    public class LeaveRequestCommand : GameBaseCommand
    {
        public LeaveRequestCommand(EGameType gameType, byte roomID, byte tableID)
            : base(gameType, roomID, tableID, "J", false)
        {
            // không có tham số
        }
    }
}
