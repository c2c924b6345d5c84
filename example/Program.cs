/*
 * Drives the game without an engine window. Main registers the scene builders, loads StartScene,
 * runs one frame, then passes each line from standard input to Run. The commands are wait, press,
 * release, look, and click, enter or exit on an object name; each of these advances time by steps
 * of FrameTime. show only prints the active scene name and the Text objects it finds, and an
 * unknown word only prints a message.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The start: does the engine's part. Registers the scene builders, loads the first scene and
    /// runs frames at 1/60 s, reading typed commands from standard input until input ends or the
    /// game quits.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// One frame is 1/60 s, about 0.0167 s; Wait turns seconds into frames with it.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        public static void Main(string[] args)
        {
            Scenes.RegisterAll();
            SceneManager.LoadScene(Scenes.First);
            // One frame runs after the load, before the first command is read.
            EngineLoop.Frame(FrameTime);
            string line;
            // The quit flag is checked before each read, and a null line means input has ended.
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Run(line);
            }
        }

        public static void Run(string line)
        {
            // Trim and RemoveEmptyEntries drop extra spaces, so "  wait   1" gives the words
            // "wait" and "1".
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return;
            }
            // The rest of the line is joined back with single spaces; for example, "click Play
            // Again" gives the name "Play Again".
            string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
            switch (words[0])
            {
                case "wait":
                    // Invariant culture makes "0.5" read as half a second whatever the machine's
                    // locale; a missing number throws IndexOutOfRangeException.
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    // The key is given by its KeyCode member name, such as Space, and an unknown
                    // name throws; the frame afterwards lets the press be seen.
                    EngineLoop.Press(Enum.Parse<KeyCode>(words[1]));
                    EngineLoop.Frame(FrameTime);
                    break;
                case "release":
                    EngineLoop.Release(Enum.Parse<KeyCode>(words[1]));
                    EngineLoop.Frame(FrameTime);
                    break;
                case "look":
                    Look(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "click":
                case "enter":
                case "exit":
                    Pointer(words[0], arg);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }

        public static void Wait(float seconds)
        {
            // Seconds are rounded to whole frames, with at least one: 0.5 s gives 30 frames and
            // 0.001 s rounds to 0 and becomes 1. The loop stops early if quit is requested.
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Frame(FrameTime);
            }
        }

        /// <summary>Turns the headset: the main camera's local rotation.</summary>
        public static void Look(float yaw, float pitch)
        {
            Camera cam = Camera.main;
            // With no main camera, only the frame runs; Euler(pitch, yaw, 0) turns around x for
            // pitch and around y for yaw.
            if (cam != null)
            {
                cam.transform.localRotation = Quaternion.Euler(pitch, yaw, 0f);
            }
            EngineLoop.Frame(FrameTime);
        }

        private static void Pointer(string kind, string name)
        {
            // GameObject.Find sees only active objects, so hidden boards cannot be targeted; a
            // failed lookup prints a message and runs no frame.
            GameObject target = GameObject.Find(name);
            if (target == null)
            {
                Console.WriteLine("No active object named " + name);
                return;
            }
            if (kind == "click")
            {
                EngineLoop.PointerClick(target);
            }
            else if (kind == "enter")
            {
                EngineLoop.PointerEnter(target);
            }
            else
            {
                EngineLoop.PointerExit(target);
            }
            EngineLoop.Frame(FrameTime);
        }

        public static void Show()
        {
            Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
            // FindObjectsOfType lists only active Text objects, and show advances no frame.
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                Console.WriteLine(text.gameObject.name + ": " + text.text);
            }
        }
    }
}
