/*
 * Base presenter for UI screens. It records when the screen was woken and, on destroy, dispatches
 * a TrackViewSignalArgs with the user id, screen, game type and start and end times. Subclasses
 * set _screen and may set _gameTypeToTrackAnalytics; with _screen left at None or set to popup,
 * nothing is tracked. It also gives subclasses the MyProfile for their CoreProcessID and helpers
 * that destroy that profile or all profiles, passing exceptions to ExceptionManager.
 */
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common.signal;
using System;
using UnityEngine;
using com.melnezo.garvibex.core.share.signal;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.common.model
{
	public abstract class UICommandPresenter<TView> : CommandPresenter<TView>, IUICommandPresenter
		where TView : IUICommandView
	{
		protected EScreen _screen = EScreen.None;
		protected EGameType _gameTypeToTrackAnalytics = EGameType.ALL;
		private DateTime _startTime;
		private string _userID;

		public UICommandPresenter ()
		{
		}

		public MyProfile MyProfile
		{
			get { return MyProfile.Get(this.CoreProcessID); }
		}

        public override void InitAwake(object sceneData)
        {
            try
            {
                // Taken before base.InitAwake, so the base setup time counts toward the tracked
                // duration.
                _startTime = DateTime.Now;

                base.InitAwake(sceneData);

                if (this.MyProfile != null)
                {
                    // The account code is cached at wake time, so the tracked user id is kept even
                    // if the profile is destroyed before Destroy runs.
                    _userID = this.MyProfile.MyAccountCode;
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

		public override void Destroy()
		{
            try
            {
                // Only real screens are tracked: None means unset and popup is excluded.
                if (_screen != EScreen.None && _screen != EScreen.popup)
                {
                    ////////////////////////////
                    /// Track
                    SignalManager.GetSignal<TrackViewSignalArgs>().Dispatch(false, new TrackViewSignalArgs()
                    {
                        UserID = _userID,
                        Screen = _screen,
                        GameType = _gameTypeToTrackAnalytics,
                        StartTime = _startTime,
                        EndTime = DateTime.Now
                    });
                    ////////////////////////////
                }
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            // Kept outside the try, so a failed tracking dispatch never skips the base cleanup.
            base.Destroy();
		}

		protected virtual void NotifyToScreen (string text, bool center = true)
		{
			this.RunOnUnityThread(() =>
				{

				});
		}

		protected void DestroyAllProfiles()
		{
            try
            {
                // Removes every profile, not only the one for this presenter's CoreProcessID.
                MyProfile.DestroyAll();
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
		}

		protected void DestroyMyProfile()
		{
            try
            {
                MyProfile.Destroy(this.CoreProcessID);
            }
            catch (System.Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
		}
	}
}
