// The example program that does the Unity player's part: it builds the scene the game's scripts
// expect (Scene), runs the frames at 60 a second and passes a player's commands in, one a line on
// standard input. Debug.Log lines print as they come.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const double FrameSeconds = 1.0 / 60.0;

        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            TimeServer.LoopbackTimeServer server = null;
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_WWW_HOST")))
            {
                server = new TimeServer.LoopbackTimeServer();
                Environment.SetEnvironmentVariable("GAME_WWW_HOST", server.Start());
            }

            Scene.Build();

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var commands = new Commands();
            var clock = Stopwatch.StartNew();
            double nextFrame = 0;
            while (!commands.Quit)
            {
                if (!commands.Paused)
                {
                    Engine.Frame();
                    if (Engine.QuitRequested)
                        break;
                }
                nextFrame += FrameSeconds;
                double now = clock.Elapsed.TotalSeconds;
                if (nextFrame < now)
                    nextFrame = now;

                // Commands run between frames; a wait holds the next command back.
                while (commands.Ready() && lines.TryTake(out string command))
                    commands.Run(command.Trim());
                if (lines.IsCompleted && commands.Ready())
                    break;

                double sleep = nextFrame - clock.Elapsed.TotalSeconds;
                if (sleep > 0)
                    Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }

            Engine.Quit();
            server?.Stop();
            Console.Out.Flush();
            return 0;
        }
    }
}
