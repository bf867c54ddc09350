/*
 * Turns pipe-separated text into account records, each holding an ID and a name and deriving
 * IsMale from the parity of the ID's hash code. ParseAccount builds one account from the first
 * part as the ID and an optional second part as the name. ParseAccountList reads the parts as
 * alternating ID and name pairs. Both parsers return null on empty input, on too few parts or on
 * any exception, which they first pass to ExceptionManager.
 */
namespace com.melnezo.garvibex.unity.play
{
    using System;
    using System.Collections.Generic;
    using dorlavex.share;
    using com.melnezo.garvibex.core.share;
    using common;
    using common.data;
    using common.model;
    using core.client.network;
    using core.client.unity;
    using core.client.unity.extensions;
    using core.client.unity.threading;
    using core.share;
    using core.share.extensions;
    using core.share.thread;
    using signal;
    using widgets.dialog;
    using widgets.panel;
    using widgets.tooltip;

    using TextAsset = UnityEngine.TextAsset;
    using Object = UnityEngine.Object;

    public class AccountData
    {
        public readonly string AccountID;
        public readonly string AccountName;
        public readonly bool IsMale;

        public AccountData(string accountID, string accountName)
        {
            AccountID = accountID;
            AccountName = accountName;
            long i = 0;
            try
            {
                if (!string.IsNullOrEmpty(accountID))
                {
                    i = accountID.GetHashCode();
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            // A null or empty ID leaves i at 0 and so gives true, while a negative odd hash leaves
            // a remainder of -1, which gives false like any odd value.
            IsMale = i % 2 == 0;
        }

        public static AccountData ParseAccount(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }

                string[] parts = Definition.SplitEx(data, "|");
                if (parts == null || parts.Length <= 0)
                {
                    return null;
                }

                // Parts after the second are ignored, and a single part gives an account whose
                // name is null.
                return new AccountData(parts[0], (parts.Length > 1 ? parts[1] : null));
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

        public static List<AccountData> ParseAccountList(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    return null;
                }

                string[] parts = Definition.SplitEx(data, "|");
                if (parts == null || parts.Length < 2)
                {
                    return null;
                }

                List<AccountData> result = new List<AccountData>();
                int i = 0;
                while (i < parts.Length)
                {
                    // C# evaluates arguments left to right, so parts [a, Ann, b, Bob] give
                    // accounts (a, Ann) and (b, Bob). An odd count reads past the end of the
                    // array, and the catch then returns null for the whole list.
                    result.Add(new AccountData(parts[i++], parts[i++]));
                }
                return result;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
                return null;
            }
        }

    }

}
