/*
 * Reports through a callback, on a repeating timer, how much storage has built up for profile 0's
 * public user since its stored storage time, capped at the user's storage maximum. Repeat keeps
 * the callback and starts the timer, with a default of 1000 ms. Cancel stops it; with destroy it
 * also drops the callback and the timer, so the instance cannot be restarted.
 */
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common.data;
using System;

namespace com.melnezo.garvibex.unity.common.model
{
	public class ShowStorageCurrentTaskLoop
	{
		private Action<int> _callback;
		private UnityTimer _timer = new UnityTimer("ShowStorageCurrent");
		public ShowStorageCurrentTaskLoop ()
		{
		}

		public void Repeat(Action<int> callback)
		{
			this.Repeat (1000, callback); //1 second
		}

		public void Repeat(int sleepTimeMs, Action<int> callback)
		{
			try
			{
				_callback = callback;
				_timer.Repeat (sleepTimeMs, this.OnLoopTaskProcess);
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

		public void Cancel(bool destroy)
		{
			try
			{
				_timer.Cancel (destroy);

				if (destroy)
				{
					_callback = null;
					_timer = null;
				}
			}
			catch (Exception e)
			{
				ExceptionManager.ProcessException(e);
			}
		}

        private void OnLoopTaskProcess(MyCancellationToken token)
        {
            try
            {
                if (_callback == null)
                    return;

                if (token == null || token.IsCancellationRequested)
                    return;

                UserPublicInfoSubscription u = MyProfile.Get(0).PublicUser;

                int bufferSz = 0;
                DateTime vStorageUpdateTime;
                // If the stored time does not parse, the callback still runs, with 0.
                if (DateTime.TryParse(u.GetValueString(UserPublicInfoSubscription.STORAGE_TIME), out vStorageUpdateTime))
                {
                    DateTime? vNetTime = MyProfile.Get(0).CoreNetworkManager.ServerTime;
                    // Without a known server time this tick reports nothing at all.
                    if (vNetTime.HasValue == false)
                        return;

                    double vStorageUpdateDiffTimeFrom = ((vNetTime.Value - vStorageUpdateTime).TotalHours);
                    int nStorageSpeedMax = u.GetSpeedMax();
                    int nStorageMax = u.GetStorageMax();
                    // Speed times elapsed hours, rounded up, or 0 when no positive time has
                    // passed. Example: speed 100 and 1.5 hours gives 150; with a maximum of 120,
                    // 120 is reported.
                    long nStorageCalc = vStorageUpdateDiffTimeFrom > 0 ? (long)Math.Ceiling(nStorageSpeedMax * vStorageUpdateDiffTimeFrom) : 0;
                    // The result never exceeds nStorageMax, so the cast back to int cannot
                    // overflow.
                    bufferSz = (int)Math.Min(nStorageMax, nStorageCalc);
                }
                _callback(bufferSz);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }
	}
}
