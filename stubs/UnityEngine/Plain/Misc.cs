// A stand-in for the Unity engine: WWW (local files only), VR input tracking,
// the UnityEngine.AI namespace, and the reset of the plain types' static state.

using System;
using System.IO;
using System.IO.Compression;
using System.Text;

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
    /// Fetches a URL. The stand-in reads local files only, at once, in the
    /// constructor, so it is done before anyone waits for it. It takes
    /// "file://" + path, a plain path, or "jar:file://" + archive + "!/" +
    /// entry (a file inside a zip archive such as an APK). On failure, error
    /// says why, bytes is empty and text is "".
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private const string JarPrefix = "jar:";
        private const string FilePrefix = "file://";

        private readonly byte[] data = new byte[0];
        private readonly string failure;

        /// <summary>Reads the file url names.</summary>
        public WWW(string url)
        {
            if (url == null)
            {
                throw new ArgumentNullException("url");
            }
            try
            {
                data = Read(url);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is InvalidDataException || e is NotSupportedException || e is ArgumentException)
            {
                failure = e.Message;
            }
        }

        /// <summary>Always true: the file was read in the constructor.</summary>
        public bool isDone
        {
            get
            {
                return true;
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

        /// <summary>The file's contents as UTF-8 text (a byte order mark is dropped); "" on error.</summary>
        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>A coroutine waits on this while it is not done, so never.</summary>
        public override bool keepWaiting
        {
            get
            {
                return !isDone;
            }
        }

        private static byte[] Read(string url)
        {
            if (url.StartsWith(JarPrefix, StringComparison.OrdinalIgnoreCase))
            {
                string inner = StripFile(url.Substring(JarPrefix.Length));
                int bang = inner.IndexOf("!/", StringComparison.Ordinal);
                if (bang < 0)
                {
                    throw new ArgumentException("A jar URL needs \"!/\" between the archive and the entry: " + url);
                }
                return ReadEntry(inner.Substring(0, bang), inner.Substring(bang + 2));
            }
            string path = StripFile(url);
            if (path.Contains("://"))
            {
                throw new NotSupportedException("The stand-in reads local files only, not " + url);
            }
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Couldn't open file " + path, path);
            }
            return File.ReadAllBytes(path);
        }

        private static string StripFile(string url)
        {
            if (url.StartsWith(FilePrefix, StringComparison.OrdinalIgnoreCase))
            {
                return url.Substring(FilePrefix.Length);
            }
            return url;
        }

        private static byte[] ReadEntry(string archivePath, string entryName)
        {
            if (!File.Exists(archivePath))
            {
                throw new FileNotFoundException("Couldn't open file " + archivePath, archivePath);
            }
            using (ZipArchive archive = ZipFile.OpenRead(archivePath))
            {
                ZipArchiveEntry entry = archive.GetEntry(entryName);
                if (entry == null)
                {
                    throw new FileNotFoundException("Couldn't open file " + entryName + " in " + archivePath, entryName);
                }
                using (Stream stream = entry.Open())
                using (MemoryStream copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    return copy.ToArray();
                }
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
