// A stand-in for the Unity engine: WWW (plain file paths only), VR input tracking,
// the UnityEngine.AI namespace, and the reset of the plain types' static state.

using System.IO;

namespace UnityEngine
{
    /// <summary>The static state kept by the plain stand-in types, for a fresh start between tests.</summary>
    internal static class PlainState
    {
        /// <summary>
        /// Forgets the render settings, the last plugin event, the shaders
        /// found and the Java objects made.
        /// </summary>
        internal static void Reset()
        {
            RenderSettings.Reset();
            GL.Reset();
            Shader.Reset();
            AndroidJavaObject.Reset();
        }
    }

    /// <summary>
    /// Fetches a URL. Here it is a plain path (Application.streamingAssetsPath
    /// is a plain folder), read at once in the constructor, so it is done
    /// before anyone waits for it. When there is no such file, error says so
    /// and bytes is empty.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] data = new byte[0];
        private readonly string failure;

        /// <summary>Reads the file at path url.</summary>
        public WWW(string url)
        {
            if (File.Exists(url))
            {
                data = File.ReadAllBytes(url);
            }
            else
            {
                failure = "Couldn't open file " + url;
            }
        }

        /// <summary>Null when the file was read, otherwise what went wrong.</summary>
        public string error
        {
            get
            {
                return failure;
            }
        }

        /// <summary>The file's contents; empty on error.</summary>
        public byte[] bytes
        {
            get
            {
                return data;
            }
        }

        /// <summary>The file was read in the constructor, so a coroutine need not wait.</summary>
        public override bool keepWaiting
        {
            get
            {
                return false;
            }
        }
    }
}

namespace UnityEngine.VR
{
    /// <summary>Head tracking of the VR device.</summary>
    public static class InputTracking
    {
        /// <summary>Makes the current head pose the origin; there is no head here.</summary>
        public static void Recenter()
        {
        }
    }
}

namespace UnityEngine.AI
{
    // The game only names this namespace in a using directive; nothing in it is used.
    internal static class NamespacePlaceholder
    {
    }
}
