/*
 * Holds one social feed activity and fills it from a string-keyed dictionary, with the payload
 * type TData parsed by its own ParseFromDictionary. Each new instance takes a ForeignId from a
 * static counter, which parsing then overwrites with the dictionary's value. Time text gets a
 * trailing Z before parsing so it is read as UTC. The nested Data and RootActivityInfo
 * dictionaries are handed to fresh objects, and TData creation goes through a virtual factory that
 * subclasses can replace.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using com.melnezo.garvibex.core.share.extensions;

namespace dorlavex.share.social
{
    /// <summary>
    /// Represents a Social Feed Activity.
    /// </summary>
    public class SocialFeedActivity<TData> : IJsonDeserializable<SocialFeedActivity<TData>> where TData : IJsonDeserializable<TData>, new()
    {
        /// <summary>
        /// Id of the Social Activity.
        /// </summary>
        public string Id;
        /// <summary>
        /// External id we generated ourselves so we can keep track of uniqueness of the object
        /// to avoid duplicates.
        /// </summary>
        public string ForeignId = Interlocked.Increment(ref _foreignIDCounter).ToString();

        public string Actor;
        public string Verb;
        public string Object;
        public string Target;
        /// <summary>
        /// Time when the Activity happened.
        /// </summary>
        public DateTime? Time = DateTime.UtcNow;
        public IList<string> To;
        public TData Data;
        public SocialFeedRootInfo<TData> RootActivityInfo;

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so each TData has its own
        /// counter. Interlocked.Increment keeps concurrent constructions from sharing a number, and
        /// the first instance for a given TData gets "1".
        /// </summary>
        private static long _foreignIDCounter = 0L;

        public SocialFeedActivity()
        {
        }

        public SocialFeedActivity<TData> ParseFromDictionary(Dictionary<string, object> dic)
        {
            if (dic == null) return null;

            this.Id = dic.GetString("Id", null);
            this.Actor = dic.GetString("Actor", null);
            this.Verb = dic.GetString("Verb", null);
            this.Object = dic.GetString("Object", null);
            this.Target = dic.GetString("Target", null);
            // ForeignId is replaced unconditionally, with null as the fallback, so a parsed
            // activity loses the counter value it received on construction.
            this.ForeignId = dic.GetString("ForeignId", null);
            
            var time = dic.GetString("Time", null);
            // An empty value, or the literal text null in any letter case, gives a null Time
            // instead of a parse attempt.
            if (string.IsNullOrEmpty(time) || time.ToLower() == "null")
            {
                this.Time = null;
            }
            else
            {
                // Appending Z when it is absent makes DateTime.Parse read the text as UTC. A value
                // already ending in z or Z, ignoring trailing spaces, is left alone.
                if (!time.Trim().ToUpper().EndsWith("Z")) time += "Z";
                this.Time = DateTime.Parse(time);
            }

            // The nested Data dictionary, or null when it is absent, goes to a TData from
            // CreateInstance, so what Data holds for a missing key depends on TData's own parser.
            this.Data = (CreateInstance()).ParseFromDictionary(dic.GetObject<Dictionary<string, object>, string, object>("Data", null));
            this.RootActivityInfo = new SocialFeedRootInfo<TData>().ParseFromDictionary(dic.GetObject<Dictionary<string, object>, string, object>("RootActivityInfo", null));

            // Each element of To is converted with Convert.ToString, so numbers in the list become
            // their text form. A missing list leaves To null rather than empty.
            var toList = dic.GetObject<List<object>, string, object>("To", null);
            if (toList == null) this.To = null;
            else
            {
                this.To = new List<string>();
                foreach (var to in toList)
                    this.To.Add(Convert.ToString(to));

            }

            return this;
        }

        /// <summary>
        /// Subclasses can override this to parse Data into a more specific TData.
        /// </summary>
        protected virtual TData CreateInstance()
        {
            return new TData();
        }

        public override string ToString()
        {
            return this.ToStringDebug();
        }

        public string ToStringDebug()
        {
            return string.Format("SocialFeedActivity: id={0}, actor={1}, verb={2}, obj={3}, target={4}, to={5}, foreignID={6}, time={7}, data={8}, rootInfo={9}",
                Id, Actor, Verb, Object, Target, To.ToStringDebug(), ForeignId, Time, Data, RootActivityInfo);
        }
    }
}
