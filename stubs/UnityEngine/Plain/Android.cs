// A stand-in for the Unity engine: the bridge to Android's Java classes. There
// is no Java here: the classes the game uses are played by small .NET objects
// (in UnityEngine.AndroidStandIn) that keep their state as the Android
// documentation describes it, so a test can read it back.

using System;
using System.Collections.Generic;
using UnityEngine.AndroidStandIn;

namespace UnityEngine
{
    /// <summary>A Java exception, thrown on the .NET side; its message is the Java exception's.</summary>
    public sealed class AndroidJavaException : Exception
    {
        internal AndroidJavaException(string message)
            : base(message)
        {
        }
    }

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
    /// A Java object made from .NET. Only the Java classes known to the
    /// stand-in can be made (android.media.MediaPlayer); any other class name
    /// throws, as an unknown class does on a device. Calls go to the object's
    /// stand-in peer, which a test can read through standInPeer.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        private static readonly List<AndroidJavaObject> created = new List<AndroidJavaObject>();

        private readonly JavaPeer peer;
        private IntPtr rawObject;

        /// <summary>
        /// Makes a Java object of className (dots or slashes both work), passing
        /// args to its constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            peer = JavaPeer.Create(className, args ?? new object[0]);
            rawObject = JavaHandles.Register(this);
            lock (created)
            {
                created.Add(this);
            }
        }

        /// <summary>Stand-in only: the Java side of this object, e.g. a MediaPlayerPeer.</summary>
        public JavaPeer standInPeer
        {
            get
            {
                return peer;
            }
        }

        /// <summary>Stand-in only: every AndroidJavaObject made so far, oldest first.</summary>
        public static IList<AndroidJavaObject> standInCreated
        {
            get
            {
                lock (created)
                {
                    return created.ToArray();
                }
            }
        }

        internal static void Reset()
        {
            lock (created)
            {
                created.Clear();
            }
            JavaHandles.Clear();
        }

        /// <summary>Calls a Java method that returns nothing.</summary>
        public void Call(string methodName, params object[] args)
        {
            peer.Invoke(methodName, args ?? new object[0]);
        }

        /// <summary>Calls a Java method and gives back what it returns.</summary>
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result = peer.Invoke(methodName, args ?? new object[0]);
            if (result == null)
            {
                return default(ReturnType);
            }
            return (ReturnType)result;
        }

        /// <summary>The raw JNI reference to this object; zero once disposed.</summary>
        public IntPtr GetRawObject()
        {
            return rawObject;
        }

        /// <summary>The raw JNI reference to this object's class.</summary>
        public IntPtr GetRawClass()
        {
            return JavaHandles.ClassHandle(peer.className);
        }

        /// <summary>Lets go of the Java object; its raw reference is no longer valid.</summary>
        public void Dispose()
        {
            JavaHandles.Unregister(rawObject);
            rawObject = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Raw JNI calls. On a device a Java exception thrown inside one stays
    /// pending instead of reaching .NET; here it is simply dropped.
    /// </summary>
    public static class AndroidJNI
    {
        /// <summary>
        /// The id of the named method with the JNI signature sig in the class
        /// clazz (from GetRawClass); zero when there is no such method.
        /// </summary>
        public static IntPtr GetMethodID(IntPtr clazz, string name, string sig)
        {
            string className = JavaHandles.ClassName(clazz);
            if (className == null || !JavaPeer.HasMethod(className, name, sig))
            {
                return IntPtr.Zero;
            }
            return JavaHandles.MethodHandle(className, name, sig);
        }

        /// <summary>
        /// Calls the method methodID on the object obj (from GetRawObject).
        /// Each argument is the object reference in its jvalue.l, handed on as
        /// it is (MediaPlayer's setSurface keeps it as its surface).
        /// </summary>
        public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            AndroidJavaObject target = JavaHandles.Find(obj);
            JavaHandles.Method method = JavaHandles.MethodOf(methodID);
            if (target == null)
            {
                throw new ArgumentException("No live Java object has this reference.", "obj");
            }
            if (method == null || method.className != target.standInPeer.className)
            {
                throw new ArgumentException("No method of the object's class has this id.", "methodID");
            }
            object[] values = new object[args == null ? 0 : args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = args[i].l;
            }
            try
            {
                target.standInPeer.Invoke(method.name, values);
            }
            catch (AndroidJavaException)
            {
                // Left pending on the Java side, where nothing asks for it.
            }
        }
    }
}

namespace UnityEngine.AndroidStandIn
{
    /// <summary>Stand-in only: the raw references handed out for objects, classes and methods.</summary>
    internal static class JavaHandles
    {
        internal sealed class Method
        {
            internal string className;
            internal string name;
            internal string signature;
        }

