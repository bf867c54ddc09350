using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.subscription;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.common.data
{
    /// <summary>
    /// A room's table list as a subscription item. Its TableInfo is also what the table creation
    /// dialog hands back: the settings of the table to create.
    /// </summary>
    public class TableListSubscription : Subscription
    {
        public TableListSubscription(AbstractNetworkManager networkManager, string itemCode)
            : base(networkManager, itemCode, SubscriptionMode.MODE1)
        {
        }

        public class TableInfo
        {
            public readonly EGameType GameType;
            public readonly byte RoomID;
            public readonly byte TableID;
            public readonly bool IsPlaying;
            public readonly byte TimeBank;
            public readonly byte SeatType;
            public readonly byte Options;
            public readonly byte MaxPlayers;
            public readonly int BlindMoney;

            /// <summary>
            /// Seconds a turn lasts; the table commands carry it as a byte.
            /// </summary>
            public readonly byte TurnTime;

            public readonly bool IsLocked;
            public readonly string Password;

            public TableInfo(EGameType gameType, byte roomID, byte tableID, bool isPlaying, byte timeBank, byte seatType, byte options,
                byte maxPlayers, int blindMoney, short turnTime, bool isLocked, string password)
            {
                GameType = gameType;
                RoomID = roomID;
                TableID = tableID;
                IsPlaying = isPlaying;
                TimeBank = timeBank;
                SeatType = seatType;
                Options = options;
                MaxPlayers = maxPlayers;
                BlindMoney = blindMoney;
                TurnTime = (byte)turnTime;
                IsLocked = isLocked;
                Password = password;
            }
        }
    }
}
