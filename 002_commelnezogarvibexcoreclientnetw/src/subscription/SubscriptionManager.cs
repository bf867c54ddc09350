/*
 * Keeps one Subscription per item code for the network service of a given process ID and drives
 * each subscription's status. Init registers handlers for connected, error and event-response
 * signals. Destroy removes those handlers, destroys each stored subscription and clears the map.
 * Init must come first, and neither may run twice. Subscribe and Unsubscribe edit the map and send
 * commands, and OnServerEventResponse applies the server's replies. Update routes real-time item
 * data to the matching Subscription, and Sync sends a SyncCommand for one. Public methods catch
 * their own exceptions and hand them to ExceptionManager.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.client.network.signal;

namespace com.melnezo.garvibex.core.client.network.subscription
{
    internal class SubscriptionManager
    {
        /// <summary>
        /// Only the process ID is kept. The NetworkService property looks the service up again from
        /// this ID on every access.
        /// </summary>
        private readonly int _processID;
        /// <summary>
        /// Keyed by Subscription.ItemCode, so each item code maps to at most one subscription.
        /// Lookups in Update and OnServerEventResponse use the trimmed, upper-cased code, so an
        /// entry is found only if its key was stored in that form.
        /// </summary>
        private readonly ConcurrentDictionary<string, Subscription> _mapSubscriptions = new ConcurrentDictionary<string, Subscription>();
        private bool _isInitialized = false;
        internal SubscriptionManager(int processID)
        {
            _processID = processID;
        }

        /// <summary>
        /// Becomes true only at the end of a successful Destroy. After that, Subscribe,
        /// Unsubscribe, Update and Sync throw into ExceptionManager, and the two signal handlers
        /// return quietly.
        /// </summary>
        public bool IsDestroyed
        {
            get;
            private set;
        }

        /// <summary>
        /// Each failed check throws an exception that the outer catch passes to ExceptionManager,
        /// so a repeated or late Init is reported but never reaches the caller.
        /// </summary>
        public void Init()
        {
            try
            {
                DebugManager.Assert(!this.IsDestroyed);
                DebugManager.Assert(!this._isInitialized);
                LogManager.LogDebug("init SubscriptionManager for processID={0}", new Object[]
                {
                    NetworkService.ProcessID
                });
                if (this._isInitialized)
                    throw new Exception("MY ERROR: cannot init this subscription manager since it has been initialized already.");
                if (this.IsDestroyed)
                    throw new Exception("MY ERROR: cannot init this subscription manager since it has been destroyed already.");
                // The flag is set before the handlers are registered. If a registration throws,
                // the manager still counts as initialized, and a second Init is refused.
                this._isInitialized = true;
                NetworkService.AddServerSignalHandler<ServerConnectedSignalArgs>(this.OnServerConnected);
                NetworkService.AddServerSignalHandler<ServerErrorSignalArgs>(this.OnServerError);
                NetworkService.AddServerSignalHandler<ServerEventResponseSignalArgs>(this.OnServerEventResponse);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Handlers are removed before subscriptions are destroyed, so no server signal touches a
        /// subscription during teardown. Each stage has its own try block, so a failure in one
        /// stage does not skip the next. Calling Destroy before Init throws early and leaves
        /// IsDestroyed false.
        /// </summary>
        public void Destroy()
        {
            try
            {
                LogManager.LogDebug("destroy SubscriptionManager for processID={0}", new Object[]
                {
                    NetworkService.ProcessID
                });
                if (this.IsDestroyed)
                    throw new Exception("MY ERROR: cannot destroy this subscription manager since it has been destroyed already.");
                if (!this._isInitialized)
                    throw new Exception("MY ERROR: cannot destroy this subscription manager since it has NOT been initialized yet.");
                try
                {
                    NetworkService.RemoveServerSignalHandler<ServerConnectedSignalArgs>(this.OnServerConnected);
                    NetworkService.RemoveServerSignalHandler<ServerErrorSignalArgs>(this.OnServerError);
                    NetworkService.RemoveServerSignalHandler<ServerEventResponseSignalArgs>(this.OnServerEventResponse);
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex, null);
                }
                try
                {
                    foreach (KeyValuePair<string, Subscription> pair in this._mapSubscriptions)
                    {
                        // The empty catch means one subscription failing to destroy does not stop
                        // the rest, and that failure is not reported anywhere.
                        try
                        {
                            pair.Value.Destroy();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex, null);
                }
                // Reached even when handler removal or subscription teardown failed, so the map is
                // always emptied and the manager marked destroyed once the early checks pass.
                this._mapSubscriptions.Clear();
                this.IsDestroyed = true;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Does not check _isInitialized, so subscriptions can be added before Init; server replies
        /// are handled only after Init registers the handler. A null subscription is ignored.
        /// </summary>
        public void Subscribe(Subscription subs, bool bIsNeedSendMsgToServer)
        {
            try
            {
                DebugManager.Assert(!this.IsDestroyed);
                if (this.IsDestroyed)
                    throw new Exception("MY ERROR: cannot subscribe this subscription manager since it has been destroyed already.");
                if (subs == null)
                    return;
                LogManager.LogDebug("subscribe item={0}, mode={1}, strict={2}", new Object[]
                {
                    subs.ItemCode,
                    subs.Mode,
                    subs.StrictSequence
                });
                DebugManager.Assert(!this._mapSubscriptions.ContainsKey(key: subs.ItemCode), "SUBSCRIPTION MANAGER: duplicated subscribe for item={0} and processID={1}", new Object[]
                {
                    subs.ItemCode,
                    NetworkService.ProcessID
                });
                // When the item code is already present, the existing entry stays. The new
                // subscription is then neither stored nor sent, and its status is left unchanged.
                if (!this._mapSubscriptions.TryAdd(key: subs.ItemCode, value: subs))
                    return;
                this._mapSubscriptions[key: subs.ItemCode] = subs;
                if (bIsNeedSendMsgToServer)
                {
                    // Subscribing is the status the subscribe reply in OnServerEventResponse
                    // checks for. A reply of "0" then moves the subscription to Subscribed.
                    subs.Status = Subscription.SubscriptionStatus.Subscribing;
                    subs.IsRequestingSnapshot = false;
                    NetworkService.SendCommand(new SubscribeCommand(NetworkService.GetSubscribeCommandCode(), subs.ItemCode, (byte)subs.Mode));
                }
                else
                {
                    // With no server round trip, the subscription is marked Subscribed at once and
                    // flagged as requesting a snapshot.
                    subs.Status = Subscription.SubscriptionStatus.Subscribed;
                    subs.IsRequestingSnapshot = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Removes the map entry before the command is sent. When the server's unsubscribe reply
        /// arrives, OnServerEventResponse finds either no entry or a newer subscription for the
        /// same item, and leaves that newer one alone.
        /// </summary>
        public void Unsubscribe(Subscription subs)
        {
            try
            {
                if (this.IsDestroyed)
                    throw new Exception("MY ERROR: cannot unsubscribe this subscription manager since it has been destroyed already.");
                if (subs == null)
                    return;
                this._mapSubscriptions.TryRemove<string, Subscription>(subs.ItemCode);
                // The status is set and the subscription destroyed on the client side without
                // waiting for the server's reply.
                subs.Status = Subscription.SubscriptionStatus.Unsubscribing;
                subs.Destroy();
                LogManager.LogDebug("unsubscribe item={0} with mode={1}", new Object[]
                {
                    subs.ItemCode,
                    subs.Mode
                });
                NetworkService.SendCommand(new UnsubscribeCommand(commandCode: NetworkService.GetUnsubscribeCommandCode(), itemCode: subs.ItemCode, mode: (byte)subs.Mode));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Each missing required field logs an error and drops the whole update. Those fields are
        /// item code, update sequence and snapshot flag, along with parsed keys and values of equal
        /// length. Unknown item codes and empty key lists are dropped without an error.
        /// </summary>
        public void Update(IDictionary<short, Object> data)
        {
            try
            {
                if (this.IsDestroyed)
                    throw new Exception("MY ERROR: cannot update this subscription manager since it has been destroyed already.");
                if (data == null)
                    return;
                String itemCode = data.GetString<short, object>(NetworkConstants.RESPONSE_PARAM_REALTIME_ITEM_CODE, null);
                if (itemCode == null)
                {
                    DebugManager.Error("SubscriptionManager: itemCode is null in Update method. Data={0}", new Object[]
                    {
                        data.ToStringDebug<short, object>()
                    });
                    return;
                }
                // Normalizes the code before lookup, so " eurusd " is looked up as "EURUSD".
                itemCode = itemCode.Trim()
                     .ToUpper();
                Subscription subscription = this._mapSubscriptions.TryGetValue<string, Subscription>(itemCode, null);
                if (subscription == null)
                {
                    return;
                }
                // Int32.MinValue marks a missing sequence, so a real sequence equal to
                // Int32.MinValue would also be rejected.
                Int32 sequence = data.GetInt32<short, object>(NetworkConstants.RESPONSE_PARAM_REALTIME_UPDATE_SEQUENCE,
                                                         Int32.MinValue);
                if (sequence == Int32.MinValue)
                {
                    DebugManager.Error("SubscriptionManager: update sequence is not existed in Update method. Data={0}", new Object[]
                    {
                        data.ToStringDebug<short, object>()
                    });
                    return;
                }
                // 255 marks a missing flag. Only 1 counts as a snapshot, so a flag of 0, or any
                // other value below 255, is passed on as false.
                Byte isSnapshot = data.GetByte<short, object>(NetworkConstants.RESPONSE_PARAM_REALTIME_IS_SNAP_SHOT,
                                                       255);
                if (isSnapshot == 255)
                {
                    DebugManager.Error("SubscriptionManager: isSnapshot is not existed in Update method. Data={0}", new Object[]
                    {
                        data.ToStringDebug<short, object>()
                    });
                    return;
                }
                short[] keys;
                Object[] values;
                // ParseItemUpdateData returns the field keys and values as two arrays. The checks
                // below require both to be non-null and of equal length, as subscription.Update
                // takes them index by index.
                NetworkService.ParseItemUpdateData(data, out keys, out values);
                if (keys == null)
                {
                    DebugManager.Error("SubscriptionManager: keys is null in Update method. Data={0}", new Object[]
                    {
                        data.ToStringDebug<short, object>()
                    });
                    return;
                }
                if (values == null)
                {
                    DebugManager.Error("SubscriptionManager: values is null in Update method. Data={0}", new Object[]
                    {
                        data.ToStringDebug<short, object>()
                    });
                    return;
                }
                if (keys.Length != values.Length)
                {
                    DebugManager.Error("SubscriptionManager: keys & values is not equal length in Update method. Data={0}", new Object[]
                    {
                        data.ToStringDebug<short, object>()
                    });
                    return;
                }
                if (keys.Length == 0)
                    return;
                subscription.Update(sequence, isSnapshot == 1, keys, values);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Works only for a subscription still in the map, and only with at least one sequence. It
        /// sets IsRequestingSnapshot before sending, so the flag is raised even if the send fails.
        /// </summary>
        private void Sync(Subscription subs, params Int32[] sequences)
        {
            try
            {
                if (this.IsDestroyed)
                    throw new Exception("MY ERROR: cannot sync this subscription manager since it has been destroyed already.");
                if (!(subs != null && sequences != null && sequences.Length > 0))
                    return;
                if (!_mapSubscriptions.ContainsKey(key: subs.ItemCode))
                    return;
                LogManager.LogDebug("sync item={0} with sequences={1}", new Object[]
                {
                    subs.ItemCode,
                    sequences.ToStringDebug<Int32>()
                });
                subs.IsRequestingSnapshot = true;
                NetworkService.SendCommand(new SyncCommand(commandCode: NetworkService.GetSyncCommandCode(), itemCode: subs.ItemCode, sequences: sequences, mode: subs.Mode));
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Sends a sync whose sequence list is the single value -1. For example, item "ABC"
        /// produces a SyncCommand carrying "ABC", [-1] and the subscription's mode.
        /// </summary>
        public void SyncSnapshot(Subscription subs)
        {
            this.Sync(subs: subs, sequences: new Int32[]
            {
                -1
            });
        }
        /// <summary>
        /// Registered and removed with the other handlers, but does nothing with connected signals.
        /// </summary>
        private void OnServerConnected(ServerConnectedSignalArgs[] args)
        {
        }
        /// <summary>
        /// Only a DISCONNECTED error has an effect. A batch such as [CONNECT_ERROR, DISCONNECTED]
        /// marks every stored subscription DisconnectedUnsubscription. The subscriptions stay in
        /// the map, and no command is sent.
        /// </summary>
        private void OnServerError(ServerErrorSignalArgs[] args)
        {
            try
            {
                if (this.IsDestroyed)
                    return;
                if (args == null || args.Length < 0)
                    return;
                Boolean isDisconnected = false;
                foreach (ServerErrorSignalArgs errorArgs in args)
                    if (errorArgs != null && errorArgs.Error == EServerError.DISCONNECTED)
                    {
                        isDisconnected = true;
                        break;
                    }
                if (!isDisconnected)
                    return;
                foreach (KeyValuePair<string, Subscription> pair in this._mapSubscriptions)
                    pair.Value.Status = Subscription.SubscriptionStatus.DisconnectedUnsubscription;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }
        /// <summary>
        /// Handles only replies whose command code is the subscribe or unsubscribe code. The item
        /// code is read from the first custom response parameter and normalized the same way as in
        /// Update. A result code of "0" counts as success.
        /// </summary>
        private void OnServerEventResponse(ServerEventResponseSignalArgs[] args)
        {
            try
            {
                if (this.IsDestroyed)
                    return;
                if (args == null || args.Length == 0)
                    return;
                foreach (ServerEventResponseSignalArgs response in args)
                {
                    if (response == null || response.Parameters == null)
                    {
                        continue;
                    }
                    Int16 commandCode = response.GetCommandCode();
                    if (commandCode != NetworkService.GetSubscribeCommandCode()
                        && commandCode != NetworkService.GetUnsubscribeCommandCode())
                    {
                        continue;
                    }
                    String itemCode = response.Parameters.GetString<short, object>(NetworkConstants.RESPONSE_START_CUSTOM_INDEX, null);
                    if (String.IsNullOrEmpty(itemCode))
                    {
                        continue;
                    }
                    itemCode = itemCode.Trim()
                             .ToUpper();
                    Subscription subscription = this._mapSubscriptions.TryGetValue<String, Subscription>(itemCode, null);
                    if (subscription == null)
                    {
                        continue;
                    }
                    String resultCode = response.GetResultCode();
                    // A status mismatch is logged, but the reply is still applied. A result of "0"
                    // marks the subscription Subscribed. Any other result, for example "5", marks
                    // it Unsubscribed and removes and destroys it, so the item can be subscribed
                    // again.
                    if (commandCode == NetworkService.GetSubscribeCommandCode())
                    {
                        if (subscription.Status != Subscription.SubscriptionStatus.Subscribing)
                        {
                            DebugManager.Error("Subscription {0} has status {1} but server received subscribe event response result={2}", new Object[]
                            {
                                itemCode,
                                subscription.Status,
                                resultCode
                            });
                        }
                        // result code
                        if (resultCode == "0")
                        {
                            subscription.Status = Subscription.SubscriptionStatus.Subscribed;
                        }
                        else
                        {
                            subscription.Status = Subscription.SubscriptionStatus.Unsubscribed;
                            this._mapSubscriptions.TryRemove<String, Subscription>(subscription.ItemCode);
                            subscription.Destroy();
                        }
                    }
                    else if (commandCode == NetworkService.GetUnsubscribeCommandCode())
                    {
                        // Only an entry still in Unsubscribing is taken out here.
                        if (subscription.Status != Subscription.SubscriptionStatus.Unsubscribing)
                        {
                            DebugManager.Warning("Subscription {0} has status {1} but server received unsubscribe event response result={2}", new Object[]
                            {
                                itemCode,
                                subscription.Status,
                                resultCode
                            });
                            // The entry is a newer subscription for the same item, so it is kept.
                            continue;
                        }
                        // result code
                        if (resultCode == "0")
                        {
                            subscription.Status = Subscription.SubscriptionStatus.Unsubscribed;
                        }
                        // The entry is removed and destroyed whatever the result code. After a
                        // non-"0" result, the status stays Unsubscribing.
                        this._mapSubscriptions.TryRemove<String, Subscription>(subscription.ItemCode);
                        subscription.Destroy();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex, null);
            }
        }

        // Private Properties
        private AbstractNetworkService NetworkService
        {
            // Resolved on every read, so the manager always uses whatever service is currently
            // registered for its process ID.
            get
            {
                return AbstractNetworkService.GetNetworkServiceByProcessID(this._processID);
            }
        }
    }
}