        private static readonly object gate = new object();
        private static readonly Dictionary<IntPtr, AndroidJavaObject> objects = new Dictionary<IntPtr, AndroidJavaObject>();
        private static readonly Dictionary<string, IntPtr> classes = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<IntPtr, string> classNames = new Dictionary<IntPtr, string>();
        private static readonly Dictionary<string, IntPtr> methodIds = new Dictionary<string, IntPtr>();
        private static readonly Dictionary<IntPtr, Method> methods = new Dictionary<IntPtr, Method>();
        private static long last = 0x1000;

        private static IntPtr Next()
        {
            last += 0x10;
            return new IntPtr(last);
        }

        internal static void Clear()
        {
            lock (gate)
            {
                objects.Clear();
                classes.Clear();
                classNames.Clear();
                methodIds.Clear();
                methods.Clear();
            }
        }

        internal static IntPtr Register(AndroidJavaObject javaObject)
        {
            lock (gate)
            {
                IntPtr handle = Next();
                objects[handle] = javaObject;
                return handle;
            }
        }

        internal static void Unregister(IntPtr handle)
        {
            lock (gate)
            {
                objects.Remove(handle);
            }
        }

        internal static AndroidJavaObject Find(IntPtr handle)
        {
            lock (gate)
            {
                AndroidJavaObject javaObject;
                objects.TryGetValue(handle, out javaObject);
                return javaObject;
            }
        }

        internal static IntPtr ClassHandle(string className)
        {
            lock (gate)
            {
                IntPtr handle;
                if (!classes.TryGetValue(className, out handle))
                {
                    handle = Next();
                    classes[className] = handle;
                    classNames[handle] = className;
                }
                return handle;
            }
        }

        internal static string ClassName(IntPtr handle)
        {
            lock (gate)
            {
                string className;
                classNames.TryGetValue(handle, out className);
                return className;
            }
        }

        internal static IntPtr MethodHandle(string className, string name, string signature)
        {
            lock (gate)
            {
                string key = className + "." + name + signature;
                IntPtr handle;
                if (!methodIds.TryGetValue(key, out handle))
                {
                    handle = Next();
                    methodIds[key] = handle;
                    methods[handle] = new Method { className = className, name = name, signature = signature };
                }
                return handle;
            }
        }

        internal static Method MethodOf(IntPtr handle)
        {
            lock (gate)
            {
                Method method;
                methods.TryGetValue(handle, out method);
                return method;
            }
        }
    }

    /// <summary>Stand-in only: the Java side of an AndroidJavaObject.</summary>
    public abstract class JavaPeer
    {
        private readonly string javaClassName;

        protected JavaPeer(string className)
        {
            javaClassName = className;
        }

        /// <summary>The Java class name, with dots (e.g. android.media.MediaPlayer).</summary>
        public string className
        {
            get
            {
                return javaClassName;
            }
        }

