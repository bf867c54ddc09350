using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using System.Text;

namespace com.melnezo.garvibex.core.client.network.subscription
{
    /// <summary>
    /// Subscription to a server item identified by its item code
    /// </summary>
    public class Subscription
    {
        private const byte DEFAULT_VALUE_BYTE = byte.MaxValue;
        private const short DEFAULT_VALUE_SHORT = short.MinValue;
        private const int DEFAULT_VALUE_INT = int.MinValue;
        private const long DEFAULT_VALUE_LONG = long.MinValue;
        private const float DEFAULT_VALUE_FLOAT = 0f;
        private const string DEFAULT_VALUE_STRING = null;

        public readonly string ItemCode;
        internal readonly SubscriptionMode Mode;
        internal readonly bool StrictSequence;
        internal readonly bool RequestSnapshot;


        private AbstractNetworkManager _networkManager;

        public enum SubscriptionStatus
        {
            Subscribing = 0,
            Subscribed = 1,
            DisconnectedUnsubscription = 2,
            Unsubscribing = 3,
            Unsubscribed = 4,
        }

        // event on connection status of subscription changes (only notification)
        public event Action<SubscriptionStatus> OnStatusChanged = status => { };
        // event on data changes on item
        public delegate void OnDataChangedHandler(Subscription subMe, Int16 key, object oldValue, object newValue, bool isInitialData);

        private event OnDataChangedHandler OnDataChangedInternal = (a, b, t, u, v) => { };
        public event OnDataChangedHandler OnDataChanged
        {
            add
            {
                // A new listener is first called with every current value, marked as initial data
                // with a null old value, and only then added, all under the data lock. The
                // listener therefore cannot miss or duplicate an update that arrives in between.
                // It is added even if that first call throws.
                lock (_lockData)
                {
                    try
                    {
                        foreach (var keyValuePair in _data)
                            value(this, keyValuePair.Key, null, keyValuePair.Value, true); // invoke immediately with the current values
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
                    OnDataChangedInternal += value;
                }
            }
            remove
            {
                lock (_lockData)
                {
                    OnDataChangedInternal -= value;
                }
            }
        }

        // old value + new value
        public class ValuePair
        {
            public readonly object OldValue;
            public readonly object NewValue;

            public ValuePair(object oldValue, object newValue)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }

            public override string ToString()
            {
                return string.Format("{0}", NewValue);
            }
        }
        // event on the change of current subscription
        public delegate void OnBatchedDataChangedHandler(Subscription subMe, Dictionary<short, ValuePair> data, bool isInitialData);

