// A stand-in for the Unity engine: the host API (not a Unity API). A host program registers scene
// builders, runs frames, feeds input and pointer events, and sets the data folders; the stand-in
// then calls the scripts' messages in Unity's order.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        private static int suspend;
        private static readonly List<GameObject> pendingActivation = new List<GameObject>();

        /// <summary>Exceptions thrown by scripts during frames (logged and kept, as the engine does).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>True once Application.Quit has been called.</summary>
        public static bool QuitRequested { get; internal set; }

        public static int FrameCount { get; private set; }

        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
        }

        /// <summary>Registers an object that Resources.Load answers for the path (a prefab).</summary>
        public static void RegisterResource(string path, Object obj)
        {
            Resources.registered[path] = obj;
        }

        public static void SetDataPaths(string persistentDataPath, string streamingAssetsPath)
        {
            Application.persistent = persistentDataPath;
            if (streamingAssetsPath != null)
            {
                Application.streaming = streamingAssetsPath;
            }
            PlayerPrefs.Unload();
        }

        public static void Press(KeyCode key)
        {
            Input.Press(key);
        }

        public static void Release(KeyCode key)
        {
            Input.Release(key);
        }

        public static void PointerClick(GameObject target)
        {
            SendPointer<IPointerClickHandler>(target, (h, e) => h.OnPointerClick(e));
        }

        public static void PointerEnter(GameObject target)
        {
            SendPointer<IPointerEnterHandler>(target, (h, e) => h.OnPointerEnter(e));
        }

        public static void PointerExit(GameObject target)
        {
            SendPointer<IPointerExitHandler>(target, (h, e) => h.OnPointerExit(e));
        }

        private static void SendPointer<T>(GameObject target, Action<T, PointerEventData> send) where T : class
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                T[] handlers = t.gameObject.GetComponents<T>();
                if (handlers.Length > 0)
                {
                    PointerEventData data = new PointerEventData(null);
                    foreach (T h in handlers)
                    {
                        Guard(() => send(h, data));
                    }
                    return;
                }
            }
        }

        /// <summary>Destroys every object and forgets scenes, resources, input, time and invokes.</summary>
        public static void Clear()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            GameObject.all.Clear();
            behaviours.Clear();
            pendingDestroy.Clear();
            pendingActivation.Clear();
            suspend = 0;
            sceneBuilders.Clear();
            Resources.registered.Clear();
            Exceptions.Clear();
            Debug.Lines.Clear();
            PlainState.Reset();
            Input.Clear();
            Time.Reset();
            Invokes.Clear();
            Coroutines.Clear();
            Physics.Clear();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.Unload();
            QuitRequested = false;
            FrameCount = 0;
        }

        /// <summary>Runs one frame: Start, FixedUpdate, physics, Update, invokes, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame(float deltaTime)
        {
            SceneManagement.SceneManager.ProcessPending();
            Time.Advance(deltaTime);
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.liveEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    object result = Messages.CallNamed(mb, "Start");
                    if (result is System.Collections.IEnumerator routine && mb.gameObject.activeInHierarchy)
                    {
                        Coroutines.Start(mb, routine, "Start");
                    }
                }
            }
            CallAll("FixedUpdate");
            Physics.Step(Time.deltaTime);
            CallAll("Update");
            Invokes.Run();
            Coroutines.Run(false);
            SceneManagement.SceneManager.RunAsync();
            CallAll("LateUpdate");
            Coroutines.Run(true);
            RunDestroys();
            Input.EndFrame();
            FrameCount++;
            SceneManagement.SceneManager.ProcessPending();
        }

        private static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.liveEnabled && !mb.destroyed)
                {
                    Messages.CallNamed(mb, message);
                }
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Exceptions.Add(inner);
                Console.WriteLine("Exception: " + inner);
            }
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
            }
        }

        /// <summary>Defers Awake/OnEnable while a scene or a clone is being built.</summary>
        internal static void Suspend()
        {
            suspend++;
        }

        internal static void Resume()
        {
            suspend--;
            if (suspend == 0)
            {
                List<GameObject> list = pendingActivation.ToList();
                pendingActivation.Clear();
                foreach (GameObject go in list)
                {
                    if (go.activeInHierarchy)
                    {
                        ActivateObject(go);
                    }
                }
            }
        }

        public static void BuildScene(Action builder)
        {
            Suspend();
            try
            {
                builder();
            }
            finally
            {
                Resume();
            }
        }

        internal static void Activate(Component c)
        {
            if (suspend > 0)
            {
                if (!pendingActivation.Contains(c.gameObject))
                {
                    pendingActivation.Add(c.gameObject);
                }
                return;
            }
            if (c is MonoBehaviour mb)
            {
                Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
            {
                return;
            }
            if (!mb.awoken)
            {
                mb.awoken = true;
                Messages.CallNamed(mb, "Awake");
            }
            if (mb.enabled && !mb.liveEnabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.liveEnabled = true;
                Messages.CallNamed(mb, "OnEnable");
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (mb.liveEnabled)
            {
                mb.liveEnabled = false;
                Messages.CallNamed(mb, "OnDisable");
            }
        }

        private static void ActivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Wake(mb);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    ActivateObject(child.gameObject);
                }
            }
        }

        private static void DeactivateObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    Coroutines.Stop(mb, r => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateObject(child.gameObject);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool now = go.activeInHierarchy;
            if (before == now)
            {
                return;
            }
            if (now)
            {
                if (suspend > 0)
                {
                    if (!pendingActivation.Contains(go))
                    {
                        pendingActivation.Add(go);
                    }
                    return;
                }
                ActivateObject(go);
            }
            else
            {
                DeactivateObject(go);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject == null || !mb.gameObject.activeInHierarchy || !mb.awoken)
            {
                return;
            }
            if (mb.enabled)
            {
                Wake(mb);
            }
            else
            {
                Sleep(mb);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            if (pendingDestroy.Count == 0)
            {
                return;
            }
            List<KeyValuePair<Object, float>> due = pendingDestroy.Where(p => p.Value <= Time.time + 1e-6f).ToList();
            foreach (KeyValuePair<Object, float> p in due)
            {
                pendingDestroy.Remove(p);
                if (!p.Key.destroyed)
                {
                    DestroyNow(p.Key);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    DeactivateObject(go);
                }
                DestroyTree(go);
                go.transform.DetachQuietly();
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    Sleep(mb);
                    Coroutines.Stop(mb, r => true);
                    if (mb.awoken)
                    {
                        Messages.CallNamed(mb, "OnDestroy");
                    }
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
                if (c.gameObject != null)
                {
                    c.gameObject.components.Remove(c);
                }
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    Invokes.Cancel(mb, null);
                    if (mb.awoken)
                    {
                        Guard(() => Messages.CallNamed(mb, "OnDestroy"));
                    }
                    behaviours.Remove(mb);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            GameObject.all.Remove(go);
            pendingActivation.Remove(go);
        }

        /// <summary>Destroys the scene's objects, keeping those passed to DontDestroyOnLoad.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void RunBuilder(string name)
        {
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            BuildScene(builder);
        }
    }
}
