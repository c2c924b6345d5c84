// A stand-in for the Unity engine: rendering types that keep the state set on
// them and answer it back. Nothing is ever drawn.

using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known here only by its name.</summary>
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        /// <summary>
        /// The shader with this name. The stand-in has every shader: the same
        /// name always gives the same Shader object.
        /// </summary>
        public static Shader Find(string name)
        {
            if (name == null)
            {
                return null;
            }
            Shader shader;
            if (!found.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                found[name] = shader;
            }
            return shader;
        }

        private Shader()
        {
        }

        internal static void Reset()
        {
            found.Clear();
        }
    }

    /// <summary>A texture: its size and a native handle, no pixels.</summary>
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public int width { get; protected set; }

        public int height { get; protected set; }

        /// <summary>
        /// The texture's handle in the graphics API. Here a number that is
        /// different for each texture and stays the same for one texture.
        /// </summary>
        public IntPtr GetNativeTexturePtr()
        {
            return new IntPtr(0x10000L + GetInstanceID());
        }
    }

    /// <summary>A 2D texture of the given size.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>A 2D image for the UI; the stand-in holds no pixels.</summary>
    public class Sprite : Object
    {
    }

    /// <summary>
    /// A material: a shader and the property values set on it. Properties not
    /// set answer 0 or null; a texture's scale (tiling) is (1, 1) until set.
    /// </summary>
    public class Material : Object
    {
        private const string MainTextureProperty = "_MainTex";

        // Each table is replaced, never changed, when a value is set, so a
        // copy of a material (new Material(m), or Instantiate) can share them.
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> textureScales = new Dictionary<string, Vector2>();

        /// <summary>A material using the given shader, with no properties set.</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        /// <summary>A copy of source: its name, shader and every property value.</summary>
        public Material(Material source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            name = source.name;
            shader = source.shader;
            floats = source.floats;
            textures = source.textures;
            textureScales = source.textureScales;
        }

        public Shader shader { get; set; }

        /// <summary>The "_MainTex" texture.</summary>
        public Texture mainTexture
        {
            get
            {
                Texture texture;
                textures.TryGetValue(MainTextureProperty, out texture);
                return texture;
            }
            set
            {
                textures = With(textures, MainTextureProperty, value);
            }
        }

        /// <summary>The "_MainTex" texture's scale (tiling).</summary>
        public Vector2 mainTextureScale
        {
            get
            {
                Vector2 scale;
                if (!textureScales.TryGetValue(MainTextureProperty, out scale))
                {
                    scale = new Vector2(1f, 1f);
                }
                return scale;
            }
            set
            {
                textureScales = With(textureScales, MainTextureProperty, value);
            }
        }

        public void SetFloat(string name, float value)
        {
            floats = With(floats, name, value);
        }

        /// <summary>The float last set under this name, or 0.</summary>
        public float GetFloat(string name)
        {
            float value;
            floats.TryGetValue(name, out value);
            return value;
        }

        private static Dictionary<string, T> With<T>(Dictionary<string, T> table, string name, T value)
        {
            Dictionary<string, T> changed = new Dictionary<string, T>(table);
            changed[name] = value;
            return changed;
        }
    }

    /// <summary>
    /// Draws an object. Here it keeps enabled and its material.
    /// Reading material gives this renderer its own copy of the shared
    /// material, named "... (Instance)", made once and used from then on;
    /// sharedMaterial is the material in use, whether shared or that copy.
    /// </summary>
    public class Renderer : Component
    {
        private Material current;

        // Whether current is the copy this renderer made; a renderer copied by
        // Instantiate shares the material but not the ownership.
        [NonSerialized]
        private bool ownCopy;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial
        {
            get
            {
                return current;
            }
            set
            {
                current = value;
                ownCopy = false;
            }
        }

        public Material material
        {
            get
            {
                if (!ownCopy && current != null)
                {
                    Material copy = new Material(current);
                    copy.name = current.name + " (Instance)";
                    current = copy;
                    ownCopy = true;
                }
                return current;
            }
            set
            {
                current = value;
                ownCopy = false;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    /// <summary>A trail behind a moving object; Clear only drops the trail.</summary>
    public class TrailRenderer : Renderer
    {
        /// <summary>Removes every point of the trail; the stand-in has none to remove.</summary>
        public void Clear()
        {
        }
    }

    /// <summary>A line through a list of points, which it keeps.</summary>
    public class LineRenderer : Renderer
    {
        private Vector3[] positions = new Vector3[0];

        /// <summary>Whether the points are in world space rather than the object's own.</summary>
        public bool useWorldSpace { get; set; } = true;

        /// <summary>
        /// The number of points. Growing it keeps the points there were and
        /// adds zero points; shrinking it drops the last ones.
        /// </summary>
        public int positionCount
        {
            get
            {
                return positions.Length;
            }
            set
            {
                int count = value < 0 ? 0 : value;
                Array.Resize(ref positions, count);
            }
        }

        /// <summary>The old way to set positionCount.</summary>
        [Obsolete("Use positionCount instead.")]
        public void SetVertexCount(int count)
        {
            positionCount = count;
        }

        /// <summary>
        /// Sets the points from the start of the array, as many as fit in
        /// positionCount; set positionCount first.
        /// </summary>
        public void SetPositions(Vector3[] positions)
        {
            if (positions == null)
            {
                throw new ArgumentNullException("positions");
            }
            int count = Math.Min(positions.Length, this.positions.Length);
            Array.Copy(positions, this.positions, count);
        }
    }

    /// <summary>Which depth textures a camera makes; flags.</summary>
    [Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    /// <summary>A camera: it keeps its settings and renders nothing.</summary>
    public class Camera : Behaviour
    {
        public DepthTextureMode depthTextureMode { get; set; }

        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera",
        /// or null if there is none.
        /// </summary>
        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                if (tagged == null)
                {
                    return null;
                }
                foreach (GameObject candidate in tagged)
                {
                    Camera camera = candidate.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>The scene's render settings.</summary>
    public static class RenderSettings
    {
        public static Material skybox { get; set; }

        /// <summary>The fog colour; a new scene's is mid grey.</summary>
        public static Color fogColor { get; set; } = DefaultFogColor;

        private static Color DefaultFogColor
        {
            get
            {
                return new Color(0.5f, 0.5f, 0.5f, 1f);
            }
        }

        internal static void Reset()
        {
            skybox = null;
            fogColor = DefaultFogColor;
        }
    }

    /// <summary>Low-level graphics calls; here they are only recorded.</summary>
    public static class GL
    {
        /// <summary>
        /// Sends eventID to the native render plugins. Nothing receives it here;
        /// lastPluginEventID keeps the last one sent.
        /// </summary>
        public static void IssuePluginEvent(int eventID)
        {
            lastPluginEventID = eventID;
        }

        /// <summary>Stand-in only: the last event ID given to IssuePluginEvent, 0 before any.</summary>
        public static int lastPluginEventID { get; private set; }

        internal static void Reset()
        {
            lastPluginEventID = 0;
        }
    }
}
