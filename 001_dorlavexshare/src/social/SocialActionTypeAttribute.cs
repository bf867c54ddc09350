/*
 * SocialActionTypeAttribute is an attribute with IsUnique and UseMemCache flags. Its static
 * helpers map a content action type to the social action types tracked for it: GetForActionCount
 * returns the types whose counts are tracked, and GetForActionDone returns the types recorded as
 * done.
 */
using System;

namespace dorlavex.share.social
{
    public class SocialActionTypeAttribute : Attribute
    {
        public readonly bool IsUnique;
        public readonly bool UseMemCache;

        /// <summary>
        /// Both flags default to false, so [SocialActionType] without arguments marks an action as
        /// neither unique nor cached.
        /// </summary>
        public SocialActionTypeAttribute(bool isUnique = false,
            bool useMemCache = false)
        {
            this.IsUnique = isUnique;
            this.UseMemCache = useMemCache;
        }

        /// <summary>
        /// These static arrays are shared by every caller. Writing into a returned array changes
        /// the results of all later calls.
        /// </summary>
        private static readonly ESocialActionType[] AcceptedMemcacheSocialActionTypes =
            new[] { ESocialActionType.Like, ESocialActionType.Comment, ESocialActionType.Share };
        private static readonly ESocialActionType[] AcceptedMemcacheSocialActionTypesForHasDone =
            new[] { ESocialActionType.Like };
        private static readonly ESocialActionType[] None = new ESocialActionType[0];

        /// <summary>
        /// The content types Album, Comment, Photo, Post, Video, Gift and Upgrade get Like, Comment
        /// and Share counts. For example, a Post yields three types, while Like yields the empty
        /// array.
        /// </summary>
        public static ESocialActionType[] GetForActionCount(ESocialActionType action)
        {
            switch (action)
            {
                case ESocialActionType.Album:
                case ESocialActionType.Comment:
                case ESocialActionType.Photo:
                case ESocialActionType.Post:
                case ESocialActionType.Video:
                case ESocialActionType.Gift:
                case ESocialActionType.Upgrade:
                    return AcceptedMemcacheSocialActionTypes;
                default:
                    // An empty array is returned rather than null, so callers can loop over the
                    // result directly.
                    return None;
            }
        }

        /// <summary>
        /// This uses the same content types as GetForActionCount, but only Like is tracked as done.
        /// </summary>
        public static ESocialActionType[] GetForActionDone(ESocialActionType action)
        {
            switch (action)
            {
                case ESocialActionType.Album:
                case ESocialActionType.Comment:
                case ESocialActionType.Photo:
                case ESocialActionType.Post:
                case ESocialActionType.Video:
                case ESocialActionType.Gift:
                case ESocialActionType.Upgrade:
                    return AcceptedMemcacheSocialActionTypesForHasDone;
                default:
                    return None;
            }
        }
    }
}
