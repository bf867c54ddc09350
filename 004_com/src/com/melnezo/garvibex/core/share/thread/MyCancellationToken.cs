using System;

namespace com.melnezo.garvibex.core.share.thread
{
	// des: use for schedule Action by custom Timer, woraround because Action don't support cancellation
	// cancel(): client use to cancel a schedule action
	// IsCancellationRequested: indicate if schedule action should be executed before call @action
	public class MyCancellationToken
	{
		/// <summary>
		/// Polled by scheduled and repeating actions; once set it is never reset.
		/// </summary>
		public bool IsCancellationRequested
		{
			get; private set;
		}
		public void Cancel()
		{
			IsCancellationRequested = true;
		}
	}
}
