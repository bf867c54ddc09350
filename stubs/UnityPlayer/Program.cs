// Stand-in for the Unity player executable: `dotnet run --project stubs/UnityPlayer [--master-url URL]
// [--data-path DIR] [--log]` starts the game from scene "App", runs frames in real time (about 60 a second),
// prints the screen after each change and reads commands, one a line, from the terminal or a pipe
// (end of input = quit): list, click <n or name>, type <input> <text>, wait <seconds>, screen, quit.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace UnityPlayer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var options = new PlayerOptions();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--master-url" && i + 1 < args.Length) options.MasterUrl = args[++i];
                else if (args[i] == "--data-path" && i + 1 < args.Length) options.DataPath = args[++i];
                else if (args[i] == "--log") options.Log = true;
                else
                {
                    Console.Error.WriteLine("usage: UnityPlayer [--master-url URL] [--data-path DIR] [--log]");
                    return 2;
                }
            }

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) lines.Add(line);
                lines.Add("quit");
            }) { IsBackground = true, Name = "stdin" };

            var player = Player.Start(options);
            var shown = DateTime.MinValue;
            Action show = () =>
            {
                // At most four times a second: the screen is read from every object in the scene.
                if ((DateTime.Now - shown).TotalSeconds < 0.25) return;
                shown = DateTime.Now;
                var changes = player.ScreenChanges();
                if (changes != null) Console.Write(changes);
            };
            show();
            reader.Start();
            while (!player.QuitRequested)
            {
                string line;
                if (lines.TryTake(out line))
                {
                    Console.WriteLine("> " + line);
                    var output = player.Execute(line, show);
                    if (output != null) Console.WriteLine(output.TrimEnd());
                    if (player.QuitRequested) break;
                    player.Wait(0);
                    shown = DateTime.MinValue;
                    show();
                    continue;
                }
                player.Wait(0.25, null);
                shown = DateTime.MinValue;
                show();
            }
            return 0;
        }
    }
}
