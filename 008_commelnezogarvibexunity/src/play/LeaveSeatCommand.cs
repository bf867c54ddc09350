/*
 * Game command with code "J" for the given room and table. The auto flag is fixed to false, and it
 * adds no custom parameters.
 */
using dorlavex.share;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.play
{
    public class LeaveSeatCommand : GameBaseCommand
    {
        public LeaveSeatCommand(EGameType gameType, byte roomID, byte tableSequence)
                    : base(gameType, roomID, tableSequence, "J", false)
        {
        }
        
    }
}
