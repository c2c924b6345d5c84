// A stand-in for the Unity engine: scene loading. A load destroys the scene's objects (not those
// kept by DontDestroyOnLoad) and calls the builder the host registered for that name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal float m_Progress;
        internal bool m_IsDone;

        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }

        public float progress
        {
            get { return m_Progress; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_Name;

        public string name
        {
            get { return m_Name; }
        }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        private static string active = "";
        private static string pending;
        private static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        internal static void Reset()
        {
            active = "";
            pending = null;
            loading.Clear();
        }

        public static Scene GetActiveScene()
        {
            return new Scene { m_Name = active };
        }

        /// <summary>Loads at the end of the current frame (or at once when called outside a frame).</summary>
        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            pending = sceneName;
        }

        /// <summary>Progress rises over frames to 0.9; activation happens when allowSceneActivation is set.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            loading.Add(op);
            return op;
        }

        internal static void RunAsync()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                if (op.m_Progress < 0.9f)
                {
                    op.m_Progress = Mathf.Min(0.9f, op.m_Progress + 0.1f);
                }
                else if (op.allowSceneActivation)
                {
                    loading.Remove(op);
                    pending = op.sceneName;
                    op.m_Progress = 1f;
                    op.m_IsDone = true;
                }
            }
        }

        internal static void ProcessPending()
        {
            while (pending != null)
            {
                string name = pending;
                pending = null;
                loading.Clear();
                EngineLoop.UnloadScene();
                active = name;
                EngineLoop.RunBuilder(name);
            }
        }
    }
}
