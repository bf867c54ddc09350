/*
 * Builds the join-table request from game type, room and table id with code "A". Four custom
 * parameters follow from the custom start index: password, auto-take-seat, buy-in money and the
 * auto-buy-in flag. Table option and small blind are only kept in fields and are not written as
 * parameters, while the auto-buy-in flag is written but not kept.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common.command; 
using dorlavex.share;

namespace com.melnezo.garvibex.unity.table.command
{
    public class JoinTableCommand : GameBaseCommand
    {
        public readonly EGameType GameType;
        public readonly byte RoomID;
        public readonly byte TableID;
        public readonly string TablePassword;
        public readonly string TableOption;
        public readonly long TablebuyinMoney;
        public readonly long SmallBlind;
        public readonly bool AutoTakeSeat;

        public JoinTableCommand(
            EGameType gameType,
            byte roomID,
            byte tableID,
            string tablePassword,
            string tableOption,
            long buyinMoney,
            long smallBlind,
            bool autoTakeSeat,
            bool autoBuyinFlag)
            : base(gameType, roomID, tableID, "A" /* CC_JoinTable*/, false)
        {

            short idx = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this[idx++] = tablePassword;
            // Both booleans are written as bytes through ToByte.
            this[idx++] = autoTakeSeat.ToByte();
            this[idx++] = buyinMoney;
            this[idx++] = autoBuyinFlag.ToByte();


            GameType = gameType;
            RoomID = roomID;
            TableID = tableID;
            TablePassword = tablePassword;
            TableOption = tableOption;
            TablebuyinMoney = buyinMoney;
            AutoTakeSeat = autoTakeSeat;
            SmallBlind = smallBlind;
        }
    }
}
