/*
 * Runs one action over a queue of work items, one at a time in queue order. In the multi-thread
 * model, Start creates a named background thread whose loop takes items from the locked list and
 * blocks on an AutoResetEvent whenever the list is empty. In the single-thread model no thread is
 * made, and the loop runs on whichever caller invokes Put or ContinueProcessingAction. An item
 * that is a HasCompletedSignal with IsWaitingCompletedSignal set pauses the queue after its action
 * runs, until ContinueProcessingAction is called. Stop clears the queue and wakes any waits so the
 * loop can exit.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace com.melnezo.garvibex.core.share.thread
{
    // des: manage thread or non-thread model for processing work-items
    public class ActionProcessor<TWorkItem>
    {
        #region declare
        /// <summary>
        /// Stop(true) sets this to null, after which Start returns without doing anything because
        /// it checks for a null action first.
        /// </summary>
        protected Action<TWorkItem> _action;
        /// <summary>
        /// Put signals this to wake a thread waiting on an empty queue. Several Puts before the
        /// wait collapse into one wake-up, and nothing is lost because the loop drains every queued
        /// item.
        /// </summary>
        private readonly AutoResetEvent _autoResetEventForNewAction = new AutoResetEvent(false);
        /// <summary>
        /// ContinueProcessingAction signals this. A signal sent before the thread waits stays set,
        /// so the later wait returns at once. Start resets it so that a signal left over from an
        /// earlier run cannot release the next run early.
        /// </summary>
        private readonly AutoResetEvent _autoResetEventForActionCompleted = new AutoResetEvent(false);
        protected volatile bool _stop = false;
        private ThreadPriority _priority = ThreadPriority.Normal;
        protected readonly List<TWorkItem> _queueWorkItems = new List<TWorkItem>();
        protected readonly object _lockQueueWorkItems = new object();
        /// <summary>
        /// Stops ProcessLoop from being re-entered. In the single-thread model, an action that
        /// calls Put hits this flag, and its item is then taken by the loop that is already
        /// running.
        /// </summary>
        private volatile bool _isRunningProcessLoop = false;
        /// <summary>
        /// Only the single-thread model clears this, while an item's completion is awaited. While
        /// it is false, Put queues items without processing them.
        /// </summary>
        private volatile bool _isActionCompleted = true;
      
        public ActionProcessor(string name, Action<TWorkItem> action)
        {
            _action = action;
            AcceptDataWhenStop = false;
            Name = name;
            ShowDebugInfo = false;
        }
        #endregion

        #region attribute
        public string Name
        {
            get; private set;
        }
        public bool AcceptDataWhenStop
        {
            private get; set;
        }
        public bool IsRunning
        {
            get; private set;
        }
        public bool IsMultiThreadModel
        {
            get; private set;
        }
        /// <summary>
        /// The value is write-only and is applied when the thread is created, so it must be set
        /// before Start.
        /// </summary>
        public ThreadPriority Priority{set {
                _priority=value;
            } 
        }
        public bool ShowDebugInfo
        {
            get; set;
        }
        #endregion

        #region API
        public virtual void Start(bool isMultiThreadModel)
        {
            try{
				LogManager.LogDebug("start ActionProcessor for {0} and isMultiThreadModel={1}", Name, isMultiThreadModel);
                // Items Put before Start are kept, because _stop starts false. The multi-thread
                // loop drains them once its thread runs, while the single-thread model leaves them
                // queued until the next Put or ContinueProcessingAction.
                if(_action == null) return;
                if (IsRunning) 
                { 
                    LogManager.LogError("ActionProcessor {0}: multiple call Start", Name);
                    return; 
                }
                IsMultiThreadModel = isMultiThreadModel;
                IsRunning = true;
                _stop = false;
                _isActionCompleted = true;
                _autoResetEventForActionCompleted.Reset();
                if (IsMultiThreadModel) StartProcessInMultiThreadModel();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        public virtual void Stop(bool destroy)
        {
            try{
				LogManager.LogDebug("stop ActionProcessor for {0} and isMultiThreadModel={1}", Name, IsMultiThreadModel);
                _stop = true;
                // Queued items are discarded without being run. An action that is already
                // executing finishes first, and the loop sees _stop on its next pass.
                lock(_lockQueueWorkItems) { _queueWorkItems.Clear();}
                // Both events are set so that a thread blocked on either wait wakes up and reaches
                // the _stop check.
                if (IsMultiThreadModel) ReleaseWhenStop();
                IsRunning = false;
                if(destroy){
                    _action = null;
                }
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        public void Put(TWorkItem workItem)
        {
			Put(int.MaxValue, workItem, false);
        }
        public void Put(TWorkItem workItem, bool clear)
        {
			Put(int.MaxValue, workItem, clear);
        }
        public void Put(int index, TWorkItem workItem)
        {
        	Put(index, workItem, false);
        }
        public void Put(int index, TWorkItem workItem, bool clear)
        {
            try{
                // After Stop, items are dropped unless AcceptDataWhenStop is true, in which case
                // they stay queued for a later Start.
                if (_stop && !AcceptDataWhenStop) return;
                lock (_lockQueueWorkItems)
                {
                    if(clear) _queueWorkItems.Clear();
                    // The index is clamped: a negative index means the front, and anything at or
                    // beyond Count appends, which is how the int.MaxValue overloads append.
                    if(index < 0) index = 0;
                    if(index < _queueWorkItems.Count) _queueWorkItems.Insert(index, workItem);
                    else _queueWorkItems.Add(workItem); 
                }
            
                if (IsRunning)
                {
                    // The multi-thread model wakes the worker here, while the single-thread model
                    // processes the queue right away on the caller's thread.
                    if (IsMultiThreadModel) ReleaseWaitingForNewAction();
                    else ProcessLoop();
                }
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        public void ContinueProcessingAction()
        {
            try{
                if(ShowDebugInfo) LogManager.LogError("thread continue processing actions in {0}", Name);
                // Setting this lets a paused single-thread ProcessLoop run again. In the
                // multi-thread model, the completed event wakes the worker.
                _isActionCompleted = true;
                if (IsMultiThreadModel) ReleaseWaitingForActionCompleted();
                else ProcessLoop();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        #endregion

        #region internal API/function
		protected virtual void StartProcessInMultiThreadModel()
        {
            try{
                DebugManager.Assert(IsMultiThreadModel);
                Thread thread = new Thread(ProcessLoop);
                thread.Name = Name;
                thread.IsBackground = true;
                thread.Priority = _priority;
                thread.Start();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        protected virtual void ProcessLoop()
        {
            try{
                // Returns at once if a loop is already running or if a paused item is still
                // waiting for ContinueProcessingAction.
                if(_isRunningProcessLoop || !_isActionCompleted) return;
                _isRunningProcessLoop = true;
                while (true)
                {
                    try{
                        if (_stop) { break; }
                        TWorkItem workItem = default(TWorkItem);
                        bool haveWorkItem = false;
                        lock (_lockQueueWorkItems)
                        {
                            if (_queueWorkItems.Count > 0)
                            {
                                workItem = _queueWorkItems[0];
                                _queueWorkItems.RemoveAt(0);
                                haveWorkItem = true;
                            }   
                        }
                        if (haveWorkItem)
                        {
                            // Exceptions from the action are passed to
                            // ExceptionManager.ProcessException here, and the loop carries on with
                            // the next item.
                            try{
                                bool needNotify = workItem is HasCompletedSignal && ((HasCompletedSignal)workItem).IsWaitingCompletedSignal;
                                // The flag is cleared before the action runs and restored if the
                                // action throws, so a failing item does not leave the queue
                                // paused.
                                if(needNotify && !IsMultiThreadModel) _isActionCompleted = false;
                                try{ _action.Invoke(workItem); }
                                catch{ if(needNotify && !IsMultiThreadModel) _isActionCompleted = true; throw; }
                                if (needNotify) 
                                {
                                    if(IsMultiThreadModel) 
                                    {
                                        if (ShowDebugInfo) LogManager.LogError("multi-thread-model waiting for action completed in {0}, id={1}", Name, Thread.CurrentThread.ManagedThreadId);
                                        SetWaitingForActionCompleted();
                                        if (ShowDebugInfo) LogManager.LogError("multi-thread-model released for action completed in {0}, id={1}", Name, Thread.CurrentThread.ManagedThreadId);
                                    } 
                                    else 
                                    {
                                        if (ShowDebugInfo) LogManager.LogError("single-thread-model waiting for action completed in {0}, id={1}", Name, Thread.CurrentThread.ManagedThreadId);
                                        // The single-thread model leaves the loop here, and
                                        // ContinueProcessingAction restarts it from the next item.
                                        break;
                                    }
                                }
                            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
                        }
                        else
                        {
                            if (ShowDebugInfo && IsMultiThreadModel) LogManager.LogError("thread waiting for new data in {0}, id={1}", Name, Thread.CurrentThread.ManagedThreadId);
                            // With an empty queue, the worker thread blocks until Put or Stop
                            // signals it, while a single-thread caller simply returns.
                            if (IsMultiThreadModel) SetWaitingForNewAction();
                            else { break; }
                            if (ShowDebugInfo && IsMultiThreadModel) LogManager.LogError("thread released for new data in {0}", Name);
                        }
                    }catch(Exception ex){ExceptionManager.ProcessException(ex);}
                }
                // The flag is cleared when the loop ends so that a later Put or
                // ContinueProcessingAction can start it again.
                _isRunningProcessLoop = false;
                if (IsMultiThreadModel) LogManager.LogDebug("thread stopped in {0}", Name);
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }

        protected virtual void SetWaitingForNewAction()
        {
            try{
                if (IsMultiThreadModel) _autoResetEventForNewAction.WaitOne();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        protected virtual void ReleaseWaitingForNewAction()
        {
            try{
                if (IsMultiThreadModel) _autoResetEventForNewAction.Set();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        protected virtual void SetWaitingForActionCompleted()
        {
            try{
                if (IsMultiThreadModel) _autoResetEventForActionCompleted.WaitOne();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        protected virtual void ReleaseWaitingForActionCompleted()
        {
            try{
                if (IsMultiThreadModel) _autoResetEventForActionCompleted.Set();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }

        protected virtual void ReleaseWhenStop()
        {
            try{
                ReleaseWaitingForActionCompleted();
                ReleaseWaitingForNewAction();
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
        #endregion
    }
}
