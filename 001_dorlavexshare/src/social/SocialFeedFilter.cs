namespace dorlavex.share.social
{
    /// <summary>
    /// The filter of SocialFeedActivityGetOptions; no filter is defined yet, so it narrows nothing.
    /// </summary>
    public class SocialFeedFilter
    {
    }
}
