using System;
using System.Collections.Generic;
using dorlavex.share;
using com.melnezo.garvibex.core.client.network.subscription;

namespace com.melnezo.garvibex.unity.play
{
    public class PolyMatchData
    {
        /// <summary>
        /// Match Type
        /// </summary>
        public EMatchType MatchType;

        /// <summary>
        /// Map Type
        /// </summary>
        public int MapType;

        /// <summary>
        /// ID of the match used to connect the server
        /// </summary>
        public string TableNo;

        /// <summary>
        /// ID of the match used to connect the database server 
        /// </summary>
        public string MatchNo;

        /// <summary>
        /// The deleted columns 
        /// </summary>
        public string TableOption;

        /// <summary>
        /// Match Type correspond the small blind   
        /// </summary>
        public long SmallBlind;

        /// <summary>
        /// Match's password
        /// </summary>
        public string TablePassword;

        /// <summary>
        /// Start time to play match
        /// </summary>
        public DateTime StartTime;

        /// <summary>
        /// Game Type
        /// </summary>
        public EGameType GameType;

        /// <summary>
        /// ID of server containing the match
        /// </summary>
        public int ServerID;
        public byte RoomID;
        public byte TableID;

        public long MatchGold;
        /// <summary>
        /// The parameter hides the MapType field, so the caller has to pass the map explicitly.
        /// </summary>
        public long GetMatchOfflineGold(int MapType)
        {
            switch (MapType)
            {
                // Map 0 pays 500, maps 1 to 12 pay 1600, and maps 13 and 14 pay 2700.
                case 0://Easy
                    return 500;

                case 1://Hard
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                    return 1600;
                case 13://Expert
                case 14://Challenge
                    return 2700;

                default:
                    // An unknown map, including a negative one, gives no offline gold.
                    return 0;
            }
        }

        public Dictionary<short, Subscription.ValuePair> Data;
    }
}
