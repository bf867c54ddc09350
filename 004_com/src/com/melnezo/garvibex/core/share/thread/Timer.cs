/*
 * Runs an action once after a delay, or repeatedly with a pause between runs, using one
 * MyCancellationToken per request. Schedule, Repeat and Cancel share a single token field, so
 * starting either kind of run or calling Cancel cancels whatever the timer set up before. The
 * action receives its token and is skipped or stopped once that token is cancelled. Cancellation
 * is only noticed at those checks, so an action that is already running completes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace com.melnezo.garvibex.core.share.thread
{
    // des: schedule & repeat a action
    public class Timer: ITimer
    {
        private readonly string _name;
        private MyCancellationToken _cancellationToken = null;
        protected Timer() {}
		
        public Timer(string name)
        {
            _name = name;
        }

        public void Schedule(int delayedMillis, Action<MyCancellationToken> action)
        {
            try{
                if(_cancellationToken != null) _cancellationToken.Cancel();
                _cancellationToken = null;
                
                // assert: execute action immediately
                if (delayedMillis <= 0)
                {
                    LogManager.LogDebug("start Timer-schedule for {0} in {1}ms", _name, delayedMillis);
                    // A zero or negative delay runs the action synchronously on the caller with a
                    // token that is never stored, so Cancel cannot reach it.
                    action(new MyCancellationToken());
                    LogManager.LogDebug("************ stop Timer-schedule for {0}", _name);
                    return;
                }

                // assert: delayedMillis > 0
                MyCancellationToken cancellationToken = new MyCancellationToken();
                _cancellationToken = cancellationToken;
                LogManager.LogDebug("start Timer-schedule for {0} in {1}ms", _name, delayedMillis);
                // The continuation runs on a thread-pool thread after the delay and checks the
                // token first, so a cancelled schedule does nothing.
                Task.Delay(delayedMillis).ContinueWith(t =>
                {
                    try{
                        if(cancellationToken != null && cancellationToken.IsCancellationRequested == false) action(cancellationToken);
                        // The field is cleared only if no newer Schedule or Repeat has replaced
                        // this token, which keeps their token cancellable.
                        if(cancellationToken == _cancellationToken) _cancellationToken = null;
                        LogManager.LogDebug("************ stop Timer-schedule for {0}", _name);
                    }catch(Exception ex){ExceptionManager.ProcessException(ex);}
                });
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
		
        public void Repeat(int spanMillis, Action<MyCancellationToken> action)
        {
            try
            {
                // This exception is caught below and handed to ExceptionManager.ProcessException,
                // and no loop is started.
                if(spanMillis <= 0) throw new ArgumentException();
                if(_cancellationToken != null) _cancellationToken.Cancel();
                MyCancellationToken cancellationToken = new MyCancellationToken();
                _cancellationToken = cancellationToken;
                
                // LongRunning asks the scheduler for a dedicated thread, since this loop spends
                // its whole life blocking in Thread.Sleep.
                Task.Factory.StartNew(() =>
                {
                    try{
                        LogManager.LogDebug("start Timer-repeat for {0} in every {1}ms", _name, spanMillis);
                        while (true)
                        {
                            if(cancellationToken == null || cancellationToken.IsCancellationRequested == true)
                            {
                                LogManager.LogDebug("************ stop Timer-repeat for {0} because of cancallation", _name);
                                break;
                            }
    
                            action(cancellationToken);
    
                            // The token is checked again after the action, so an action that
                            // cancels its own token ends the loop without a final sleep.
                            if(cancellationToken == null || cancellationToken.IsCancellationRequested == true)
                            {
                                LogManager.LogDebug("************ stop Timer-repeat for {0} because of cancallation", _name);
                                break;
                            }
                            // Each period is the action's run time plus spanMillis. A Cancel
                            // during the sleep takes effect when the sleep ends.
                            Thread.Sleep(spanMillis);
                        }
                    }catch(Exception ex){ExceptionManager.ProcessException(ex);}
                }, TaskCreationOptions.LongRunning);
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }

        public void Cancel(bool destroy = false)
        {
            try{
                LogManager.LogDebug("Cancel timer: {0}", _name);
                if(_cancellationToken != null) _cancellationToken.Cancel();
                _cancellationToken = null;
            }catch(Exception ex){ExceptionManager.ProcessException(ex);}
        }
    }
}
