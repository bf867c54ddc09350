namespace dorlavex.share.social
{
    public enum ESocialActionType
    {
        /// <summary>
        /// Members without the attribute carry no counter or notification settings.
        /// </summary>
        None,
        View,
        /// <summary>
        /// Likes are counted and notified; comments and shares are notified but not counted.
        /// </summary>
        [SocialActionType(hasCounter: true, notifiable: true)]
        Like,
        [SocialActionType(hasCounter: false, notifiable: true)]
        Comment,
        Alert,
        Photo,
        Post,
        Avatar,
        [SocialActionType(hasCounter: false, notifiable: true)]
        Share,
        Video,
        Friend,
        Gift,
        Love,
        Album,
        Upgrade,

        /// <summary>
        /// Set apart from the sequential members so new action kinds can be appended below it
        /// without colliding.
        /// </summary>
        Combined = 1000
    }
}
