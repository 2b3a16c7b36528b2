/*
 * Launches Host.dll under dotnet as a child process, pipes a command script into its standard
 * input and waits for it to exit, then keeps its merged output and the key=value pairs it left in
 * PlayerPrefs.txt. A saved state, when given, is written to that file before launch, and After
 * builds such states from TutorialDone. Screens and Int parse what was kept once the run is over.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Game.Tests
{
    /// <summary>
    /// Runs the host as a child process with a fresh GAME_DATA_PATH (a saved state written first
    /// where given), feeds it commands and returns what it printed and the values it saved.
    /// </summary>
    public sealed class HostRun
    {
        public string Output { get; private set; }
        public Dictionary<string, string> Saved { get; } = new Dictionary<string, string>();
        public string DataPath { get; private set; }

        /// <summary>The saved state after the tutorial, as a later launch finds it.</summary>
        public static readonly Dictionary<string, string> TutorialDone = new Dictionary<string, string>
        {
            { "sktte", "True" }, { "skteke", "True" }, { "sktlue", "True" }, { "sktse", "True" },
            { "player1skpih", "True" }, { "player1skpif", "False" },
        };

        /// <summary>The saved state after the tutorial, with more saved values (key, value, ...).</summary>
        public static Dictionary<string, string> After(params string[] pairs)
        {
            // Copying leaves the shared TutorialDone unchanged; a key already there is replaced,
            // so After("skcc", "50") gives the six tutorial keys plus skcc=50. Pairs are read two
            // at a time, so an odd count throws IndexOutOfRangeException on the last key.
            var saved = new Dictionary<string, string>(TutorialDone);
            for (int i = 0; i < pairs.Length; i += 2)
                saved[pairs[i]] = pairs[i + 1];
            return saved;
        }

        public static HostRun Start(string commands, IDictionary<string, string> saved = null, IDictionary<string, string> settings = null, int timeoutSeconds = 180)
        {
            // A new folder per run keeps runs from reading each other's saved values; with no
            // saved state no PlayerPrefs.txt exists, as on a first launch.
            var run = new HostRun { DataPath = Path.Combine(Path.GetTempPath(), "game-host-" + Guid.NewGuid().ToString("N")) };
            Directory.CreateDirectory(run.DataPath);
            if (saved != null)
                File.WriteAllLines(Path.Combine(run.DataPath, "PlayerPrefs.txt"), saved.Select(p => p.Key + "=" + p.Value));

            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = AppContext.BaseDirectory,
            };
            // Settings come only from the test: none leaks in from this process (the in-process
            // scene sets its own).
            info.Environment.Remove("GAME_WWW_HOST");
            info.Environment.Remove("GAME_RANDOM_SEED");
            info.Environment["GAME_DATA_PATH"] = run.DataPath;
            foreach (KeyValuePair<string, string> setting in settings ?? new Dictionary<string, string>())
                info.Environment[setting.Key] = setting.Value;

            var output = new StringBuilder();
            using (Process process = Process.Start(info))
            {
                // Output and error arrive on separate threads, so both append under one lock into
                // one stream in arrival order; the null Data that ends each stream is skipped.
                process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (output) output.AppendLine(e.Data); };
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
                // Carriage returns are stripped so each command ends in a bare newline; closing
                // the input afterwards marks the end of the script.
                process.StandardInput.Write(commands.Replace("\r", ""));
                process.StandardInput.Close();
                if (!process.WaitForExit(timeoutSeconds * 1000))
                {
                    process.Kill(true);
                    throw new TimeoutException("the host did not end:\n" + output);
                }
                // The parameterless wait also waits for the asynchronous readers to finish, so the
                // output is complete before it is read.
                process.WaitForExit();
            }
            run.Output = output.ToString();
            string prefs = Path.Combine(run.DataPath, "PlayerPrefs.txt");
            if (File.Exists(prefs))
            {
                foreach (string line in File.ReadAllLines(prefs))
                {
                    // Each line splits at its first '=', so a value may itself contain '='; lines
                    // with no '=' or an empty key are skipped, and a repeated key keeps its last
                    // value.
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                        run.Saved[line.Substring(0, eq)] = line.Substring(eq + 1);
                }
            }
            return run;
        }

        /// <summary>The blocks that each "screen" command printed, in order.</summary>
        public List<string> Screens
        {
            get
            {
                var screens = new List<string>();
                StringBuilder current = null;
                // A block starts at each "[Screen] event " line and takes the "[Screen] " lines up
                // to the next one; lines before the first event and lines without the prefix are
                // dropped. For "[Screen] event HOME", "[Host] x", "[Screen] button A", "[Screen]
                // event TITLE" the result is two blocks, HOME's holding its button.
                foreach (string line in Output.Split('\n'))
                {
                    if (line.StartsWith("[Screen] event "))
                    {
                        if (current != null)
                            screens.Add(current.ToString());
                        current = new StringBuilder();
                    }
                    if (line.StartsWith("[Screen] "))
                        current?.AppendLine(line.TrimEnd());
                }
                if (current != null)
                    screens.Add(current.ToString());
                return screens;
            }
        }

        /// <summary>
        /// A missing key reads as 0, the same as a saved 0; a value that is not an integer throws
        /// FormatException.
        /// </summary>
        public int Int(string key) => Saved.TryGetValue(key, out string v) ? int.Parse(v) : 0;

        public override string ToString() => Output;
    }
}
