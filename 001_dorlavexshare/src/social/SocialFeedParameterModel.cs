/*
 * Plain parameter and result holders for feed requests: a follower link between two feeds, paging
 * options for reading activities, and a marker describing which activities to flag as read or
 * seen. None of them parse or serialize themselves; they only carry values and print them for
 * debugging.
 */
using System;
using System.Linq;
using com.melnezo.garvibex.core.share.extensions;

// ReSharper disable once CheckNamespace
namespace dorlavex.share.social {
    /// <summary>
    /// CreatedAt and UpdatedAt are non-nullable, so an unset follower shows DateTime.MinValue.
    /// </summary>
    public class SocialFeedFollower {
        public string FeedID { get; set; }

        public string TargetID { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        public override string ToString() {
            return ToStringDebug();
        }

        public string ToStringDebug() {
            return string.Format(
                                 "SocialFeedFollower: feedID={0}, targetID={1}, createdAt={2}, updatedAt={3}"
                                 , this.FeedID
                                 , this.TargetID
                                 , this.CreatedAt
                                 , this.UpdatedAt
                                );
        }
    }

    public class SocialFeedActivityGetOptions {
        /// <summary>
        /// By default a read starts at offset 0 and asks for 20 activities, with no filter or
        /// marker.
        /// </summary>
        public int StartOffset = 0;
        public int Count = 20;
        public SocialFeedFilter Filter = null;
        public SocialFeedActivityMarker Marker = null;

        public override string ToString() {
            return "{" + string.Format("start={0}, count={1}, filter={2}, marker={3}"
                                       , this.StartOffset
                                       , this.Count
                                       , this.Filter
                                       , this.Marker
                                      ) + "}";
        }
    }

    public class SocialFeedActivityMarker {
        /// <summary>
        /// The flags cover every activity at once. The id arrays name individual activities and
        /// start out null.
        /// </summary>
        public bool AllRead = false;
        public bool AllSeen = false;
        public string[] ReadActivityIDs;
        public string[] SeenActivityIDs;

        public override string ToString() {
            return "{" + string.Format("allRead={0}, allSeen={1}, readActivityIDs={2}, seenActivityIDs={3}"
                                       , this.AllRead
                                       , this.AllSeen
                                       , this.ReadActivityIDs.ToStringDebug()
                                       , this.SeenActivityIDs.ToStringDebug()
                                      ) + "}";
        }
    }
}
