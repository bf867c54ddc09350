/*
 * Holds one outgoing command: header settings fixed at construction, plus a table of parameters
 * keyed by short codes. Parameters are filled through the write-only indexer and read back through
 * typed getters that delegate to dictionary extension methods. Subclasses fill their parameters in
 * the constructor, and the network manager hands the object to the service and back to the reply
 * callback.
 */
using System.Collections.Generic;
using System.Diagnostics;
using com.melnezo.garvibex.core.share.extensions;


namespace com.melnezo.garvibex.core.client.network
{
    public class CommandBase
    {
        private string _name;
        private Dictionary<short, object> _data = new Dictionary<short, object>();

        public CommandBase(short commandCode, EChannel channel, bool encrypted, bool reliable, bool autoFlag = false) {
            CommandCode = commandCode;
            // The enum value is narrowed to a byte for storage.
            Channel = (byte)channel;
            Encrypted = encrypted;
            Reliable = reliable;
            AutoFlag = autoFlag;
        }

        public short CommandCode { get; private set; }
        public byte Channel { get; internal set; }
        public bool Encrypted { get; internal set; }
        public bool Reliable { get; internal set; }
        public bool AutoFlag { get; private set; }
        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made through it change the command.
        /// </summary>
        public Dictionary<short, object> Params { get { return _data; } }
        /// <summary>
        /// Write-only; assigning to an existing key replaces its value.
        /// </summary>
        public object this[short key]{
            set { _data[key] = value; }
        }

        public byte GetValueByte(short key) { return _data.GetByte(key); }
        public byte GetValueByte(short key, byte defaultValue) { return _data.GetByte(key, defaultValue); }

        public short GetValueInt16(short key) { return _data.GetInt16(key); }
        public short GetValueInt16(short key, short defaultValue) { return _data.GetInt16(key, defaultValue); }
        public int GetValueInt32(short key) { return _data.GetInt32(key); }
        public int GetValueInt32(short key, int defaultValue) { return _data.GetInt32(key, defaultValue); }
        public long GetValueInt64(short key) { return _data.GetInt64(key); }
        public long GetValueInt64(short key, long defaultValue) { return _data.GetInt64(key, defaultValue); }

        public string GetValueString(short key) { return _data.GetString(key); }
        public string GetValueString(short key, string defaultValue) { return _data.GetString(key, defaultValue); }

        public T GetValueObject<T>(short key) { return _data.GetObject(key, default(T)); }
        public T GetValueObject<T>(short key, T defaultValue) { return _data.GetObject(key, defaultValue); }

        /// <summary>
        /// Calls are dropped unless DEBUG is defined where the call is made. In other builds
        /// GetName returns null, and ToString shows an empty name.
        /// </summary>
        [Conditional("DEBUG")]
        public void SetName(string name) { _name = name; }
        public string GetName() { return _name; }

        public override string ToString() {
            return string.Format(
                "[commandCode={0}, name=<color=yellow>{1}</color>, channel={2}, encrypt={3}, reliable={4}, autoFlag={5}, data={6}]",
                CommandCode,
                GetName(),
                Channel,
                Encrypted,
                Reliable,
                AutoFlag,
                Params.ToStringDebug()
            );
        }
    }
}
