using System.Collections.Concurrent;
using dorlavex.share;
using dorlavex.share.cmd.auth;
using com.melnezo.garvibex.core.client.@event;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.config.impl;
using com.melnezo.garvibex.core.client.network.impl.threeway;
using com.melnezo.garvibex.core.client.screen;
using com.melnezo.garvibex.core.client.util;
using com.melnezo.garvibex.core.client.unity.share;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.rule;
using com.melnezo.garvibex.core.share.share;
using com.melnezo.garvibex.core.share.util;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.animation;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.common.@event;
using com.melnezo.garvibex.unity.common.util;
using com.melnezo.garvibex.unity.controller;
using com.melnezo.garvibex.unity.controller.coin;
using com.melnezo.garvibex.unity.controller.lobby.info;
using com.melnezo.garvibex.unity.controller.lobby.shop;
using com.melnezo.garvibex.unity.play.animation;
using com.melnezo.garvibex.unity.play.compact;
using com.melnezo.garvibex.unity.play.dapanda;
using com.melnezo.garvibex.unity.play.data.debug_data;
using com.melnezo.garvibex.unity.play.signal;
using com.melnezo.garvibex.unity.play.util;
using com.melnezo.garvibex.unity.play.widget.action_banner;
using com.melnezo.garvibex.unity.play.widget.alert;
using com.melnezo.garvibex.unity.play.widget.button;
using com.melnezo.garvibex.unity.play.widget.item;
using com.melnezo.garvibex.unity.play.widget.message_box;
using com.melnezo.garvibex.unity.play.widget.number;
using com.melnezo.garvibex.unity.play.widget.quick_message;
using com.melnezo.garvibex.unity.play.widget.quick_message.item;
using com.melnezo.garvibex.unity.play.widget.seat;
using com.melnezo.garvibex.unity.play.widget.seat.seat_detail;
using com.melnezo.garvibex.unity.play.widget.table;
using com.melnezo.garvibex.unity.tutorial;
using com.melnezo.garvibex.unity.widget.common.popup;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace com.melnezo.garvibex.unity.play
{
    /// <summary>
    /// Describes the table the player joined; server and room fields stay writable while the table,
    /// password and flags are fixed at construction.
    /// </summary>
    public class PlayData
    {
        /// <summary>
        /// OriginalRoomID is stored separately from RoomID, which can be reassigned after
        /// construction.
        /// </summary>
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

        public readonly byte OriginalRoomID;
        public readonly bool DisableAnimation;
        public readonly bool IsWaiterBot;

    }
}
