// Stands in for both of the game's servers at once: starts the master web endpoint (MasterWeb) and
// the TCP game server (CoreServer) on 127.0.0.1 over one World. Tests start it in-process on free
// ports (0 = the OS picks) and read the bound ports back.
using System;

namespace GameServer
{
    public sealed class ServerHost : IDisposable
    {
        private MasterWeb _web;
        private CoreServer _core;

        public World World { get; } = new World();
        public int HttpPort { get { return World.HttpPort; } }
        public int TcpPort { get { return World.TcpPort; } }
        /// <summary>The URL to give the client as its master server.</summary>
        public string MasterUrl { get { return World.MasterUrl; } }
        /// <summary>The game server's connection string, as AL_GET hands it out.</summary>
        public string CoreAddr { get { return World.CoreAddr; } }
        /// <summary>Where log lines go (null = silent).</summary>
        public Action<string> Log { get { return World.Log; } set { World.Log = value; } }

        /// <summary>Binds 127.0.0.1:httpPort (master web) and 127.0.0.1:tcpPort (game server); 0 lets the OS pick.
        /// Returns the ports bound.</summary>
        public (int HttpPort, int TcpPort) Start(int httpPort = 8082, int tcpPort = 4430)
        {
            if (_web != null) throw new InvalidOperationException("already started");
            _core = new CoreServer(World);
            World.TcpPort = _core.Start(tcpPort);
            _web = new MasterWeb(World);
            try { World.HttpPort = _web.Start(httpPort); }
            catch { _core.Stop(); _core = null; _web = null; throw; }
            return (World.HttpPort, World.TcpPort);
        }

        /// <summary>Answers one master web request in-process (the raw query after '?'), without HTTP.</summary>
        public string HandleWeb(string rawQuery)
        {
            return (_web ?? new MasterWeb(World)).Handle(rawQuery);
        }

        public void Stop()
        {
            _web?.Stop();
            _core?.Stop();
            _web = null;
            _core = null;
        }

        public void Dispose() { Stop(); }
    }
}
