/*
 * Social action kinds; Like, Comment and Share carry SocialActionType attributes, all with
 * useMemCache, only Like unique.
 */
namespace dorlavex.share.social
{
    public enum ESocialActionType
    {
        None,
        View,
        [SocialActionType(isUnique: true, useMemCache: true)]
        Like,
        [SocialActionType(isUnique: false, useMemCache: true)]
        Comment,
        Alert,
        Photo,
        Post,
        Avatar,
        [SocialActionType(isUnique: false, useMemCache: true)]
        Share,
        Video,
        Friend,
        Gift,
        Love,
        Album,
        Upgrade,

        /// <summary>
        /// Combined is 1000, well apart from the sequential values 0 to 14 above.
        /// </summary>
        Combined = 1000
    }
}
