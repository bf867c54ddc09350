/*
 * Command that sends code "X" with the auto flag off and carries the match number as its one
 * custom parameter.
 */
namespace com.melnezo.garvibex.unity.play.command
{
    using dorlavex.share;
    using common.command;
    using core.client.network;

    public class LeaveNowCommand : GameBaseCommand
    {
        public LeaveNowCommand(EGameType gameType, byte roomID, byte tableID, string matchNo)
            : base(gameType, roomID, tableID, "X", false)
        {
            // Custom values are stored from this start index upward, so matchNo takes the first
            // custom slot.
            short index = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[index++] = matchNo;
        }
    }
}
