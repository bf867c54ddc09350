/*
 * Server request for the room list of one game type, passing the type, room ID, a zero, the code
 * "R" and false to GameBaseCommand.
 */
namespace com.melnezo.garvibex.unity.room.command
{
    using dorlavex.share;
    using com.melnezo.garvibex.core.client.network;
    using com.melnezo.garvibex.unity.common.command;



    public class RoomCommand : GameBaseCommand
    {
        public readonly EGameType GameType;

        public RoomCommand(EGameType gameType, byte roomID)
            : base(gameType, roomID, 0, "R", false)
        {
            GameType = gameType;
        }
    }
}