        internal static JavaPeer Create(string className, object[] args)
        {
            string name = Normalize(className);
            if (name == MediaPlayerPeer.JavaClassName && args.Length == 0)
            {
                return new MediaPlayerPeer();
            }
            if (name == MediaPlayerPeer.JavaClassName)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + name + " takes " + args.Length + " arguments");
            }
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
        }

        internal static bool HasMethod(string className, string name, string signature)
        {
            if (className == MediaPlayerPeer.JavaClassName)
            {
                return MediaPlayerPeer.HasMethod(name, signature);
            }
            return false;
        }

        /// <summary>Runs the named method; unknown methods, or wrong arguments, throw NoSuchMethodError.</summary>
        internal abstract object Invoke(string methodName, object[] args);

        protected AndroidJavaException NoSuchMethod(string methodName, object[] args)
        {
            return new AndroidJavaException("java.lang.NoSuchMethodError: no method " + methodName + " taking " + args.Length + " arguments in class " + javaClassName);
        }

        private static string Normalize(string className)
        {
            if (className == null)
            {
                throw new ArgumentNullException("className");
            }
            return className.Replace('/', '.');
        }
    }

    /// <summary>The states of android.media.MediaPlayer, as in its documentation.</summary>
    public enum MediaPlayerState
    {
        Idle,
        Initialized,
        Prepared,
        Started,
        Paused,
        Stopped,
        PlaybackCompleted,
        Error,
        End
    }

    /// <summary>
    /// Stand-in only: android.media.MediaPlayer, keeping the state machine of
    /// Android's documentation (no media is read or played):
    /// a new player is Idle; setDataSource(String) is allowed only in Idle
    /// (else IllegalStateException, state unchanged) and leads to Initialized;
    /// prepare() from Initialized or Stopped leads to Prepared; start() from
    /// Prepared, Started, Paused or PlaybackCompleted leads to Started;
    /// pause() from Started, Paused or PlaybackCompleted leads to Paused;
    /// stop() from Prepared, Started, Paused, Stopped or PlaybackCompleted
    /// leads to Stopped; release() leads to End from anywhere. Those methods
    /// called in any other state throw IllegalStateException and, except in
    /// Idle and End, move the player to Error. setSurface is allowed in every
    /// state, setLooping in every state but Error, isPlaying and isLooping in
    /// every state; all but release throw in End.
    /// </summary>
    public sealed class MediaPlayerPeer : JavaPeer
    {
        internal const string JavaClassName = "android.media.MediaPlayer";

        internal MediaPlayerPeer()
            : base(JavaClassName)
        {
            state = MediaPlayerState.Idle;
        }

        /// <summary>Where the player is in its state machine.</summary>
        public MediaPlayerState state { get; private set; }

        /// <summary>The path given to setDataSource, or null.</summary>
        public string dataSource { get; private set; }

        /// <summary>The surface given to setSurface (its raw reference), zero if none.</summary>
        public IntPtr surface { get; private set; }

        /// <summary>Whether setLooping(true) was last called.</summary>
        public bool looping { get; private set; }

        /// <summary>Whether the player is playing, that is in the Started state.</summary>
        public bool isPlaying
        {
            get
            {
                return state == MediaPlayerState.Started;
            }
        }

        internal static bool HasMethod(string name, string signature)
        {
            switch (name)
            {
                case "setSurface":
                    return signature == "(Landroid/view/Surface;)V";
                case "setDataSource":
                    return signature == "(Ljava/lang/String;)V";
                case "setLooping":
                    return signature == "(Z)V";
                case "isPlaying":
                case "isLooping":
                    return signature == "()Z";
                case "prepare":
                case "start":
                case "pause":
                case "stop":
                case "release":
                    return signature == "()V";
                default:
                    return false;
            }
        }

        internal override object Invoke(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "setSurface":
                    Expect(methodName, args, 1);
                    return SetSurface(args[0]);
                case "setDataSource":
                    Expect(methodName, args, 1);
                    if (!(args[0] is string))
                    {
                        throw NoSuchMethod(methodName, args);
                    }
                    return SetDataSource((string)args[0]);
                case "setLooping":
                    Expect(methodName, args, 1);
                    if (!(args[0] is bool))
                    {
                        throw NoSuchMethod(methodName, args);
                    }
                    return SetLooping((bool)args[0]);
                case "isPlaying":
                    Expect(methodName, args, 0);
                    ThrowIfReleased();
                    return isPlaying;
                case "isLooping":
                    Expect(methodName, args, 0);
                    ThrowIfReleased();
                    return looping;
                case "prepare":
                    Expect(methodName, args, 0);
                    return Move(MediaPlayerState.Prepared, MediaPlayerState.Initialized, MediaPlayerState.Stopped);
                case "start":
                    Expect(methodName, args, 0);
                    return Move(MediaPlayerState.Started, MediaPlayerState.Prepared, MediaPlayerState.Started, MediaPlayerState.Paused, MediaPlayerState.PlaybackCompleted);
                case "pause":
                    Expect(methodName, args, 0);
                    return Move(MediaPlayerState.Paused, MediaPlayerState.Started, MediaPlayerState.Paused, MediaPlayerState.PlaybackCompleted);
                case "stop":
                    Expect(methodName, args, 0);
                    return Move(MediaPlayerState.Stopped, MediaPlayerState.Prepared, MediaPlayerState.Started, MediaPlayerState.Paused, MediaPlayerState.Stopped, MediaPlayerState.PlaybackCompleted);
                case "release":
                    Expect(methodName, args, 0);
                    state = MediaPlayerState.End;
                    return null;
                default:
                    throw NoSuchMethod(methodName, args);
            }
        }

        private void Expect(string methodName, object[] args, int count)
        {
            if (args.Length != count)
            {
                throw NoSuchMethod(methodName, args);
            }
        }

        private object SetSurface(object value)
        {
            ThrowIfReleased();
            if (value == null)
            {
                surface = IntPtr.Zero;
            }
            else if (value is IntPtr)
            {
                surface = (IntPtr)value;
            }
            else if (value is AndroidJavaObject)
            {
                surface = ((AndroidJavaObject)value).GetRawObject();
            }
            else
            {
                throw NoSuchMethod("setSurface", new object[] { value });
            }
            return null;
        }

        private object SetDataSource(string path)
        {
            ThrowIfReleased();
            if (state != MediaPlayerState.Idle)
            {
                throw IllegalState();
            }
            dataSource = path;
            state = MediaPlayerState.Initialized;
            return null;
        }

        private object SetLooping(bool value)
        {
            ThrowIfReleased();
            if (state == MediaPlayerState.Error)
            {
                return null;
            }
            looping = value;
            return null;
        }

        private object Move(MediaPlayerState to, params MediaPlayerState[] from)
        {
            ThrowIfReleased();
            if (Array.IndexOf(from, state) < 0)
            {
                if (state != MediaPlayerState.Idle)
                {
                    state = MediaPlayerState.Error;
                }
                throw IllegalState();
            }
            state = to;
            return null;
        }

        private void ThrowIfReleased()
        {
            if (state == MediaPlayerState.End)
            {
                throw IllegalState();
            }
        }

        private static AndroidJavaException IllegalState()
        {
            return new AndroidJavaException("java.lang.IllegalStateException");
        }
    }
}
