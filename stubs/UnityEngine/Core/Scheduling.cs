// A stand-in for the Unity engine: messages found by name, coroutines, Invoke timers and the
// yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        private static MethodInfo Find(Type type, string name, int args)
        {
            MethodInfo found;
            if (cache.TryGetValue((type, name, args), out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            cache[(type, name, args)] = found;
            return found;
        }

        /// <summary>Calls a parameterless message; returns what it returned (an IEnumerator for a coroutine Start).</summary>
        internal static object CallNamed(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            if (m == null)
            {
                return null;
            }
            object result = null;
            EngineLoop.Guard(() => result = m.Invoke(mb, null));
            return result;
        }

        /// <summary>Calls a message with one argument, or without one when the method takes none.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg, bool allowNoArg)
        {
            MethodInfo m = arg == null && allowNoArg && Find(mb.GetType(), name, 0) != null ? null : Find(mb.GetType(), name, 1);
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                EngineLoop.Guard(() => m.Invoke(mb, new object[] { arg }));
                return true;
            }
            if (allowNoArg)
            {
                m = Find(mb.GetType(), name, 0);
                if (m != null)
                {
                    object result = null;
                    EngineLoop.Guard(() => result = m.Invoke(mb, null));
                    if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
                    {
                        Coroutines.Start(mb, routine, name);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>Calls a method by name and returns its result (StartCoroutine by name).</summary>
        internal static object Invoke(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = arg == null ? Find(mb.GetType(), name, 0) : null;
            if (m != null)
            {
                return m.Invoke(mb, null);
            }
            m = Find(mb.GetType(), name, 1);
            return m == null ? null : m.Invoke(mb, new object[] { arg });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int lastFrame = -1;
        internal bool done;
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();

        internal static void Clear()
        {
            running.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            running.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in owner.coroutines.Where(which).ToList())
            {
                c.done = true;
                owner.coroutines.Remove(c);
                running.Remove(c);
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            running.Remove(c);
        }

        /// <summary>Advances a coroutine until it yields something to wait for, or ends.</summary>
        private static void Step(Coroutine c)
        {
            c.lastFrame = EngineLoop.FrameCount;
            c.waitingFor = null;
            while (!c.done)
            {
                if (c.owner.destroyed)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c.stack.Peek();
                bool more = false;
                EngineLoop.Guard(() => more = top.MoveNext());
                if (c.done)
                {
                    return;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        Finish(c);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction))
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = y;
                if (y is WaitForSeconds w)
                {
                    c.resumeAt = Time.time + w.seconds;
                }
                return;
            }
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            object w = c.waitingFor;
            if (w is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame)
            {
                return false;
            }
            if (c.lastFrame == EngineLoop.FrameCount)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return Time.time >= c.resumeAt - 1e-6f;
            }
            if (w is Coroutine other)
            {
                return other.done;
            }
            if (w is AsyncOperation op)
            {
                return op.isDone;
            }
            if (w is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            // Anything else, WaitForFixedUpdate included, resumes on the first pass of a later
            // frame, whereas Unity resumes WaitForFixedUpdate after the next physics step.
            return true;
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (!c.done && Ready(c, endOfFrame))
                {
                    Step(c);
                }
            }
        }
    }

    internal static class Invokes
    {
        private class Entry
        {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
        }

        private static readonly List<Entry> entries = new List<Entry>();

        internal static void Clear()
        {
            entries.Clear();
        }

        internal static void Add(MonoBehaviour target, string method, float time)
        {
            entries.Add(new Entry { target = target, method = method, due = Time.time + time });
        }

        internal static void Cancel(MonoBehaviour target, string method)
        {
            entries.RemoveAll(e => e.target == (object)target && (method == null || e.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return entries.Any(e => e.target == (object)target && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (Entry e in entries.OrderBy(x => x.due).ToArray())
            {
                if (!entries.Contains(e) || e.due > Time.time + 1e-6f)
                {
                    continue;
                }
                if (e.target.destroyed)
                {
                    entries.Remove(e);
                    continue;
                }
                entries.Remove(e);
                // With a null argument and allowNoArg set, a method of this name that takes one
                // parameter is called with null when no parameterless one exists, whereas Unity's
                // Invoke only calls methods that take no parameters.
                Messages.Call(e.target, e.method, null, true);
            }
        }
    }
}
