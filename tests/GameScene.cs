using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The host's scene built in this process, once for the tests that call the game's classes:
    /// a fresh data folder with the tutorial done, the loopback time server, and frames run on
    /// demand at the wall clock's pace.
    /// </summary>
    public sealed class GameScene : IDisposable
    {
        readonly TimeServer.LoopbackTimeServer m_Server = new TimeServer.LoopbackTimeServer();

        public GameScene()
        {
            string path = Path.Combine(Path.GetTempPath(), "game-scene-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            var lines = new System.Collections.Generic.List<string>();
            foreach (var pair in HostRun.TutorialDone)
                lines.Add(pair.Key + "=" + pair.Value);
            File.WriteAllLines(Path.Combine(path, "PlayerPrefs.txt"), lines);
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
            Environment.SetEnvironmentVariable("GAME_WWW_HOST", m_Server.Start());
            Host.Scene.Build();
        }

        /// <summary>Runs frames for the given seconds of wall time.</summary>
        public void Run(double seconds)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                Engine.Frame();
                Thread.Sleep(16);
            }
        }

        public void Dispose() => m_Server.Stop();
    }

    [CollectionDefinition("GameScene")]
    public class GameSceneCollection : ICollectionFixture<GameScene> { }
}
