/*
 * Game action with code "PX" holding a list of MatchResult entries and the time a new match
 * starts. The list reference is stored as given, so later changes to that list show through this
 * action.
 */
using dorlavex.share;
using com.melnezo.garvibex.core.client.network;
using System;
using System.Collections.Generic;

namespace com.melnezo.garvibex.unity.play
{
    public class EndMatchGameAction : AbstractGameAction
    {

        public EndMatchGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            List<MatchResult> result, DateTime timeStartNewMatch)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "PX")
        {
            Result = result;
            TimeStartNewMatch = timeStartNewMatch;
        }

        public readonly List<MatchResult> Result;
        public readonly DateTime TimeStartNewMatch;
    }
}
