/*
 * Builds the create-table request. The base command carries game type, room, a table id of 0 and
 * code "Z". Five custom parameters are then written in order from the custom start index: blind,
 * password, max players, turn time and options. That order fixes each value's slot, and some
 * values are also kept in readonly fields.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.unity.common.command;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.table.command
{
    public class CreateTableCommand : GameBaseCommand
    {
        public readonly EGameType GameType;
        public readonly string Password;
        public readonly string Options;
        public readonly long ByinMoney;

        public CreateTableCommand(
            EGameType gameType,
            byte roomID,
            int blindMoney,
            string password,
            byte maxPlayers,
            byte turnTime,
            string options)
            : base(gameType, roomID, 0, "Z"/* CC_CreateTable*/, false)
        {

            short idx = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this[idx++] = blindMoney;
            this[idx++] = password;
            this[idx++] = maxPlayers;
            this[idx++] = turnTime;
            this[idx++] = options;

            GameType = gameType;
            Password = password;
            Options = options;
            // The blind value is what ByinMoney holds.
            ByinMoney = blindMoney;
        }
    }
}
