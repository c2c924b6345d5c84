// A stand-in for the Unity engine: the bridge to Android's Java classes. There
// is no Java here. An AndroidJavaObject stands for the one Java object the game
// makes, an android.media.MediaPlayer: it keeps what the calls set (data source,
// surface, looping, playing or paused) for a test to read, and plays nothing.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Unity's name for it, all lower case like JNI's.
#pragma warning disable CS8981
    /// <summary>An argument for a raw JNI call; only the object reference is used here.</summary>
    public struct jvalue
    {
        /// <summary>An object reference (a raw object pointer).</summary>
        public IntPtr l;
    }
#pragma warning restore CS8981

    /// <summary>
    /// A Java object made from .NET. Any class name is taken; the calls a media
    /// player gets set its state, other calls do nothing. Its raw reference is
    /// its place among the objects made, so a raw JNI call can find it.
    /// </summary>
    public class AndroidJavaObject
    {
        private static readonly List<AndroidJavaObject> created = new List<AndroidJavaObject>();

        private readonly IntPtr rawObject;

        /// <summary>Makes a Java object of className; the arguments are not used.</summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            created.Add(this);
            rawObject = new IntPtr(created.Count);
        }

        /// <summary>Stand-in only: every AndroidJavaObject made so far, oldest first.</summary>
        public static IList<AndroidJavaObject> standInCreated
        {
            get
            {
                return created.ToArray();
            }
        }

        /// <summary>Stand-in only: the path last given to setDataSource, or null.</summary>
        public string dataSource { get; private set; }

        /// <summary>Stand-in only: the surface last given to setSurface, zero if none.</summary>
        public IntPtr surface { get; private set; }

        /// <summary>Stand-in only: what setLooping last set.</summary>
        public bool looping { get; private set; }

        /// <summary>Stand-in only: true after start, false again after pause.</summary>
        public bool isPlaying { get; private set; }

        internal static void Reset()
        {
            created.Clear();
        }

        internal static AndroidJavaObject Find(IntPtr raw)
        {
            return created[raw.ToInt32() - 1];
        }

        /// <summary>Calls a Java method that returns nothing.</summary>
        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "setDataSource":
                    dataSource = (string)args[0];
                    break;
                case "setSurface":
                    surface = (IntPtr)args[0];
                    break;
                case "setLooping":
                    looping = (bool)args[0];
                    break;
                case "start":
                    isPlaying = true;
                    break;
                case "pause":
                    isPlaying = false;
                    break;
            }
        }

        /// <summary>The raw JNI reference to this object.</summary>
        public IntPtr GetRawObject()
        {
            return rawObject;
        }

        /// <summary>The raw JNI reference to this object's class; there are no classes here, so zero.</summary>
        public IntPtr GetRawClass()
        {
            return IntPtr.Zero;
        }
    }

    /// <summary>Raw JNI calls, as far as passing a media player its surface needs.</summary>
    public static class AndroidJNI
    {
        private static readonly List<string> methods = new List<string>();

        /// <summary>An id for the named method; the class and the signature are not looked at.</summary>
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
        {
            if (!methods.Contains(name))
            {
                methods.Add(name);
            }
            return new IntPtr(methods.IndexOf(name) + 1);
        }

        /// <summary>Calls the method methodID on the object obj, each argument being its jvalue.l.</summary>
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            string name = methods[methodID.ToInt32() - 1];
            object[] values = new object[args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = args[i].l;
            }
            AndroidJavaObject.Find(obj).Call(name, values);
        }
    }
}
