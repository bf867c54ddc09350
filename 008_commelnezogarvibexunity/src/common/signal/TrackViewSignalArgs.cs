/*
 * Screen-view record dispatched by UICommandPresenter.Destroy: user, screen, game type, start and
 * end.
 */
using System;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.common.signal
{
	public class TrackViewSignalArgs
	{
		public string UserID;
		public EScreen Screen;
		public EGameType GameType;
		public DateTime StartTime;
		public DateTime EndTime;
	}
}
