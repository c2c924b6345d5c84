/*
 * Builds the Game scene from empty objects. It creates a GameController with the skybox, an
 * inactive Prefabs root for templates, a tagged RecycleBin, the player, audio, patches, UI,
 * achievements, the head-shot combo and the pool. Build's order matters: the player is built first
 * because audio and UI are given the camera found inside it. The internal helpers create named
 * children that the other GameScene parts share.
 */
using UnityEngine;

namespace Example
{
    /// <summary>Builds the Game scene's objects, names, tags and references (art is blank).</summary>
    public static partial class GameScene
    {
        /// <summary>Height above a patch's origin at which the player rides.</summary>
        public const float RideHeight = 15f;

        public static void Build()
        {
            // One Material serves both as RenderSettings.skybox and as the only entry of
            // GameController's skyBox array.
            Material sky = Mat("Skybox");
            RenderSettings.skybox = sky;

            GameObject game = new GameObject("GameController");
            game.tag = "GameController";
            Wire.Set(game.AddComponent<GameController>(), "skyBox", new Material[] { sky });

            // Prefabs is switched off before anything is put under it, so every template built
            // there is inactive in the hierarchy.
            GameObject prefabs = new GameObject("Prefabs");
            prefabs.SetActive(false);

            // The RecycleBin tag is what lets BuildAutoWeapon find this object with FindWithTag.
            GameObject bin = new GameObject("RecycleBin");
            bin.tag = "RecycleBin";
            AudioController audio = Wire.Add<AudioController>(game, "AudioController");
            GameObject player = BuildPlayer(game, prefabs, bin);
            // This needs the player to have a PlayerCharacter/Camera child; otherwise Find returns
            // null and reading gameObject throws.
            GameObject camera = player.transform.Find("PlayerCharacter/Camera").gameObject;
            BuildAudio(audio, camera, prefabs);
            BuildPatches(game);
            BuildUI(game, player, camera);

            new GameObject("AchievementController").AddComponent<AchievementController>();
            BuildHeadShotCombo();
            GamePool.BuildPool();
        }

        /// <summary>A blank object under a parent, at a local position.</summary>
        internal static GameObject Go(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
        {
            return Wire.Child(parent, name, new Vector3(x, y, z));
        }

        internal static GameObject Inactive(GameObject parent, string name)
        {
            // The child is switched off right after it is made, so it and all its descendants stay
            // out of play until activated.
            GameObject go = Go(parent, name);
            go.SetActive(false);
            return go;
        }

        internal static Material Mat(string name)
        {
            // The shader is found by the given name, and the material takes that name too.
            Material m = new Material(Shader.Find(name));
            m.name = name;
            return m;
        }

        internal static T WithMat<T>(GameObject go) where T : Renderer
        {
            T r = go.AddComponent<T>();
            // The material and its shader are both named after the object, so each renderer built
            // this way gets its own material.
            r.sharedMaterial = Mat(go.name);
            return r;
        }

        internal static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = size;
            box.isTrigger = trigger;
            return box;
        }

        internal static AudioSource Source(GameObject parent, string name)
        {
            return Wire.Add<AudioSource>(parent, name);
        }

        /// <summary>An object with the given number of blank children (effect stages and the like).</summary>
        internal static GameObject WithChildren(GameObject parent, string name, int count)
        {
            GameObject go = Go(parent, name);
            // Names run from 0: count 3 under "Fx" gives inactive Fx_0, Fx_1 and Fx_2, while count
            // 0 gives a bare object.
            for (int i = 0; i < count; i++)
            {
                Inactive(go, name + "_" + i);
            }
            return go;
        }

        static void BuildHeadShotCombo()
        {
            GameObject root = new GameObject("HeadShotCombo");
            HeadShotCombo combo = root.AddComponent<HeadShotCombo>();
            GameObject shown = Go(root, "Combo");
            shown.AddComponent<UnityEngine.UI.Image>();
            shown.AddComponent<Animator>();
            Wire.Add<UnityEngine.UI.Text>(shown, "ComboText");
            // The shown combo, with its Image, Animator and ComboText, starts hidden;
            // HeadShotCombo receives three blank Sprites.
            shown.SetActive(false);
            Wire.Set(combo, "Combo", shown);
            Wire.Set(combo, "image", new Sprite[] { new Sprite(), new Sprite(), new Sprite() });
        }
    }
}
