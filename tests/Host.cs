using System;
using System.IO;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Starts a scene as the example does, with a fresh persistent-data folder and a fixed seed,
    /// and runs frames at 1/60 s.
    /// </summary>
    public static class Host
    {
        public static void Start(string scene, Action beforeLoad = null, int seed = 1)
        {
            EngineLoop.Clear();
            string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            EngineLoop.SetDataPaths(dir, Path.Combine(dir, "StreamingAssets"));
            UnityEngine.Random.InitState(seed);
            Scenes.RegisterAll();
            if (beforeLoad != null)
            {
                beforeLoad();
            }
            SceneManager.LoadScene(scene);
            EngineLoop.Frame(Program.FrameTime);
        }

        public static void Wait(float seconds)
        {
            Program.Wait(seconds);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Frame(Program.FrameTime);
            }
        }

        /// <summary>As typed: press KEY, then release KEY (a frame each).</summary>
        public static void Tap(KeyCode key)
        {
            Program.Run("press " + key);
            Program.Run("release " + key);
        }

        /// <summary>Holds the left mouse button (draws the bow) for that long, then releases it.</summary>
        public static void Draw(float seconds)
        {
            EngineLoop.Press(KeyCode.Mouse0);
            Wait(seconds);
            EngineLoop.Release(KeyCode.Mouse0);
        }

        public static T Find<T>(string name) where T : Component
        {
            GameObject go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }
    }
}
