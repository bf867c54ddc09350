using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityPlayer;

namespace Tests
{
    /// <summary>One run of the player for a test: its stored data in a folder of its own and, where
    /// the test asks for it, the stand-in server on free local ports with what it logs. All of it is
    /// undone afterwards. Tests that drive the engine join the collection "UnityEngine stand-in".</summary>
    public abstract class PlayerTestBase : IDisposable
    {
        private readonly string _savedDataPath = Environment.GetEnvironmentVariable(Application.PersistentDataPathVariable);
        protected readonly string _store = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
        protected readonly GameServer.ServerHost _host;
        protected readonly List<string> _serverLog = new List<string>();
        protected Player _player;

        protected PlayerTestBase(bool withServer)
        {
            Directory.CreateDirectory(_store);
            if (!withServer) return;
            _host = new GameServer.ServerHost();
            _host.Log = line => { lock (_serverLog) _serverLog.Add(line); };
            _host.Start(0, 0);
        }

        protected Player StartPlayer(string masterUrl)
        {
            return Player.Start(new PlayerOptions { MasterUrl = masterUrl, DataPath = _store });
        }

        protected T Dialog<T>() where T : Component
        {
            return _player.Dialogs().SelectMany(d => d.GetComponentsInChildren<T>(true)).FirstOrDefault();
        }

        /// <summary>The message box opened last, if one is open.</summary>
        protected com.melnezo.garvibex.unity.app.MyShowBox Box()
        {
            return _player.Dialogs().SelectMany(d => d.GetComponentsInChildren<com.melnezo.garvibex.unity.app.MyShowBox>(true)).LastOrDefault();
        }

        protected bool BoxShows(string text)
        {
            var box = Box();
            return box != null && box.lbMain.text.Contains(text);
        }

        protected void Type(string input, string text)
        {
            Xunit.Assert.StartsWith("typed", _player.Type(input, text));
        }

        /// <summary>What the action prints to the console (an opened address, say).</summary>
        protected static string Printed(Action action)
        {
            var output = Console.Out;
            var written = new StringWriter();
            Console.SetOut(written);
            try { action(); }
            finally { Console.SetOut(output); }
            return written.ToString();
        }

        protected int ServerCount(string text)
        {
            lock (_serverLog) return _serverLog.Count(l => l.Contains(text));
        }

        public virtual void Dispose()
        {
            UnityEngine.Purchasing.StubStore.PurchasesPaid = false;
            StubEngine.Reset();
            StubEngine.BuildScene = null;
            StubEngine.ResourceLoader = StubEngine.DefaultResourceLoad;
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, _savedDataPath);
            _host?.Stop();
            Directory.Delete(_store, true);
        }
    }
}
