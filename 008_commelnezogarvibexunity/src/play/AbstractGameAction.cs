/*
 * Base class for the game actions the client plays out. Each action carries an ID, table and match
 * numbers, the seat that caused it, a time, a code string, a fake flag and an Args bag for
 * subclasses. Identity is by value: two actions are equal when ID, TableNo, MatchNo and ActionCode
 * match, and the hash mixes the same four fields. This lets an action key a set or dictionary, or
 * serve as an equality comparer itself. GenerateID hands out IDs from a shared counter, offset by
 * seat.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using dorlavex.share;
using dorlavex.share.network;

namespace com.melnezo.garvibex.unity.play
{ 
    public abstract class AbstractGameAction : EqualityComparer<AbstractGameAction>, IEquatable<AbstractGameAction>
    {
        /// <summary>
        /// Shared by all subclasses and all threads, and changed only through Interlocked in
        /// GenerateID.
        /// </summary>
        private static int _idCounter = 0;

        public AbstractGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime, string actionCode)
        {
            ID = id;
            MatchNo = matchNo;
            CausedSeatNo = causedSeatNo;
            ActionTime = actionTime;
            ActionCode = actionCode;
            IsFakeAction = isFakeAction;

            TableNo = tableNo;
        }



        public readonly int ID;

        public readonly string TableNo;

        public readonly string MatchNo;

        public readonly int CausedSeatNo;

        public readonly DateTime ActionTime;

        public readonly string ActionCode;

        /// <summary>
        /// Writable, and left out of equality and the hash, so changing it never changes an
        /// action's identity.
        /// </summary>
        public bool IsFakeAction;

        protected readonly Dictionary<string, object> Args = new Dictionary<string, object>();

        public override int GetHashCode()
        {
            return GetHashCode(ID, TableNo, MatchNo, ActionCode);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AbstractGameAction);
        }

        public bool Equals(AbstractGameAction other)
        {
            if (other == null)
            {
                return false;
            }

            return ID == other.ID &&
                   TableNo == other.TableNo &&
                   MatchNo == other.MatchNo &&
                   ActionCode == other.ActionCode;
        }

        /// <summary>
        /// Comparer form: a null action hashes to -1, and any other action uses its own field-based
        /// hash.
        /// </summary>
        public override int GetHashCode(AbstractGameAction obj)
        {
            if (obj == null)
            {
                return -1;
            }
            return obj.GetHashCode();
        }

        public override bool Equals(AbstractGameAction x, AbstractGameAction y)
        {
            // When x is null the result is true only if y is also null. Otherwise y.Equals(null)
            // hits the null check in Equals(AbstractGameAction) and returns false.
            if (x == null) return (y == null) ? true : y.Equals(x);
            return x.Equals(y);
        }

        /// <summary>
        /// Mixes the values FNV-1 style. Start from the offset basis, then for each argument
        /// multiply by the prime and XOR in its hash, wrapping on overflow. Argument order changes
        /// the result, a null argument counts as 0, and a null array gives 0.
        /// </summary>
        protected int GetHashCode(params object[] args)
        {
            if (args == null)
            {
                return 0;
            }
            const int p = 16777619;
            int hash = unchecked((int)2166136261);
            for (int i = 0; i < args.Length; i += 1)
            {
                hash = (hash * p) ^ (object.ReferenceEquals(null, args[i]) ? 0 : args[i].GetHashCode());
            }

            return hash;
        }

        /// <summary>
        /// Interlocked.Increment returns the new counter value, so the first call returns 1 plus
        /// the seat offset. For example, a third call with seatNo 2 gives 3 + 2 * 1000000 =
        /// 2000003. A negative seat falls back to 5, so a first call with -1 gives 5000001.
        /// </summary>
        public static int GenerateID(int seatNo = 5)
        {
            if (seatNo < 0)
            {
                seatNo = 5;
            }
            return Interlocked.Increment(ref _idCounter) + seatNo * 1000000;
        }
    }
}