        private event OnBatchedDataChangedHandler OnBatchedDataChangedInternal = (a, b, t) => { };
        public event OnBatchedDataChangedHandler OnBatchedDataChanged
        {
            add
            {
                lock (_lockData)
                {
                    try
                    {
                        // Initial batch listeners get a fresh dictionary in which every old value
                        // is null, so changing it does not touch _data.
                        var clone = new Dictionary<Int16, ValuePair>(); // clone current data with the returned new format
                        foreach (var kv in _data) clone.Add(kv.Key, new ValuePair(null, kv.Value));
                        value(this, clone, true); // invoke immediately with the clone
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
                    OnBatchedDataChangedInternal += value;
                }
            }
            remove
            {
                lock (_lockData)
                {
                    OnBatchedDataChangedInternal -= value;
                }
            }
        }

        // update sequence number, field is set only at Update
        private Int32 _updateSequence = -1;

        // subscription status & check that it has been destroyed already
        private SubscriptionStatus _status = SubscriptionStatus.Unsubscribed;
        public SubscriptionStatus Status
        {
            get
            {
                return _status;
            }
            internal set
            {
                try
                {
                    // Setting the same status again does nothing and raises no event. Exceptions
                    // from status listeners are reported, not thrown.
                    if (_status == value) return;
                    LogManager.LogDebug("Subscription {0} changes status from {1} to {2}", ItemCode, _status, value);
                    _status = value;
                    if (OnStatusChanged != null) OnStatusChanged(_status);
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }
        }
        #region snapshot data & update queue on waiting for snapshot
        protected class SubscriptionUpdateData
        {
            public readonly Int16[] Keys;
            public readonly object[] Values;
            public readonly bool IsSnapshot;
            public readonly int SequenceNo;
            private readonly Func<object, object> _translateKey; // convert key from code to name

            public SubscriptionUpdateData(Int16[] keys, object[] values, bool isSnapshot, int sequenceNo, Func<object, object> translateKey)
            {
                Keys = keys;
                Values = values;
                IsSnapshot = isSnapshot;
                SequenceNo = sequenceNo;
                _translateKey = translateKey;
            }

            /// <summary>
            /// For logging only. The pairs are sorted by key in copies, so Keys and Values keep
            /// their received order. The bubble sort is quadratic in the number of keys.
            /// </summary>
            public override string ToString()
            {
                DebugManager.Assert(Keys.Length == Values.Length, "MY ERROR: keys & values not same length. Keys={0}. Values={1}", Keys, Values);

                // Create new temp list
                var tempKeys = new List<Int16>();
                var tempValues = new List<object>();
                for (var i = 0; i < Keys.Length; i++)
                {
                    tempKeys.Add(Keys[i]);
                    tempValues.Add(Values[i]);
                }

                // Do bubble sort
                for (var i = 0; i < Keys.Length; i++)
                {
                    for (var j = i + 1; j < Keys.Length; j++)
                    {
                        if (tempKeys[i] <= tempKeys[j]) continue;
                        // swap key (pos i, pos j)
                        var t = tempKeys[i];
                        tempKeys[i] = tempKeys[j];
                        tempKeys[j] = t;
                        // swap value (pos i, pos j)
                        var tt = tempValues[i];
                        tempValues[i] = tempValues[j];
                        tempValues[j] = tt;
                    }
                }

                // Convert to string
                var s = new StringBuilder();
                s.Append(string.Format("[isSnapshot={0}", IsSnapshot));
                try
                {
                    for (var i = 0; i < tempKeys.Count; i++)
                    {
                        // The translator is called with a boxed Int16. When no translator is set,
                        // the numeric key is printed.
                        var key = _translateKey == null ? tempKeys[i] : _translateKey(tempKeys[i]);
                        var value = tempValues[i];
                        var valueArray = value as object[];
                        s.Append(string.Format("\n\n{0}={1}", key, valueArray == null ? value : valueArray.ToStringDebug()));
                    }
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
                s.Append("]");
                return s.ToString();
            }
        }


        private readonly Dictionary<Int16, object> _data = new Dictionary<short, object>();
        private readonly object _lockData = new object();
        private readonly List<SubscriptionUpdateData> _queuedToWaitForSnapshot = new List<SubscriptionUpdateData>();
        private readonly object _lockQueuedToWaitForSnapshot = new object();
        #endregion

        public Subscription(AbstractNetworkManager networkManager, string itemCode, SubscriptionMode mode)
            : this(networkManager, itemCode, mode, false)
        {
        }

        public Subscription(AbstractNetworkManager networkManager, string itemCode, SubscriptionMode mode, bool strictSequence)
        {
            DebugManager.Assert(!string.IsNullOrEmpty(itemCode));
            _networkManager = networkManager;
            // Item codes are trimmed and upper-cased, so " abc" and "ABC" name the same item. A
            // null code fails at Trim, after the assert.
            ItemCode = itemCode.Trim().ToUpper(); // all item codes will be treated uppercase
            Mode = mode;
            StrictSequence = strictSequence;
            // A new subscription always asks for a snapshot first.
            RequestSnapshot = true;
            Status = SubscriptionStatus.Unsubscribed;
        }

        // destroy object: cleanup everything manually
        public virtual void Destroy()
        {
            try
            {
                DebugManager.Assert(!IsDestroyed, "has destroyed in item {0}", ItemCode);
                if (IsDestroyed) throw new Exception("MY ERROR: cannot destroy this subscription since it has been destroyed already.");

                LogManager.LogDebug("destroy {0} for itemCode={1}", GetType().Name, ItemCode);

                DebugManager.Assert(_networkManager != null, "network manager is null for itemCode={0}", ItemCode);
                DebugManager.Assert(_networkManager.NetworkService != null, "networkManager.networkService is null for processID={0}, itemCode={1}", _networkManager.ProcessID, ItemCode);

                // Clear subscription data
                try
                {
                    lock (_lockData)
                    {
                        _data.Clear();
                    }
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }

                // Clear queued updates
                try
                {
                    lock (_lockQueuedToWaitForSnapshot)
                    {
                        _queuedToWaitForSnapshot.Clear();
                    }
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }

                // Clear other events
                try
                {
                    OnDataChangedInternal = null;
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
                try
                {
                    OnBatchedDataChangedInternal = null;
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }

                // Allow GC to clean managed data on subscribed object as well as subscription references
                _networkManager = null;
                OnStatusChanged = null;

                IsDestroyed = true;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void Subscribe(bool bIsNeedSendMsgToServer)
        {
            try
            {
                DebugManager.Assert(!IsDestroyed, "has destroyed in item {0}", ItemCode);
                if (IsDestroyed) throw new Exception("MY ERROR: cannot subscribe this subscription since it has been destroyed already.");
                DebugManager.Assert(_networkManager != null, "Subscribe: networkManager=null for itemCode={0}", ItemCode);
                DebugManager.Assert(_networkManager.NetworkService != null, "Subscribe: networkManager.NetworkService=null for processID={0}, itemCode={1}", _networkManager.ProcessID, ItemCode);
                DebugManager.Assert(_networkManager.NetworkService.SubscriptionManager != null, "Subscribe: networkManager.NetworkService.SubscriptionManager=null for processID={0}, itemCode={1}", _networkManager.ProcessID, ItemCode);
                _networkManager.NetworkService.SubscriptionManager.Subscribe(this, bIsNeedSendMsgToServer);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Release effected resources.
        /// </summary>
        public void Unsubscribe()
        {
            try
            {
                // As with the other entry points, this exception is caught below and reported, not
                // seen by the caller.
                if (IsDestroyed) throw new Exception("MY ERROR: cannot unsubscribe this subscription since it has been destroyed already.");

                // Without a reachable subscription manager there is nobody to send the unsubscribe
                // to, so the object is destroyed locally instead.
                if (_networkManager != null && _networkManager.NetworkService != null && _networkManager.NetworkService.SubscriptionManager != null)
                {
                    LogManager.LogDebug("Unsubscribe item {0} with network client state = {1}", ItemCode, _networkManager.NetworkService.ClientState);
                    _networkManager.NetworkService.SubscriptionManager.Unsubscribe(this);
                }
                else
                {
                    Destroy();
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public DateTime? ServerTime
        {
            get
            {
                // Returns null once Destroy has released the network manager.
                return _networkManager == null ? null : _networkManager.ServerTime;
            }
        }

        #region access data items
        /// <summary>
        /// get non-JSON value; if stored value not byte format then returns default value
        /// </summary>
        public byte GetValueByte(Int16 key)
        {
            return GetValueByte(key, DEFAULT_VALUE_BYTE);
        }

        /// <summary>
        /// get non-JSON value; if stored value not byte format then returns "defaultValue"
        /// </summary>
        public byte GetValueByte(Int16 key, byte defaultValue)
        {
            lock (_lockData)
            {
                return _data.GetByte(key, defaultValue);
            }
        }

        /// <summary>
        /// get non-JSON value; if stored value not short format then returns default value
        /// </summary>
        public Int16 GetValueInt16(Int16 key)
        {
            return GetValueInt16(key, DEFAULT_VALUE_SHORT);
        }

        /// <summary>
        /// get non-JSON value; if stored value not short format then returns "defaultValue"
        /// </summary>
        public Int16 GetValueInt16(Int16 key, Int16 defaultValue)
        {
            lock (_lockData)
            {
                return _data.GetInt16(key, defaultValue);
            }
        }

        /// <summary>
        /// get non-JSON value; if stored value not int format then returns default value
        /// </summary>
        public Int32 GetValueInt32(Int16 key)
        {
            return GetValueInt32(key, DEFAULT_VALUE_INT);
        }

        /// <summary>
        /// get non-JSON value; if stored value not int format then returns "defaultValue"
        /// </summary>
        public Int32 GetValueInt32(Int16 key, Int32 defaultValue)
        {
            lock (_lockData)
            {
                return _data.GetInt32(key, defaultValue);
            }
        }

        /// <summary>
        /// get non-JSON value; if stored value not long format then returns default value
        /// </summary>
        public Int64 GetValueInt64(Int16 key)
        {
            return GetValueInt64(key, DEFAULT_VALUE_LONG);
        }

        /// <summary>
        /// get non-JSON value; if stored value not long format then returns "defaultValue"
        /// </summary>
        public Int64 GetValueInt64(Int16 key, Int64 defaultValue)
        {
            lock (_lockData)
            {
                return _data.GetInt64(key, defaultValue);
            }
        }

        /// <summary>
        /// get non JSON value; if stored value not string then returns default value
        /// </summary>
        public string GetValueString(Int16 key)
        {
            return GetValueString(key, DEFAULT_VALUE_STRING);
        }

        /// <summary>
        /// get non JSON value; if stored value not string then returns "defaultValue"
        /// </summary>
        public string GetValueString(Int16 key, string defaultValue)
        {
            lock (_lockData)
            {
                return _data.GetString(key, defaultValue);
            }
        }

        /// <summary>
        /// get and convert JSON value to object given in generic parameter; if the stored value not correct type then returns default value
        /// </summary>
        public T GetValueObject<T>(Int16 key, T defaultValue = default(T))
        {
            lock (_lockData)
            {
                return _data.GetObject(key, defaultValue);
            }
        }
        #endregion


        // client store subscription values to memory lookup
        private void Set(Int16 key, object value)
        {
            lock (_lockData)
            {
                _data[key] = value;
            }
        }

        /// <summary>
        /// If some keys in sub item are transformed with default method, client can overload this method to customize the transformation
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="updateData"></param>
        /// <returns></returns>
        protected virtual object Decrypt(Int16 key, object value, SubscriptionUpdateData updateData)
        {
            // By default: do nothing
            return value;
        }

        /// <summary>
        /// Implement this method if the subscription uses Key Translation
        /// </summary>
        /// <returns></returns>
        protected virtual Dictionary<short, object> GetKeyTranslationDictionary()
        {
            return null;
        }

        /// <summary>
        /// This method convert key (int) to a user-defined keys (string). Eg: USR_LAST_LOGIN_TIME instead of number to improve readability.
        /// The translation is taken from GetKeyTranslationDictionary; keys without translation are returned unchanged.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        protected virtual object TranslateKey(object key)
        {
            try
            {
                if (_keyTranslation == null) _keyTranslation = GetKeyTranslationDictionary();
                var keyInt = key.ToInt16();
                if (_keyTranslation == null || !_keyTranslation.ContainsKey(keyInt)) return key;
                return _keyTranslation[keyInt];
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return key;
            }
        }

        private Dictionary<Int16, object> _keyTranslation = null;

        /// <summary>
        /// Display all values and change events of this item for debugging
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void ToStringDebug()
        {
            try
            {
                LogManager.LogDebug("----------- BEGIN OF DEBUG STATE for item {0} -----------", GetType().Name);
                lock (_lockData)
                {
                    LogManager.LogDebug("{0}", _data.ToStringDebug("\n", TranslateKey, true));
                }
                LogManager.LogDebug("----------- END OF DEBUG STATE for item {0} -----------", GetType().Name);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        internal void Update(int updateSequence, bool isSnapshot, Int16[] keys, object[] values)
        {
            try
            {
                DebugManager.Assert(!IsDestroyed, "has destroyed in item {0}", ItemCode);
                if (IsDestroyed) throw new Exception("MY ERROR: cannot update this subscription since it has been destroyed already.");

                LogManager.LogDebug("Update subscription <color=yellow>{0}</color> with updateSequence={1}, isSnapshot={2}, keys={3}, values={4}", ItemCode, updateSequence, isSnapshot, keys, values);

                // If we receive the message regarding subscription running status --> do nothing
                if (keys == null || values == null)
                {
                    // A message without keys or values carries only subscription status and
                    // changes no data, but if it is the snapshot being waited for, it still
                    // releases the held-back updates. The non-short-circuit & evaluates both
                    // sides, which is harmless since both are plain bools.
                    if (IsRequestingSnapshot & isSnapshot)
                    {
                        ProcessQueuedToWaitForSnapshot(updateSequence);
                        IsRequestingSnapshot = false; // now the snapshot is processed
                    }
                    return;
                }

                // Ignore and do nothing (old message, that appears because of server delayed sending the message)
                if (updateSequence < _updateSequence)
                {
                    LogManager.LogWarning("Subscription update: receive old update sequence={0}, current sequence={1}", updateSequence, _updateSequence);
                    return;
                }

                // If we need to wait the snapshot or we receive snapshot (but the message is not the snapshot) --> queue the update
                if (IsRequestingSnapshot && !isSnapshot)
                {
                    lock (_lockQueuedToWaitForSnapshot)
                    {
                        _queuedToWaitForSnapshot.Add(new SubscriptionUpdateData(keys, values, isSnapshot, updateSequence, TranslateKey));
                    }
                    return;
                }

                DebugManager.Assert(_networkManager != null, "Update: network manager is null for itemCode={0}", ItemCode);
                DebugManager.Assert(_networkManager.NetworkService != null, "Update: networkManager.networkService is null for processID={0}, itemCode={1}", _networkManager.ProcessID, ItemCode);

                // If the subscription is "strict sequence" and the message is not snapshot and the sequence is not "next" --> re-sync the server and ignore the update
                if (StrictSequence && !isSnapshot && updateSequence > _updateSequence + 1)
                {
                    _networkManager.NetworkService.SubscriptionManager.SyncSnapshot(this);
                    return;
                }

                // In other cases --> process the update
                _updateSequence = updateSequence;
                ProcessUpdate(new SubscriptionUpdateData(keys, values, isSnapshot, updateSequence, TranslateKey));

                // If we have previously requested a snapshot (wait the snapshot) and current update is snapshot --> process queued messages
                if (IsRequestingSnapshot & isSnapshot)
                {
                    ProcessQueuedToWaitForSnapshot(updateSequence);
                    IsRequestingSnapshot = false; // now the snapshot is processed
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        #region private methods
        /// <summary>
        /// Replays the updates held back while waiting for a snapshot, in ascending sequence order.
        /// Null entries sort first and are skipped. Entries numbered at or below the snapshot's
        /// sequence are already covered by it and are skipped too. For example, with snapshot 10
        /// and queued updates 12, 9 and 11, only 11 and then 12 are applied. The queue is emptied
        /// in every case, and the queue lock is held while listeners run.
        /// </summary>
        private void ProcessQueuedToWaitForSnapshot(Int32 updateSequence)
        {
            try
            {
                lock (_lockQueuedToWaitForSnapshot)
                {
                    _queuedToWaitForSnapshot.Sort((a, b) =>
                    {
                        if (a == null) return b == null ? 0 : -1;
                        if (b == null) return 1;
                        return a.SequenceNo.CompareTo(b.SequenceNo);
                    });
                    foreach (var queued in _queuedToWaitForSnapshot)
                    {
                        // Each replayed update advances _updateSequence, so it ends at the highest
                        // replayed number.
                        if (queued == null || queued.SequenceNo <= updateSequence)
                        {
                            // ignore the queued updates that are outdated after requesting snapshot
                        }
                        else
                        {
                            _updateSequence = queued.SequenceNo;
                            ProcessUpdate(queued);
                        }
                    }
                    _queuedToWaitForSnapshot.Clear();
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        // initial data type "Int64" and field change type "Double" might cause trouble in comparing two object values by Equals extension because Int64 cannot be cast to Double

        /// <summary>
        /// Do element updating and notifies changes to "subscription items"
        /// </summary>
        /// <param name="updateData"></param>
        private void ProcessUpdate(SubscriptionUpdateData updateData)
        {
            try
            {
                if (updateData == null || updateData.Keys == null || updateData.Values == null) return;
                if (updateData.Keys.Length != updateData.Values.Length)
                {
                    DebugManager.Error("Subscription update: keys != values");
                    return;
                }

                LogManager.LogDebug("Subscription {0} process update data={1}", ItemCode, updateData);
                
                // A batch holds at most one entry per key. When a key appears again, the batch
                // collected so far is sent first and a new batch is started. For example, with
                // keys 3, 4 and 3, listeners get a batch {3,4} and then a batch {3}.
                var changeSet = new Dictionary<Int16, ValuePair>();

                // Initialize set of updated runtime subscription items (snapshot only)
                var successfullyUpdatedKeys = new HashSet<Int16>();

                // Update data by the given items
                // Straightforward: each key is single, then update data
                for (var i = 0; i < updateData.Keys.Length; i++)
                {
                    var key = updateData.Keys[i];
                    var value = updateData.Values[i];

                    // Update data and save to successfully updated keys set (snapshot only)
                    successfullyUpdatedKeys.Add(key);

                    // Decrypt value if encrypted
                    // Start of decrypt
                    value = Decrypt(key, value, updateData);
                    // End of decrypt

                    var oldValue = new object();
                    var newValue = new object();

                    // TryGetValue sets oldValue to null when the key is absent, so a new key is
                    // reported with a null old value. Listeners are called outside this lock.
                    lock (_lockData)
                    {
                        _data.TryGetValue(key, out oldValue);
                        _data[key] = value;
                        newValue = value;
                    }

                    if (oldValue == null && newValue == null) continue;
                    // Equality uses the stored object's Equals. A boxed Int64 and a boxed Double
                    // with the same number are not equal, so such a pair is reported as a change.
                    if (oldValue != null && oldValue.Equals(newValue)) continue;

                    // If the key is already in the change set, notify the change set before adding the key again.
                    if (changeSet.ContainsKey(key))
                    {
                        try
                        {
                            // A copy is passed because changeSet is cleared and reused right
                            // after.
                            OnBatchedDataChangedInternal(this, new Dictionary<Int16, ValuePair>(changeSet), false);
                        }
                        catch (Exception e)
                        {
                            ExceptionManager.ProcessException(e);
                        }
                        changeSet.Clear();
                    }

                    // Add element to change set
                    changeSet.Add(key, new ValuePair(oldValue, newValue));

                    try
                    {
                        // This is a reference comparison. Since equal values were skipped above,
                        // it only filters out the case where both values are the same object.
                        if ((oldValue != null || newValue != null) && oldValue != newValue)
                        {
                            OnDataChangedInternal(this, key, oldValue, newValue, false);
                        }
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }
                }

                // Remove manually all key's with obsolete values (snapshot only)
                if (updateData.IsSnapshot)
                {
                    // Keys are gathered first and removed only after the loop. Until then each is
                    // set to null, so listeners running meanwhile read null for that key, not a
                    // stale value.
                    var keysToBeRemoved = new HashSet<Int16>();

                    var keys = new List<Int16>();
                    lock (_lockData)
                    {
                        // The loop walks a copy of the keys because _data changes inside it and
                        // the lock is released while listeners run.
                        keys = new List<short>(_data.Keys);
                    }
                    foreach (var key in keys)
                    {
                        if (successfullyUpdatedKeys.Contains(key))
                            continue;

                        object oldValue = null;
                        object newValue = null;

                        lock (_lockData)
                        {
                            oldValue = _data[key];
                            _data[key] = null;
                        }


                        keysToBeRemoved.Add(key); // remember key to be removed from _data in lock(_lockData)

                        // A key that already held null is dropped silently with no notification.
                        if (oldValue == null) continue;

                        // If the key is already in the change set, notify the change set before adding the key again.
                        if (changeSet.ContainsKey(key))
                        {
                            try
                            {
                                OnBatchedDataChangedInternal(this, new Dictionary<Int16, ValuePair>(changeSet), false);
                            }
                            catch (Exception e)
                            {
                                ExceptionManager.ProcessException(e);
                            }
                            changeSet.Clear();
                        }

                        // Add element to change set
                        changeSet.Add(key, new ValuePair(oldValue, newValue));

                        try
                        {
                            OnDataChangedInternal(this, key, oldValue, newValue, false);
                        }
                        catch (Exception e)
                        {
                            ExceptionManager.ProcessException(e);
                        }
                    }
                    lock (_lockData)
                    {
                        foreach (var key in keysToBeRemoved)
                            _data.Remove(key);
                    }
                }

                var changeSetDebugString = changeSet.ToStringDebug("\n", TranslateKey, true);
                if (!string.IsNullOrEmpty(changeSetDebugString)) changeSetDebugString = changeSetDebugString.Replace("[", "").Replace("]", "");
                LogManager.LogDebug("<color=cyan>Changes in subscription {0}: </color>\r\n{1}", ItemCode, changeSetDebugString);

                // Notify changes to observers
                if (changeSet.Count > 0) OnBatchedDataChangedInternal(this, changeSet, false);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
        #endregion


        // check that it has been destroyed already
        public bool IsDestroyed { get; private set; }
        /// <summary>
        /// Update sets this back to false after the awaited snapshot has been applied. Any other
        /// caller can set it true again to start holding back updates.
        /// </summary>
        public bool IsRequestingSnapshot { get; set; }
    }
}
