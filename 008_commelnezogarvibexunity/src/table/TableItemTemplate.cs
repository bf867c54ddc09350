/*
 * Fills one row of a table list with a table's id, name, option text, stake and seat count, and
 * keeps the raw values behind that row. When the row is clicked, it turns those values into a
 * TableData and dispatches it as a JoinTableEventSignalArgs signal. TableData's setters are
 * private, so Set is the only way to fill it, and Clone copies through that same Set. SetData must
 * run before OnClicked, because OnClicked reads back the labels and fields that SetData wrote.
 */
using System;  
using com.melnezo.garvibex.core.client.network;  
using com.melnezo.garvibex.core.client.unity;  
using com.melnezo.garvibex.core.client.unity.threading;  
using com.melnezo.garvibex.core.share;  
using com.melnezo.garvibex.core.share.extensions;  
using com.melnezo.garvibex.core.share.thread;  
using com.melnezo.garvibex.unity.common;  
using com.melnezo.garvibex.unity.common.data;
using com.melnezo.garvibex.unity.common.model;  
using com.melnezo.garvibex.unity.login;
using com.melnezo.garvibex.unity.sever;
using com.melnezo.garvibex.unity.top; 
using com.melnezo.garvibex.unity.widgets;  
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.table.command;
using Newtonsoft.Json;
using dorlavex.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.unity.app;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.shop;
using com.melnezo.garvibex.unity.room;

namespace com.melnezo.garvibex.unity.table
{
    /// <summary>
    /// Payload of the join signal that OnClicked dispatches; it carries the table the player
    /// picked.
    /// </summary>
    public class JoinTableEventSignalArgs
    {
        public TableData TableData;
    }
    /// <summary>
    /// Holds a table's values; they change only through Set, which returns the same instance so
    /// that creating and filling it can be chained.
    /// </summary>
    public class TableData
    {

        public TableData()
        {
        }

        public EGameType Gametype
        {
            get;
            private set;
        }
        public string RoomId
        {
            get;
            private set;
        }

        public string TableID
        {
            get;
            private set;
        }

        public string TablePass
        {
            get;
            private set;
        }
        public string TableOptions
        {
            get;
            private set;
        }
        public long SmallBlind
        {
            get;
            private set;
        }

        public int MySeat
        {
            get;
            private set;
        }

        public string MatchNo
        {
            get;
            private set;
        }

        /// <summary>
        /// Copies all eight values into a fresh instance by passing them to Set in Set's parameter
        /// order, so any change to Set's signature must be mirrored here.
        /// </summary>
        public TableData Clone()
        {
            TableData clone = new TableData();

            clone.Set(
              Gametype,
              RoomId,
              TableID,
              TableOptions,
              SmallBlind,
              TablePass,
              MatchNo,
              MySeat);

            return clone;
        }

        /// <summary>
        /// Overwrites all eight values at once and returns this instance; nothing is checked, so
        /// nulls and negative numbers are stored as given.
        /// </summary>
        public TableData Set(
            EGameType gametype,
            string roomId,
            string tableID,
            string tableOptions,
            long smallBlind,
            string tablePass,
            string matchNo,
            int mySeat)
        {
            Gametype = gametype;
            RoomId = roomId;
            TableID = tableID;
            TablePass = tablePass;
            TableOptions = tableOptions;
            SmallBlind = smallBlind;
            MatchNo = matchNo;
            MySeat = mySeat;

            return this;
        }
    }
    /// <summary>
    /// Gametype holds an EGameType's code string, not the EGameType itself; it starts as the code
    /// of ALL until SetData stores the real one, and OnClicked parses it back.
    /// </summary>
    public class TableItemTemplate : MyUIWrapContentItem
    {
        public string Gametype = EGameType.ALL.Code;
        public string RoomId;
        public long nTableTurnTime;
        public long nTableSmallBlind;
        public string TablePass;
        public UISprite TableIcon;
        public UISprite IconLock;

        public UILabel TableID;
        public UILabel TableName;
        public UISprite TableOption;
        public UILabel LbOption;
        public UILabel TableGold;
        public UILabel TableSeatCount;

        /// <summary>
        /// Stored from SetData; of these, only the current and maximum player counts are also
        /// shown, in the seat label.
        /// </summary>
        public long nCurrPlayers;
        public long nPlayersMax;
        public long bIsTableHaveHumanWaiter;
        public long nHappeningSeconds;


        void Start()
        {
            try
            {   
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        void OnDestroy()
        {
        }

        /// <summary>
        /// Leaves the row untouched when the game type, room id or table id is null, so the row
        /// keeps whatever it showed before; otherwise it writes the labels first and then the
        /// stored fields.
        /// </summary>
        public void SetData(
            EGameType gametype,
            string roomId,
            string tableID,
            string tableName,
            long turnTime,
            string tableOptions,
            long smallBlind,
            string tablePass,
            long currPlayers,
            long playersMax,
            long tableHaveHumanWaiter,
            long happeningSeconds)
        {
            try
            {
                if (gametype == null || roomId == null || tableID == null)
                {
                    return;
                }

                TableID.text = tableID;
                TableName.text = tableName;
                LbOption.text = tableOptions;
                // The stake is multiplied by 100 before formatting: a small blind of 5 is shown as
                // the formatted value of 500.
                TableGold.text = Definition.FormatMoney(smallBlind * 100);
                // Seat label is current/maximum, for example 3 of 4 players gives "3/4".
                TableSeatCount.text = currPlayers + "/" + playersMax;

                RoomId = roomId;
                nTableTurnTime = turnTime;
                nTableSmallBlind = smallBlind;
                TablePass = tablePass;
                // The lock icon shows only for a non-empty password; both null and an empty string
                // hide it.
                if (!string.IsNullOrEmpty(TablePass))
                {
                    NGUITools.SetActive(IconLock.gameObject, true);
                }
                else
                {
                    NGUITools.SetActive(IconLock.gameObject, false);
                }

                nCurrPlayers = currPlayers;
                nPlayersMax = playersMax;
                bIsTableHaveHumanWaiter = tableHaveHumanWaiter;
                nHappeningSeconds = happeningSeconds;
                Gametype = gametype.Code;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }
        /// <summary>
        /// Builds the join request from the row. The table id and options are read back from the
        /// labels, not from fields, and the request passes an empty match number and seat -1 rather
        /// than values from the row.
        /// </summary>
        public void OnClicked()
        {
            TableData tableData = new TableData();
            tableData.Set(
                EGameType.Parse(Gametype),
                RoomId,
                TableID.text,
                LbOption.text,
                nTableSmallBlind,
                TablePass,
                string.Empty,
                -1);
            // The join itself is left to whatever listens for JoinTableEventSignalArgs on
            // SignalManager.
            SignalManager.GetSignal<JoinTableEventSignalArgs>().Dispatch(new JoinTableEventSignalArgs
            {
                TableData = tableData
            });
            
        }



    }
}
