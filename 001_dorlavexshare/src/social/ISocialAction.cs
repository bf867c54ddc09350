/*
 * Contract for per-ESocialActionType counters: read, set, increment and mark or query an action as
 * done.
 */
namespace dorlavex.share.social
{
	public interface ISocialAction
	{
		void AddActionDone(ESocialActionType actionType);

		int GetActionCount(ESocialActionType actionType);

		bool HasActionDone(ESocialActionType actionType);

		/// <summary>
		/// Omitting value increments by 1.
		/// </summary>
		int IncreaseActionCount(ESocialActionType actionType, int value = 1);

		void SetActionCount(ESocialActionType actionType, int value);
	}
}
