// Stands in for the two game servers' processes: the command line of the stand-in.
//   dotnet run --project stubs/GameServer -- [--http-port N] [--tcp-port N] [--port-file F] [--quiet]
//   stdin: drop <account name> (cuts that account's link)
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int http = 8082, tcp = 4430;
            string portFile = null;
            bool quiet = false;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string Next() { if (i + 1 >= args.Length) throw new ArgumentException(a + " needs a value"); return args[++i]; }
                try
                {
                    switch (a)
                    {
                        case "--http-port": http = int.Parse(Next()); break;
                        case "--tcp-port": tcp = int.Parse(Next()); break;
                        case "--port-file": portFile = Next(); break;
                        case "--quiet": quiet = true; break;
                        case "-h": case "--help": Usage(Console.Out); return 0;
                        default: throw new ArgumentException("unknown option " + a);
                    }
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
                {
                    Console.Error.WriteLine(e.Message);
                    Usage(Console.Error);
                    return 2;
                }
            }

            var host = new ServerHost();
            if (!quiet) host.Log = Console.WriteLine;
            host.Start(http, tcp);
            if (portFile != null)
                File.WriteAllText(portFile, "http=" + host.HttpPort + "\ntcp=" + host.TcpPort + "\nurl=" + host.MasterUrl + "\n");
            Console.WriteLine("Master URL (give it to the client): " + host.MasterUrl);
            Console.WriteLine("Game server: 127.0.0.1:" + host.TcpPort);
            Console.Out.Flush();

            // Console: "drop <account name>" cuts that account's link (a lost connection).
            new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    var parts = line.Trim().Split(' ', 2);
                    if (parts.Length < 2 || parts[0] != "drop") { if (line.Trim().Length > 0) Console.WriteLine("commands: drop <account name>"); continue; }
                    bool dropped;
                    lock (host.World.Sync) dropped = host.World.DropLink(host.World.FindByName(parts[1]));
                    if (!dropped) Console.WriteLine("no link of " + parts[1]);
                }
            }) { IsBackground = true, Name = "stdin" }.Start();

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
            AppDomain.CurrentDomain.ProcessExit += (s, e) => done.Set();
            done.Wait();
            host.Stop();
            return 0;
        }

        private static void Usage(TextWriter w)
        {
            w.WriteLine("GameServer [--http-port N (8082)] [--tcp-port N (4430)] [--port-file F] [--quiet]");
            w.WriteLine("  One program on 127.0.0.1 for the master web server (…/MyWF.aspx) and the TCP game server.");
            w.WriteLine("  Port 0 lets the OS pick; --port-file writes the ports bound (http=, tcp=, url=).");
            w.WriteLine("  stdin: drop <account name> cuts that account's link to the game server.");
        }
    }
}
