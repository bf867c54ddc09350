// Stand-in for the Unity player's host side: starts scene "App" with the master server URL it is
// given, runs frames (in game time or in real time), and gives the screen as text (scene name,
// visible labels, open dialogs) and the clickable handlers a scene or prefab would wire to its
// buttons, with click and type as the only input.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.widgets.dialog;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityPlayer
{
    public sealed class PlayerOptions
    {
        /// <summary>Master server URL (CMyGlobalData.Server_strMasterServerUrl_Real); null keeps the game's.</summary>
        public string MasterUrl;
        /// <summary>Folder for PlayerPrefs (Application.persistentDataPath); null keeps the default.</summary>
        public string DataPath;
        /// <summary>The game's errors and caught exceptions (LogManager) go to stderr, as to Unity's player log.</summary>
        public bool Log;
    }

    /// <summary>A handler a scene or prefab would wire to a button, or a toggle.</summary>
    public sealed class Clickable
    {
        public int Number;
        public string Name;
        public Component Target;
        public MethodInfo Method;

        public override string ToString() { return Number + ". " + Name; }
    }

    public sealed class Player
    {
        /// <summary>Handler names a scene wires to buttons (On…Click/On…Clicked, myClick, OnItemClick,
        /// the Shop's tabs); not those the code itself calls, nor the settings handlers wired to the
        /// toggles, nor the server row's, wired to its change button (a UIEventTrigger).</summary>
        private static readonly Regex HandlerName = new Regex("^[A-Za-z0-9]*Click(ed)?$");
        private static readonly HashSet<string> Wired = new HashSet<string> { "ShopView.OnShowBuyCharacter", "ShopView.OnShowBuyGold" };
        private static readonly HashSet<string> NotWired = new HashSet<string>
        {
            "MagicItemTemplate.OnItemClicked", "SettingController.OnButtonMusicClick", "SettingController.OnButtonMusicSounds",
            "SeverItemTemplate.OnClicked",
        };

        private static bool s_Logging;
        private readonly Stopwatch _clock = Stopwatch.StartNew();
        private double _lastFrame;
        private string _lastHead;
        private Dictionary<string, string> _lastLabels = new Dictionary<string, string>();

        public PlayerOptions Options { get; private set; }

        private Player(PlayerOptions options) { Options = options; }

        /// <summary>Starts afresh: the engine is reset and scene "App" is loaded in the first frame,
        /// which goes on to Home by itself.</summary>
        public static Player Start(PlayerOptions options = null)
        {
            options = options ?? new PlayerOptions();
            StubEngine.Reset();
            if (options.DataPath != null) Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, options.DataPath);
            if (options.MasterUrl != null) CMyGlobalData.Server_strMasterServerUrl_Real = options.MasterUrl;
            StubEngine.Placeholders = true;
            StubEngine.BuildScene = Scenes.Build;
            StubEngine.ResourceLoader = Scenes.LoadResource;
            StubEngine.PlaceholderComponentAdded = Scenes.WireInput;
            if (options.Log && !s_Logging)
            {
                s_Logging = true;
                com.melnezo.garvibex.core.share.LogManager.OnLogged += (level, sub, time, color, text, trace) =>
                {
                    if (level == com.melnezo.garvibex.core.share.LogManager.ELogLevel.EXCEPTION || level == com.melnezo.garvibex.core.share.LogManager.ELogLevel.ERROR)
                        Console.Error.WriteLine("[" + level + "] " + text + (level == com.melnezo.garvibex.core.share.LogManager.ELogLevel.EXCEPTION ? Environment.NewLine + trace : ""));
                };
            }
            var player = new Player(options);
            SceneManager.LoadScene("App");
            player.RunFrames(1);
            return player;
        }

        public string CurrentScene { get { return SceneManager.GetActiveScene().name; } }

        public bool QuitRequested { get { return StubEngine.QuitRequested; } }

        /// <summary>Frames in game time, deltaTime seconds each, as fast as they run.</summary>
        public void RunFrames(int count, float deltaTime = 1f / 60f)
        {
            StubEngine.RunFrames(count, deltaTime);
            _lastFrame = _clock.Elapsed.TotalSeconds;
        }

        /// <summary>One frame in real time: deltaTime is the time since the last frame (at most a
        /// third of a second, as Unity caps it).</summary>
        public void RunRealFrame()
        {
            var now = _clock.Elapsed.TotalSeconds;
            StubEngine.RunFrame((float)Math.Min(Math.Max(now - _lastFrame, 0.001), 1.0 / 3));
            _lastFrame = now;
        }

        /// <summary>Keeps frames running in real time (about 60 a second) for that many seconds.</summary>
        public void Wait(double seconds, Action afterFrame = null)
        {
            var end = _clock.Elapsed.TotalSeconds + seconds;
            do
            {
                RunRealFrame();
                afterFrame?.Invoke();
                var left = 1.0 / 60 - (_clock.Elapsed.TotalSeconds - _lastFrame);
                if (left > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(left));
            } while (_clock.Elapsed.TotalSeconds < end && !StubEngine.QuitRequested);
        }

        /// <summary>Runs real-time frames until the condition holds or the time is up.</summary>
        public bool WaitUntil(Func<bool> condition, double seconds)
        {
            var end = _clock.Elapsed.TotalSeconds + seconds;
            while (!condition())
            {
                if (_clock.Elapsed.TotalSeconds >= end) return false;
                Wait(0);
            }
            return true;
        }

        // ---- the screen ----

        private static IEnumerable<T> Live<T>() where T : Component
        {
            return Resources.FindObjectsOfTypeAll<T>().Where(c => c != null && c.gameObject.activeInHierarchy);
        }

        /// <summary>Open dialogs, oldest first.</summary>
        public IReadOnlyList<DialogBase> Dialogs()
        {
            return Live<DialogBase>().ToList();
        }

        private static DialogBase DialogOf(Component c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                foreach (var d in t.gameObject.GetComponents<DialogBase>()) return d;
            return null;
        }

        /// <summary>Visible labels (active UILabel and TMP texts that are not empty, check boxes and
        /// inputs by their values) as "name: text", those of the scene (dialog == null) or of one
        /// dialog.</summary>
        public IReadOnlyList<string> Labels(DialogBase dialog = null)
        {
            var list = new List<string>();
            var inputLabels = new HashSet<UILabel>(Live<UIInput>().Select(i => i.label).Where(l => l != null));
            foreach (var c in Live<MonoBehaviour>())
            {
                if (c is UILabel shown && inputLabels.Contains(shown)) continue;
                string text = c is UILabel l ? l.text : c is TMPro.TMP_Text t ? t.text : null;
                if (c is UIToggle toggle && c.isActiveAndEnabled) text = toggle.value ? "[x]" : "[ ]";
                if (c is UIInput input && c.isActiveAndEnabled) text = "[" + input.value + "]";
                if (string.IsNullOrEmpty(text) || DialogOf(c) != dialog) continue;
                list.Add(c.name + ": " + text.Replace("\r", "").Replace("\n", " / "));
            }
            return list;
        }

        /// <summary>Everything the screen shows, as text.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("== Scene: " + CurrentScene);
            foreach (var l in Labels()) sb.AppendLine("  " + l);
            foreach (var d in Dialogs())
            {
                sb.AppendLine("== Dialog " + DialogBodyName(d) + ":");
                foreach (var l in Labels(d)) sb.AppendLine("  " + l);
            }
            return sb.ToString();
        }

        private static string DialogBodyName(DialogBase d)
        {
            var body = d.GetComponentsInChildren<DialogBody>(true).FirstOrDefault();
            return body != null ? body.GetType().Name : d.GetType().Name;
        }

        /// <summary>What changed since the last call: the whole screen when the scene or the set of
        /// dialogs changed, otherwise the labels whose text changed (null when nothing did).</summary>
        public string ScreenChanges()
        {
            var head = CurrentScene + "|" + string.Join("|", Dialogs().Select(d => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(d)));
            var labels = new Dictionary<string, string>();
            var screen = Screen();
            foreach (var line in screen.Split('\n'))
            {
                var key = line.Split(':')[0];
                // Labels of one name (rows, tooltips) are told apart by their order.
                for (int n = 2; labels.ContainsKey(key); n++) key = line.Split(':')[0] + "#" + n;
                labels[key] = line.TrimEnd('\r');
            }
            string result = null;
            if (head != _lastHead) result = screen;
            else
            {
                var changed = labels.Where(p => !_lastLabels.TryGetValue(p.Key, out var v) || v != p.Value).Select(p => p.Value).ToList();
                if (changed.Count > 0) result = string.Join(Environment.NewLine, changed) + Environment.NewLine;
            }
            _lastHead = head;
            _lastLabels = labels;
            return result;
        }

        // ---- input ----

        /// <summary>The clickable handlers of the scene, then of its dialogs, numbered from 1.</summary>
        public IReadOnlyList<Clickable> List()
        {
            var scene = new List<Clickable>();
            var dialogs = new List<Clickable>();
            foreach (var c in Live<MonoBehaviour>())
            {
                // A disabled script still gets the click its button sends; a disabled collider takes none.
                if (c.GetComponents<BoxCollider>().Any(b => !b.enabled)) continue;
                var target = DialogOf(c) == null ? scene : dialogs;
                if (c is UIToggle)
                {
                    target.Add(new Clickable { Name = c.name + " (toggle)", Target = c });
                    continue;
                }
                if (c is UIEventTrigger trigger)
                {
                    // A button the scene wires to its handlers through the trigger (with an argument, say).
                    if (trigger.onClick.Count > 0)
                        target.Add(new Clickable { Name = ObjectName(c) + "UIEventTrigger.OnClick", Target = c });
                    continue;
                }
                var type = c.GetType();
                if (type.Assembly == typeof(GameObject).Assembly || !Clickable(c)) continue;
                foreach (var m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (m.ReturnType != typeof(void) || m.GetParameters().Length != 0 || !(HandlerName.IsMatch(m.Name) || Wired.Contains(type.Name + "." + m.Name))) continue;
                    if (m.DeclaringType.Assembly == typeof(GameObject).Assembly || NotWired.Contains(m.DeclaringType.Name + "." + m.Name)) continue;
                    target.Add(new Clickable { Name = ObjectName(c) + type.Name + "." + m.Name, Target = c, Method = m });
                }
            }
            scene.AddRange(dialogs);
            for (int i = 0; i < scene.Count; i++) scene[i].Number = i + 1;
            return scene;
        }

        /// <summary>A tile (PolyItem) can be clicked only while it is in play.</summary>
        private static bool Clickable(MonoBehaviour c)
        {
            if (c.GetType().Name != "PolyItem") return true;
            return Convert.ToString(c.GetType().GetProperty("State").GetValue(c)) == "PLAYING";
        }

        private static string ObjectName(MonoBehaviour c)
        {
            if (c.GetType().Name == "PolyItem")
            {
                var index = (Vector2Int)c.GetType().GetProperty("Index", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c);
                var icon = c.GetType().GetField("_iconSprite", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(c) as UISprite;
                return "tile[" + index.y + "," + index.x + "]" + (icon != null ? "(" + icon.spriteName + ")" : "") + " ";
            }
            return c.name == c.GetType().Name ? "" : c.name + " ";
        }

        /// <summary>Clicks a handler by its number in List() or by (the end of) its name.</summary>
        public string Click(string which)
        {
            var list = List();
            Clickable found;
            int n;
            if (int.TryParse(which, out n)) found = list.FirstOrDefault(c => c.Number == n);
            else found = list.FirstOrDefault(c => c.Name == which) ?? list.FirstOrDefault(c => c.Name.EndsWith(which, StringComparison.Ordinal))
                ?? list.FirstOrDefault(c => c.Name.EndsWith(which, StringComparison.OrdinalIgnoreCase));
            if (found == null) return "no clickable " + which;
            // The press is held for the next frame, as Input.GetKey(KeyCode.Mouse0) sees a click or touch.
            StubEngine.PressKey(KeyCode.Mouse0);
            if (found.Target is UIToggle toggle) toggle.value = !toggle.value;
            // A tap on a trigger's button goes to every script on it, as NGUI sends "OnClick" (its press animation too).
            else if (found.Target is UIEventTrigger) StubEngine.SendMessage(found.Target.gameObject, "OnClick");
            else
            {
                try { found.Method.Invoke(found.Target, null); }
                catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
            }
            return "clicked " + found.Name;
        }

        /// <summary>Types into the active UIInput on the object of that name: its value is set and its
        /// onChange runs with UIInput.current set, reaching the InputValueManager the scene wires to
        /// every input. Into a TMP input (the Play scene's chat) the line is typed and submitted, as
        /// Enter does.</summary>
        public string Type(string inputName, string text)
        {
            var input = Live<UIInput>().FirstOrDefault(i => i.name == inputName);
            if (input == null)
            {
                var field = Live<TMPro.TMP_InputField>().FirstOrDefault(i => i.name == inputName);
                if (field == null) return "no input " + inputName;
                field.text = text;
                field.onSubmit.Invoke(field.text);
                return "typed into " + inputName + " and submitted";
            }
            input.value = text;
            return "typed into " + inputName;
        }

        /// <summary>One command line: list, click, type, wait, quit. Returns what to print.</summary>
        public string Execute(string line, Action afterFrame = null)
        {
            var parts = (line ?? "").Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            switch (parts[0].ToLowerInvariant())
            {
                case "list":
                    return string.Join(Environment.NewLine, List().Select(c => c.ToString())) + Environment.NewLine;
                case "click":
                    return parts.Length < 2 ? "click <n or name>" : Click(line.Trim().Substring(5).Trim());
                case "type":
                    return parts.Length < 2 ? "type <input> <text>" : Type(parts[1], parts.Length > 2 ? parts[2] : "");
                case "wait":
                    double seconds;
                    if (parts.Length < 2 || !double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) return "wait <seconds>";
                    Wait(seconds, afterFrame);
                    return null;
                case "screen":
                    return Screen();
                case "quit":
                    Application.Quit();
                    return "quit";
                default:
                    return "commands: list, click <n or name>, type <input> <text>, wait <seconds>, screen, quit";
            }
        }
    }
}
