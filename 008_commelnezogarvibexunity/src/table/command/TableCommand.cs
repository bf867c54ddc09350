/*
 * Table-list request carrying only game type and room, with table id 0, code "T" and no custom
 * parameters.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.unity.common.command; 
using dorlavex.share;

namespace com.melnezo.garvibex.unity.table.command
{
    public class TableCommand : GameBaseCommand
    {
        public readonly EGameType GameType;
        public TableCommand(EGameType gameType, byte roomID) : base(gameType, roomID, 0, "T", false)
        {
            GameType = gameType;
        }
    }
}
