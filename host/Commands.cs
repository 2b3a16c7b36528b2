// The player's commands, one a line (see README): taps on buttons, touches on the screen, waits, the
// Android back key, pausing the application, answering a native dialog, and "screen", which prints
// what a player would see and hear now.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Solleren;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public sealed class Commands
    {
        double m_WaitUntil;

        public bool Quit { get; private set; }
        public bool Paused { get; private set; }

        /// <summary>Whether the next command may run (no wait is pending).</summary>
        public bool Ready() => Clock >= m_WaitUntil;

        /// <summary>
        /// A wait counts the game's time, so frames slowed by a busy machine do not cut it short;
        /// while paused no frame runs, and it counts the real time. Pause and resume change the
        /// clock, so they end the wait (over by then) that was counted on the other.
        /// </summary>
        double Clock => Paused ? Time.realtimeSinceStartup : Time.unscaledTime;

        static void Say(string line) => Debug.Log("[Host] " + line);

        public void Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return;
            try
            {
                switch (words[0])
                {
                    case "tap" when words.Length >= 2:
                        if (words[1].Contains('.'))
                            TapHandler(words[1], words.Length > 2 ? words[2] : null);
                        else
                            TapButton(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                        break;
                    case "touch" when words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x):
                        Input.SimulateTouch(new Vector2(x, float.Parse(words[2], CultureInfo.InvariantCulture)));
                        break;
                    case "touch" when words.Length >= 2:
                        TouchObject(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                        break;
                    case "wait" when words.Length == 2:
                        m_WaitUntil = Clock + double.Parse(words[1], CultureInfo.InvariantCulture);
                        break;
                    case "key" when words.Length == 2 && words[1] == "escape":
                        Input.SimulateKey(KeyCode.Escape);
                        break;
                    case "pause":
                        Paused = true;
                        m_WaitUntil = 0;
                        Engine.Pause(true);
                        break;
                    case "resume":
                        Paused = false;
                        m_WaitUntil = 0;
                        Engine.Pause(false);
                        break;
                    case "answer" when words.Length == 2 && (words[1] == "yes" || words[1] == "no"):
                        DialogManager.Instance.Answer(words[1] == "yes");
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "quit":
                        Quit = true;
                        break;
                    default:
                        Say("unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Say("command failed: " + line + ": " + e.Message);
            }
        }

        /// <summary>On screen: active, enabled, not scaled away and not moved off the screen.</summary>
        static bool Shown(Component c)
        {
            if (c == null || !c.gameObject.activeInHierarchy || (c is Behaviour b && !b.enabled))
                return false;
            Vector3 scale = c.transform.lossyScale;
            if (scale.x == 0f || scale.y == 0f)
                return false;
            if (!(c.transform is RectTransform rt))
                return true;
            var corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            float minX = corners.Min(p => p.x), maxX = corners.Max(p => p.x), minY = corners.Min(p => p.y), maxY = corners.Max(p => p.y);
            return maxX > 0f && minX < Screen.width && maxY > 0f && minY < Screen.height;
        }

        static IEnumerable<T> All<T>() where T : Component
        {
            foreach (GameObject go in Engine.SceneObjects().ToArray())
            {
                foreach (T c in go.GetComponents<T>())
                    yield return c;
            }
        }

        /// <summary>A press of a button wired in the editor: the handler gets that button.</summary>
        static void TapHandler(string handler, string buttonName)
        {
            string[] parts = handler.Split('.');
            Type type = typeof(GameManager).Assembly.GetType("Solleren." + parts[0]);
            MonoBehaviour target = type == null ? null : All<MonoBehaviour>().FirstOrDefault(c => type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
            MethodInfo method = type?.GetMethod(parts[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (target == null || method == null)
            {
                Say(handler + ": no such handler on screen");
                return;
            }
            Button button = null;
            if (Scene.WiredButtons.TryGetValue(handler, out List<Button> buttons))
            {
                button = buttons.FirstOrDefault(b => Shown(b) && (buttonName == null || b.name == buttonName));
                if (button == null || !button.interactable)
                {
                    Say(handler + ": its button is not on screen");
                    return;
                }
            }
            object[] args = method.GetParameters().Length == 1 ? new object[] { button } : null;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>A press of the n-th button on screen whose object is named so.</summary>
        static void TapButton(string name, int n)
        {
            Button button = All<Button>().Where(b => b.name == name && Shown(b)).Skip(n - 1).FirstOrDefault();
            if (button == null)
                Say("no button " + name + " (" + n + ") on screen");
            else if (!button.interactable)
                Say(name + " is not interactable");
            else
                button.onClick.Invoke();
        }

        /// <summary>A finger down and up on the n-th active object named so.</summary>
        static void TouchObject(string name, int n)
        {
            GameObject go = Engine.SceneObjects().Where(o => o.name == name && o.activeInHierarchy).Skip(n - 1).FirstOrDefault();
            if (go == null)
            {
                Say("nothing named " + name + " (" + n + ") on screen");
                return;
            }
            Vector3 point = Camera.main.WorldToScreenPoint(go.transform.position);
            Input.SimulateTouch(new Vector2(point.x, point.y));
        }

        /// <summary>The current event, every active text and button, and what the speakers play.</summary>
        static void PrintScreen()
        {
            var lines = new List<string> { "event " + GameManager.Instance.CurrentGameEvent };
            foreach (Text text in All<Text>())
            {
                if (Shown(text) && !string.IsNullOrEmpty(text.text))
                    lines.Add("text " + text.transform.parent?.name + "/" + text.name + ": " + text.text.Replace("\n", "\\n"));
            }
            foreach (Button button in All<Button>())
            {
                if (Shown(button))
                    lines.Add("button " + button.name + (button.interactable ? "" : " (disabled)"));
            }
            foreach (AudioSource source in All<AudioSource>())
            {
                if (!source.isPlaying)
                    continue;
                string playing = source.OneShotsPlaying.Length == 0 ? source.clip?.name : string.Join(", ", source.OneShotsPlaying.Distinct());
                lines.Add("audio " + source.name + ": " + playing + (source.mute ? " (muted)" : ""));
            }
            foreach (string l in lines)
                Debug.Log("[Screen] " + l);
        }
    }
}
