/*
 * Models grouped social feed results. There is an aggregate of activities with an actor count and
 * timestamps, a response wrapper holding a result list plus unseen and unread counts, and a
 * notification aggregate that adds read and seen flags. Each type parses itself from a
 * string-keyed dictionary, building nested items through a virtual CreateInstance factory so
 * subclasses can swap the item type, and each offers a multi-line debug dump. RootActivity derives
 * the shared root from the first activity on demand rather than storing it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

// ReSharper disable once CheckNamespace
namespace dorlavex.share.social {
    public class SocialFeedAggregateActivity<TData> : IJsonDeserializable<SocialFeedAggregateActivity<TData>>
        where TData : IJsonDeserializable<TData>, new() {

        public SocialFeedAggregateActivity() {}

        public IList<SocialFeedActivity<TData>> Activities { get; set; }

        public int ActorCount { get; set; }

        public DateTime? CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }

        public string Group { get; set; }

        /// <summary>
        /// Uses only the first activity: its RootActivityInfo if set, otherwise a new root built
        /// from that activity's Id, Actor, Verb, Time and Data. Object, Target and To are not
        /// carried over, and a new object is built on every get.
        /// </summary>
        public SocialFeedRootInfo<TData> RootActivity {
            get {
                if (this.Activities == null || this.Activities.Count <= 0) {
                    return null;
                }

                var tActivity = this.Activities[0];
                // A first entry can be null when its source element in the parsed list was not a
                // dictionary.
                if (tActivity == null) {
                    return null;
                }

                if (tActivity.RootActivityInfo != null) {
                    return tActivity.RootActivityInfo;
                } else {
                    return new SocialFeedRootInfo<TData>() {
                                                               Id = tActivity.Id,
                                                               Actor = tActivity.Actor,
                                                               Verb = tActivity.Verb,
                                                               Time = tActivity.Time,
                                                               Data = tActivity.Data
                                                           };
                }
            }
        }

        public virtual SocialFeedAggregateActivity<TData> ParseFromDictionary(System.Collections.Generic.Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            // A missing ActorCount is stored as int.MinValue, not 0.
            this.ActorCount = dic.GetInt32("ActorCount", int.MinValue);
            this.Group = dic.GetString("Group");
            // Unlike the activity and root-info times, no Z is appended here, so DateTime.Parse
            // reads the text with whatever zone marker it carries. Empty text, or the text null in
            // any case, gives null.
            var tCreatedAt = dic.GetString("CreatedAt");
            if (string.IsNullOrEmpty(tCreatedAt) || tCreatedAt.ToLower() == "null") {
                this.CreatedAt = null;
            } else {
                this.CreatedAt = DateTime.Parse(tCreatedAt);
            }

            // The same local is reused for UpdatedAt, under the same null rules.
            tCreatedAt = dic.GetString("UpdatedAt");
            if (string.IsNullOrEmpty(tCreatedAt) || tCreatedAt.ToLower() == "null") {
                this.UpdatedAt = null;
            } else {
                this.UpdatedAt = DateTime.Parse(tCreatedAt);
            }

            // Every list element is cast with as. An element that is not a Dictionary<string,
            // object> reaches SocialFeedActivity.ParseFromDictionary as null, which returns null,
            // so the list can hold null entries while keeping the source count.
            List<object> liActivities = dic.GetObject<List<object>, string, object>("Activities");
            if (liActivities == null) {
                this.Activities = null;
            } else {
                this.Activities = new List<SocialFeedActivity<TData>>();

                foreach (object o in liActivities) {
                    this.Activities.Add(this.CreateInstance().ParseFromDictionary(o as Dictionary<string, object>));
                }
            }

            return this;
        }

        /// <summary>
        /// Overridable so a subclass can fill Activities with a derived activity type.
        /// </summary>
        protected virtual SocialFeedActivity<TData> CreateInstance() {
            return new SocialFeedActivity<TData>();
        }

        public override string ToString() {
            return this.ToStringDebug();
        }

        /// <summary>
        /// Group is not included in the dump. Each activity is printed on its own line with its
        /// index, starting at 0.
        /// </summary>
        public virtual string ToStringDebug() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("SocialFeedAggregateActivity: actorCount={0}, createdAt={1}, updatedAt={2}", ActorCount, CreatedAt, UpdatedAt));
            if (this.Activities == null) {
                sb.AppendLine("Activities=NULL");
            } else {
                int i = 0;
                foreach (SocialFeedActivity<TData> socialFeedActivity in this.Activities) {
                    sb.AppendLine(string.Format("Activity[{0}]={1}", i++, socialFeedActivity.ToStringDebug()));
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Generic wrapper for a page of feed results of any deserializable T, together with the feed's
    /// duration text and its unseen and unread counts.
    /// </summary>
    public class SocialFeedResponse<T>
        : IJsonDeserializable<SocialFeedResponse<T>>
        where T : IJsonDeserializable<T>, new() {

        public string Duration { get; set; }

        public IEnumerable<T> Results { get; set; }

        public long Unseen { get; set; }

        public long Unread { get; set; }

        public SocialFeedResponse<T> ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            this.Duration = dic.GetString("Duration");
            // Missing counts fall back to long.MinValue rather than 0.
            this.Unseen = dic.GetInt64("Unseen", long.MinValue);
            this.Unread = dic.GetInt64("Unread", long.MinValue);
            List<object> liItems = dic.GetObject<List<object>, string, object>("Results");
            if (liItems == null) {
                this.Results = null;
            } else {
                List<T> liResults = new List<T>();

                foreach (object o in liItems) {
                    // Non-dictionary elements are passed as null to T's parser, so what lands in
                    // Results for them depends on T.
                    liResults.Add(this.CreateInstance().ParseFromDictionary(o as Dictionary<string, object>));
                }
                this.Results = liResults;
            }

            return this;
        }

        protected virtual T CreateInstance() {
            return new T();
        }

        public override string ToString() {
            return this.ToStringDebug();
        }

        public string ToStringDebug() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("SocialFeedResponse: duration={0}, unRead={1}, unSeen={2}", Duration, Unread, Unseen));
            if (this.Results == null) {
                sb.AppendLine("Results=NULL");
            } else {
                int i = 0;
                foreach (T result in this.Results) {
                    sb.AppendLine(string.Format("Results[{0}]={1}", i++, result));
                }
            }

            return sb.ToString();
        }
    }

    /// <summary>
    /// Adds the IsRead and IsSeen flags to the aggregate; everything else is parsed by the base
    /// class.
    /// </summary>
    public class SocialFeedNotificationActivity<TData> : SocialFeedAggregateActivity<TData>, IJsonDeserializable<SocialFeedNotificationActivity<TData>>
        where TData : IJsonDeserializable<TData>, new() {

        public SocialFeedNotificationActivity() { }

        public bool IsRead { get; set; }

        public bool IsSeen { get; set; }


        /// <summary>
        /// This hides the base ParseFromDictionary instead of overriding it. A call through a
        /// SocialFeedAggregateActivity reference, or through its interface, parses only the base
        /// fields and leaves both flags false.
        /// </summary>
        public SocialFeedNotificationActivity<TData> ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            if (base.ParseFromDictionary(dic) == null) {
                return null;
            }

            this.IsRead = dic.GetBool("IsRead");
            this.IsSeen = dic.GetBool("IsSeen");

            return this;
        }

        public override string ToString() {
            return this.ToStringDebug();
        }

        /// <summary>
        /// Replaces the base dump, so the header shows only the two flags. Actor count and
        /// timestamps are not printed, and activities are indented with two tabs.
        /// </summary>
        public override string ToStringDebug() {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("SocialFeedNotificationActivity: isRead={0}, isSeen={1}", this.IsRead, this.IsSeen));
            if (this.Activities == null) {
                sb.AppendLine("\t\tActivities=NULL");
            } else {
                int i = 0;
                foreach (SocialFeedActivity<TData> socialFeedActivity in this.Activities) {
                    sb.AppendLine(string.Format("\t\tActivity[{0}]={1}", i++, socialFeedActivity.ToStringDebug()));
                }
            }

            return sb.ToString();
        }
    }
}
