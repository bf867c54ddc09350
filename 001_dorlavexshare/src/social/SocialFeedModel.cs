/*
 * Holds the shared feed building blocks. These are the lightweight SocialFeedData payload, the
 * generic SocialFeedRootInfo that wraps an id, actor, verb, time and payload, and extension
 * helpers that turn categories and action types into the text codes used for verbs and feed slugs.
 * Both data types parse themselves from a string-keyed dictionary and write a dictionary with the
 * same keys for serialization. ToLiteData and ToFullData convert root info between the plain
 * payload and the action-count payload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share;

// ReSharper disable once CheckNamespace
namespace dorlavex.share.social {
    public static class Extensions {
        /// <summary>
        /// Maps each of the four known categories to its lowercase code. Any other value, such as
        /// one cast from an undefined number, throws.
        /// </summary>
        public static string GetCode(this ESocialFeedCategory feedCategory) {
            switch (feedCategory) {
                case ESocialFeedCategory.AGGREGATED:
                    return "aggregated";
                case ESocialFeedCategory.FLAT:
                    return "flat";
                case ESocialFeedCategory.NOTIFICATION:
                    return "notification";
                case ESocialFeedCategory.USER:
                    return "user";
                default:
                    throw new Exception("MY ERROR: undefined feed category");
            }
        }

        /// <summary>
        /// The verb is the enum member name in lowercase, so Like becomes "like".
        /// </summary>
        public static string ToVerb(this ESocialActionType actionType) {
            return actionType.ToString().ToLower();
        }

        /// <summary>
        /// Scans every enum value and compares its verb exactly, case included. So "like" gives
        /// Like, while "Like" or null gives None.
        /// </summary>
        public static ESocialActionType ToAction(this string verb) {
            foreach (ESocialActionType t in Enum.GetValues(typeof (ESocialActionType))) {
                if (t.ToVerb() == verb) {
                    return t;
                }
            }

            return ESocialActionType.None;
        }

        /// <summary>
        /// Data is assigned by reference, so the result shares the same payload object, now typed
        /// as SocialFeedData; its counters still exist on that object.
        /// </summary>
        public static SocialFeedRootInfo<SocialFeedData> ToLiteData(this SocialFeedRootInfo<SocialFeedDataWithActionCount> sfi) {
            return new SocialFeedRootInfo<SocialFeedData>() {
                                                                Actor = sfi.Actor,
                                                                Data = sfi.Data,
                                                                Id = sfi.Id,
                                                                Time = sfi.Time,
                                                                Verb = sfi.Verb
                                                            };
        }

        /// <summary>
        /// Builds a new payload from the six plain fields only, so ActionCount, ActionDone and
        /// LikeAlso start empty even if the source payload was already the full type.
        /// </summary>
        public static SocialFeedRootInfo<SocialFeedDataWithActionCount> ToFullData(this SocialFeedRootInfo<SocialFeedData> sfi) {
            return new SocialFeedRootInfo<SocialFeedDataWithActionCount>() {
                                                                               Actor = sfi.Actor,
                                                                               Data =
                                                                                   new SocialFeedDataWithActionCount() {
                                                                                                                           ActorName = sfi.Data.ActorName,
                                                                                                                           Avatar = sfi.Data.Avatar,
                                                                                                                           Link = sfi.Data.Link,
                                                                                                                           Object = sfi.Data.Object,
                                                                                                                           Tag = sfi.Data.Tag,
                                                                                                                           Text = sfi.Data.Text
                                                                                                                       },
                                                                               Id = sfi.Id,
                                                                               Time = sfi.Time,
                                                                               Verb = sfi.Verb
                                                                           };
        }

        /// <summary>
        /// These three action types are the ones the feed-slug helpers below assert on.
        /// </summary>
        public static readonly List<ESocialActionType> AcceptedActionTypeForFeedSlug = new List<ESocialActionType>() {
                                                                                                                         ESocialActionType.Like,
                                                                                                                         ESocialActionType.Comment,
                                                                                                                         ESocialActionType.Friend
                                                                                                                     };

        /// <summary>
        /// Debug.Assert is compiled only in debug builds, so other action types pass through
        /// silently in release. For actor "a1" and Like, the slug is "a1-like".
        /// </summary>
        public static string GetFeedSlug(this ESocialActionType actionType, string actorID) {
            Debug.Assert(AcceptedActionTypeForFeedSlug.Contains(actionType));
            return string.Format("{0}-{1}", actorID, actionType.ToVerb());
        }

        /// <summary>
        /// The category code is added as a prefix followed by a colon, so FLAT, actor "a1" and
        /// Comment give "flat:a1-comment".
        /// </summary>
        public static string GetFeedSlug(this ESocialActionType actionType, ESocialFeedCategory category, string actorID) {
            Debug.Assert(AcceptedActionTypeForFeedSlug.Contains(actionType));
            return string.Format("{0}:{1}-{2}", category.GetCode(), actorID, actionType.ToVerb());
        }
    }


    /// <summary>
    /// Time starts at the current UTC time on construction, but parsing replaces it.
    /// </summary>
    public class SocialFeedRootInfo<TData> : IJsonDeserializable<SocialFeedRootInfo<TData>>, IJsonSerializable where TData : IJsonDeserializable<TData>, new() {
        public string Id;
        public string Actor;
        public string Verb;
        public DateTime? Time = DateTime.UtcNow;
        public TData Data;

        public SocialFeedRootInfo<TData> ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            this.Id = dic.GetString("Id");
            this.Actor = dic.GetString("Actor");
            this.Verb = dic.GetString("Verb");

            // Same rules as the activity time: empty text or the text null gives null; otherwise a
            // Z is added when missing so the value is read as UTC.
            var tTims = dic.GetString("Time");
            if (string.IsNullOrEmpty(tTims) || tTims.ToLower() == "null") {
                this.Time = null;
            } else {
                if (!tTims.Trim().ToUpper().EndsWith("Z")) {
                    tTims = tTims + "Z";
                }

                this.Time = DateTime.Parse(tTims);
            }

            this.Data = this.CreateInstance().ParseFromDictionary(dic.GetObject<Dictionary<string, object>, string, object>("Data"));
            
            return this;
        }

        /// <summary>
        /// Time is written with the ToUTCString extension or as null. Data is serialized
        /// recursively when it implements IJsonSerializable and is otherwise placed as the raw
        /// object.
        /// </summary>
        public object ToSerializableObject() {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("Id", this.Id);
            data.Add("Actor", this.Actor);
            data.Add("Verb", this.Verb);
            data.Add("Time", this.Time.HasValue ? this.Time.Value.ToUTCString() : null);

            data.Add("Data", this.Data is IJsonSerializable ? ((IJsonSerializable)this.Data).ToSerializableObject() : this.Data);
            
            return data;
        }

        /// <summary>
        /// Overridable hook for choosing the concrete TData that receives the nested Data
        /// dictionary.
        /// </summary>
        protected virtual TData CreateInstance() {
            return new TData();
        }

        public override string ToString() {
            return this.ToStringDebug();
        }

        public string ToStringDebug() {
            return string.Format("SocialFeedRootInfo: id={0}, actor={1}, verb={2}, time={3}, data={4}", this.Id, this.Actor, this.Verb, this.Time, this.Data);
        }
    }

    public class SocialFeedData : IJsonDeserializable<SocialFeedData>, IJsonSerializable {
        public string ActorName = null;
        public string Avatar = null;
        public string Text = null;
        public string Link = null;
        public string Tag = null;
        public string Object = null;

        public virtual SocialFeedData ParseFromDictionary(Dictionary<string, object> dic) {
            if (dic == null) {
                return null;
            }

            this.ActorName = dic.GetString("ActorName");
            this.Avatar = dic.GetString("Avatar");
            this.Text = dic.GetString("Text");
            this.Link = dic.GetString("Link");
            this.Tag = dic.GetString("Tag");

            this.Object = dic.GetString("Object");

            return this;
        }

        /// <summary>
        /// Writes the same six keys that ParseFromDictionary reads, so its output uses the layout
        /// the parser expects.
        /// </summary>
        public object ToSerializableObject() {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("ActorName", this.ActorName);
            data.Add("Avatar", this.Avatar);
            data.Add("Text", this.Text);
            data.Add("Link", this.Link);
            data.Add("Tag", this.Tag);
            data.Add("Object", this.Object);

            return data;
        }

        /// <summary>
        /// Copies the six fields from another payload into this one. A null source returns null and
        /// leaves this instance unchanged.
        /// </summary>
        public virtual SocialFeedData Parse(SocialFeedData org) {
            if (org == null) {
                return null;
            }

            this.ActorName = org.ActorName;
            this.Avatar = org.Avatar;
            this.Text = org.Text;
            this.Link = org.Link;
            this.Tag = org.Tag;
            this.Object = org.Object;

            return this;
        }

        public override string ToString() {
            return this.ToStringDebug();
        }

        public virtual string ToStringDebug() {
            return string.Format("[ActorName={0}, Text={1}, Link={2}, Tag={3}, Avatar={4}, Object={5}]", this.ActorName, this.Text, this.Link, this.Tag, this.Avatar, this.Object);
        }
    }
}
