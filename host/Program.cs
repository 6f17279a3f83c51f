using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using GameServer;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Settings (argument or environment variable):
    ///   --data DIR      HOST_DATA         persistent data folder (default: host/data)
    ///   --server URL    HOST_SERVER_URL   game server; without it the server stand-in starts here
    ///   --frames N      HOST_FRAMES       stop after N frames
    ///   --seconds S     HOST_SECONDS      stop after S seconds
    /// Without a limit it runs until Ctrl+C. Frames run at 60 per second.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string data = Setting(args, "--data", "HOST_DATA") ?? DefaultDataPath();
            string serverUrl = Setting(args, "--server", "HOST_SERVER_URL");
            int frames = int.Parse(Setting(args, "--frames", "HOST_FRAMES") ?? "0");
            double seconds = double.Parse(Setting(args, "--seconds", "HOST_SECONDS") ?? "0", System.Globalization.CultureInfo.InvariantCulture);

            bool stop = false;
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stop = true;
            };

            Directory.CreateDirectory(data);
            GameServerStandIn server = serverUrl == null ? GameServerStandIn.Start() : null;
            GameStart.Boot(data, serverUrl ?? server.BaseUrl);

            Stopwatch clock = Stopwatch.StartNew();
            for (int frame = 1; !stop && (frames <= 0 || frame < frames) && (seconds <= 0 || clock.Elapsed.TotalSeconds < seconds); frame++)
            {
                Engine.Frame();
                int wait = (int)(frame * 1000 / 60 - clock.ElapsedMilliseconds);
                if (wait > 0)
                {
                    Thread.Sleep(wait);
                }
            }

            GameStart.Quit();
            server?.Dispose();
        }

        private static string Setting(string[] args, string name, string variable)
        {
            int i = Array.IndexOf(args, name);
            string value = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(value) ? null : value;
        }

        // host/data next to Host.csproj, found from the build output folder.
        private static string DefaultDataPath()
        {
            DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Host.csproj")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir?.FullName ?? Directory.GetCurrentDirectory(), "data");
        }
    }
}
