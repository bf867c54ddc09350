// Stand-in for the I2 Localization plug-in (LocalizationManager, Localize, ScriptLocalization): one
// built-in English text per term the project names; any other term reads as its last segment with
// spaces for underscores ("Home_Stage3" -> "Stage 3").
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static readonly Dictionary<string, string> s_English = new Dictionary<string, string>
        {
            ["Button_Play"] = "Play", ["Button_Play_Again"] = "Play Again", ["Button_PlayOnline"] = "Play Online",
            ["Button_Replay"] = "Replay", ["Home_AccountName_Guest"] = "Guest", ["Home_Exp"] = "Exp: {0}",
            ["Home_FavoriteMatch"] = "Favorite match: {0}", ["Home_Level"] = "Level {0}", ["Home_RecentMatch"] = "Recent match: {0}",
            ["Match_Info"] = "Server {0} - Room {1} - Table {2} - Bet {3} - {4} - Match {5}",
            ["Match_Table_Info"] = "Server {0} - Room {1} - Table {2} - Bet {3}",
            ["MatchResult_Congratulation_Complete"] = "Congratulations! Stage complete", ["MatchResult_YourBest"] = "Your best: {0}",
            ["MatchType_Clan"] = "Clan", ["MatchType_FreeForAll"] = "Free for all", ["MatchType_Offline"] = "Offline",
            ["MatchType_SideBySide"] = "Side by side",
        };

        public static string GetTermTranslation(string Term)
        {
            if (string.IsNullOrEmpty(Term)) return Term;
            if (s_English.TryGetValue(Term, out var text)) return text;
            // An unlisted term gets text from its name: "Menu/Home_StageSelect" keeps
            // "Home_StageSelect", drops up to the first underscore to give "StageSelect", and the
            // regex splits before a capital or digit after a lower-case letter: "Stage Select";
            // the real manager reads terms from its language sources and invents no text.
            var last = Term.Substring(Term.LastIndexOf('/') + 1);
            last = last.Substring(last.IndexOf('_') + 1).Replace('_', ' ');
            return Regex.Replace(last, "(?<=[a-z])(?=[A-Z0-9])", " ");
        }
    }

    /// <summary>Shows its term's text on the UILabel or TMP text of its GameObject.</summary>
    public class Localize : MonoBehaviour
    {
        public string Term;

        public void SetTerm(string primary)
        {
            Term = primary;
            OnLocalize();
        }

        private void Start() { OnLocalize(); }

        private void OnLocalize()
        {
            if (string.IsNullOrEmpty(Term)) return;
            var text = LocalizationManager.GetTermTranslation(Term);
            // Only a UILabel or TMP text here gets the text; the real component drives many kinds
            // of target and relocalizes on language change.
            var label = GetComponent<UILabel>();
            if (label != null) label.text = text;
            var tmp = GetComponent<TMPro.TMP_Text>();
            if (tmp != null) tmp.text = text;
        }
    }

    public static class ScriptLocalization
    {
        public static string Button_Play { get { return LocalizationManager.GetTermTranslation("Button_Play"); } }
        public static string Button_Play_Again { get { return LocalizationManager.GetTermTranslation("Button_Play_Again"); } }
        public static string Button_PlayOnline { get { return LocalizationManager.GetTermTranslation("Button_PlayOnline"); } }
        public static string Button_Replay { get { return LocalizationManager.GetTermTranslation("Button_Replay"); } }
        public static string Home_AccountName_Guest { get { return LocalizationManager.GetTermTranslation("Home_AccountName_Guest"); } }
        public static string Home_Exp { get { return LocalizationManager.GetTermTranslation("Home_Exp"); } }
        public static string Home_FavoriteMatch { get { return LocalizationManager.GetTermTranslation("Home_FavoriteMatch"); } }
        public static string Home_Level { get { return LocalizationManager.GetTermTranslation("Home_Level"); } }
        public static string Home_RecentMatch { get { return LocalizationManager.GetTermTranslation("Home_RecentMatch"); } }
        public static string Match_Info { get { return LocalizationManager.GetTermTranslation("Match_Info"); } }
        public static string Match_Table_Info { get { return LocalizationManager.GetTermTranslation("Match_Table_Info"); } }
        public static string MatchResult_Congratulation_Complete { get { return LocalizationManager.GetTermTranslation("MatchResult_Congratulation_Complete"); } }
        public static string MatchResult_YourBest { get { return LocalizationManager.GetTermTranslation("MatchResult_YourBest"); } }
        public static string MatchType_Clan { get { return LocalizationManager.GetTermTranslation("MatchType_Clan"); } }
        public static string MatchType_FreeForAll { get { return LocalizationManager.GetTermTranslation("MatchType_FreeForAll"); } }
        public static string MatchType_Offline { get { return LocalizationManager.GetTermTranslation("MatchType_Offline"); } }
        public static string MatchType_SideBySide { get { return LocalizationManager.GetTermTranslation("MatchType_SideBySide"); } }
    }
}
