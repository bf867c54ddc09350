/*
 * Implements ITimer with coroutines on the UnityThread component and keeps at most one pending
 * schedule or repeat. Schedule, Repeat and Cancel called off the Unity thread post themselves
 * again through UnityThread.Run and return at once, so their effect waits for a later Update.
 * Schedule and Repeat cancel the previous job first, then create a fresh MyCancellationToken that
 * the coroutine checks before calling the action. Cancel flags that token and stops the coroutine.
 */
using System;
using System.Collections;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.thread;
using UnityEngine;

namespace com.melnezo.garvibex.core.client.unity.threading
{
    public class UnityTimer : ITimer
    {
        private readonly string _name;
        private bool _debug;
        /// <summary>
        /// Queue key for UnityThread.Run. All calls this timer posts again share one FIFO queue, so
        /// they run in the order posted.
        /// </summary>
        private readonly object _objUnityThread = new object();

        #region Private variables

        /// <summary>
        /// Token of the current job; null when nothing is pending.
        /// </summary>
        private MyCancellationToken
            _cancellationToken = null; // Request to gracefully terminate the thread job if it is needed

        private Coroutine _coroutine = null;

        #endregion Private variables

        #region Constructors

        public UnityTimer(string name, bool debug = false)
        {
            _name = name;
            _debug = debug;
        }

        #endregion Constructors

        /// <summary>
        /// A delay of zero or less runs the action at once on the Unity thread, with a token
        /// nothing else holds, and starts no coroutine.
        /// </summary>
        public void Schedule(int delayedMillis, Action<MyCancellationToken> action)
        {
            try
            {
                if (!UnityThread.IsOnUnityThread())
                {
                    RunOnUnityThread(() => { Schedule(delayedMillis, action); });
                    return;
                }
                LogManager.LogDebug("Schedule UnityTimer {0} in {1}ms on UnityThread={2}", _name, delayedMillis,
                    UnityThread.IsOnUnityThread());
                // Already on the Unity thread here, so the previous job is cancelled at once,
                // before the new one starts.
                Cancel(true);
                if (delayedMillis <= 0)
                {
                    action(new MyCancellationToken());
                    return;
                }
                // Each job gets its own token, so cancelling the old job cannot flag the new one.
                var cancellationToken = new MyCancellationToken();
                _cancellationToken = cancellationToken;
                LogManager.LogDebug("start UnityTimer-schedule for {0} in {1}ms", _name, delayedMillis);
                _coroutine = UnityThread.StartCoroutineNow(DelayedCall(delayedMillis, action, cancellationToken,
                    "UnityTimer-schedule"));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public void Repeat(int spanMillis, Action<MyCancellationToken> action)
        {
            try
            {
                // The exception is caught below and passed to ExceptionManager rather than thrown
                // to the caller. It is checked before the thread hop, so it is reported on the
                // caller's thread.
                if (spanMillis <= 0) throw new ArgumentException();
                if (!UnityThread.IsOnUnityThread())
                {
                    RunOnUnityThread(() => { Repeat(spanMillis, action); });
                    return;
                }
                Cancel(true);
                var cancellationToken = new MyCancellationToken();
                _cancellationToken = cancellationToken;
                LogManager.LogDebug("start UnityTimer-repeat for {0} in every {1}ms", _name, spanMillis);
                _coroutine = UnityThread.StartCoroutineNow(RepeatedCall(spanMillis, action, cancellationToken,
                    "UnityTimer-repeat"));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// destroy is only passed along when the call is posted again; it has no other effect.
        /// </summary>
        public void Cancel(bool destroy = false)
        {
            try
            {
                if (!UnityThread.IsOnUnityThread())
                {
                    RunOnUnityThread(() => { Cancel(destroy); });
                    return;
                }
                // The token is flagged before the coroutine is stopped, so a coroutine that stays
                // alive still skips the action.
                if (_cancellationToken != null) _cancellationToken.Cancel();
                _cancellationToken = null;
                try
                {
                    if (_coroutine != null) UnityThread.StopCoroutineNow(_coroutine);
                }
                catch (Exception) { }
                _coroutine = null;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// The token is checked after the wait, so a Cancel during the delay prevents the call. The
        /// action also gets the token to check for itself.
        /// </summary>
        private IEnumerator DelayedCall(int milliseconds, Action<MyCancellationToken> action, MyCancellationToken token,
            string text)
        {
            if (milliseconds > 0)
                yield return new WaitForSeconds(milliseconds.ToSeconds());
            if (token != null && !token.IsCancellationRequested)
            {
                try
                {
                    action(token);
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }
            }
            LogManager.LogDebug("************ stop {0} for {1}", text, _name);
            yield break;
        }

        /// <summary>
        /// The first call is immediate, and each later call waits the span after the previous call
        /// returns. With 500 ms, calls come at about 0, 0.5 s and 1 s, each plus the action's own
        /// run time. Checking the token after each call ends the loop without a further wait when
        /// the action cancels its own token.
        /// </summary>
        private IEnumerator RepeatedCall(int milliseconds, Action<MyCancellationToken> action,
            MyCancellationToken token, string text)
        {
            float seconds = milliseconds.ToSeconds();
            while (true)
            {
                if (token == null || token.IsCancellationRequested)
                {
                    break;
                }
                try
                {
                    action(token);
                }
                catch (Exception e)
                {
                    ExceptionManager.ProcessException(e);
                }

                if (token == null || token.IsCancellationRequested)
                {
                    break;
                }
                yield return new WaitForSeconds(seconds);
            }
            LogManager.LogDebug("************ stop {0} for {1}", text, _name);
            yield break;
        }

        private void RunOnUnityThread(Action action)
        {
            UnityThread.Run(_objUnityThread, action);
        }
    }
}
