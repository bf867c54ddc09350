/*
 * Holds the connection and table settings for one play session: game type, server, room, table and
 * password, the original room, and two flags. Server and room fields are writable. Game type,
 * table, password, original room and both flags are fixed at construction, so code holding the
 * instance can update the server and room but not the table.
 */
using System.Collections.Concurrent;
using dorlavex.share;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.play.signal;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace com.melnezo.garvibex.unity.play
{
    public class PlayData
    {
        public PlayData(EGameType gameType,
            int serverID, string serverName,
            byte roomID, string roomName, byte tableID, string tablePassword,
            byte originalRoomID,
            bool disableAnimation, bool isWaiterBot)
        {
            GameType = gameType;
            ServerID = serverID;
            ServerName = serverName;
            RoomID = roomID;
            RoomName = roomName;
            TableID = tableID;
            TablePassword = tablePassword;
            OriginalRoomID = originalRoomID;
            DisableAnimation = disableAnimation;
            IsWaiterBot = isWaiterBot;
        }


        public readonly EGameType GameType;
        public int ServerID;
        public string ServerName;
        public byte RoomID;
        public string RoomName;
        public readonly byte TableID;
        public readonly string TablePassword;

        /// <summary>
        /// Kept apart from RoomID, which can be reassigned, so the room given at construction stays
        /// available.
        /// </summary>
        public readonly byte OriginalRoomID;
        public readonly bool DisableAnimation;
        public readonly bool IsWaiterBot;

    }
}
