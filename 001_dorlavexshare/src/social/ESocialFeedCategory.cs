/*
 * Feed categories start at 1, so USER is 1, NOTIFICATION 4, 0 unnamed.
 */
namespace dorlavex.share.social
{
    public enum ESocialFeedCategory
    {
        USER = 1,
        FLAT,
        AGGREGATED,
        NOTIFICATION,
    }
}
