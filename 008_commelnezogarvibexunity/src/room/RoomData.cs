/*
 * Mutable holder for one room's game type, ID, name and table counts, with fluent setters that
 * return the same instance so calls can be chained. Clone copies every property into a fresh
 * instance through Set, so later SetCurrentTable or SetMaxTable calls on one copy leave the other
 * unchanged.
 */
namespace com.melnezo.garvibex.unity.room
{
    using dorlavex.share;
    using com.melnezo.garvibex.core.client.unity;

    public class RoomData
    {
        public RoomData()
        {
        }

        public EGameType Gametype { get; private set; }

        public string RoomId { get; private set; }

        public string RoomName { get; private set; }

        public long CurrentTable { get; private set; }

        public long MaxTable { get; private set; }

        public RoomData Clone()
        {
            RoomData data = new RoomData();
            data.Set(Gametype, RoomId, RoomName, CurrentTable, MaxTable);
            return data;
        }

        public RoomData Set(EGameType gametype, string roomId, string roomName, long currentTable, long maxTable)
        {
            Gametype = gametype;
            RoomId = roomId;
            RoomName = roomName;
            CurrentTable = currentTable;
            MaxTable = maxTable;
            return this;
        }

        /// <summary>
        /// Updates only the current table count; the other properties keep their values.
        /// </summary>
        public RoomData SetCurrentTable(long nCurrentTable)
        {
            CurrentTable = nCurrentTable;
            return this;
        }

        public RoomData SetMaxTable(long nMaxTable)
        {
            MaxTable = nMaxTable;
            return this;
        }
    }
}
