/*
 * Fills the Game scene's AudioController and UIController with the objects they point at. It
 * creates each child under the game root, the player's camera or the player's weapon as it goes.
 * Build calls BuildAudio and BuildUI only after the player exists, because both use children of
 * that player. Every reference is handed over by field name through Wire.Set, so each string must
 * match a field of the receiving component. Most boards and effects are created and then switched
 * off, so they start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The Game scene's sounds, boards, loading tips and screen effects.</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// Each name is both the child object that gets an AudioSource and the AudioController
        /// field it is set into, so one string here yields one wired sound.
        /// </summary>
        static readonly string[] AudioFields =
        {
            "DrawBow", "BGM", "LoadingAudio", "ShotArrow", "Shot", "ShotArrowLighting", "DrawBowLighting",
            "DrawBowIce", "BoomAudio", "ShotBox", "BirdAudio", "WindAudio", "NewsAudio", "HitFloorAudio",
            "HitWoodAudio", "HitStoneAudio", "IceHitAudio", "PlayerOnhitAudio", "LowHPBGM", "PlayerDownAudio",
            "GameOverAudio", "PlayerAirOutAudio", "HealAudio", "bowup", "ballup"
        };

        /// <summary>
        /// Every AudioFields entry becomes an AudioSource child of the controller's own object, set
        /// into the field of the same name; the remaining fields get camera-side effects and a hit
        /// effect placed under prefabs.
        /// </summary>
        static void BuildAudio(AudioController audio, GameObject camera, GameObject prefabs)
        {
            GameObject root = audio.gameObject;
            foreach (string field in AudioFields)
            {
                Wire.Set(audio, field, Source(root, field));
            }
            // The loading music plays on awake, from the scene's load.
            root.transform.Find("LoadingAudio").GetComponent<AudioSource>().Play();
            Wire.Set(audio, "CamerFade", Wire.Add<Animator>(camera, "CameraFade"));
            // This only reads a ShakeCamera already on the camera and adds none, so the field is
            // null unless the player's camera was built with one.
            Wire.Set(audio, "m_shakeCamera", camera.GetComponent<ShakeCamera>());
            Wire.Set(audio, "shakeImage", Inactive(camera, "ShakeImage"));
            // prefabs is inactive, as Build makes it, so HitWoodEffect is a dormant template
            // rather than a live effect.
            Wire.Set(audio, "hitWoodEffect", Go(prefabs, "HitWoodEffect"));
            Wire.Set(audio, "VenomOnScreen", Wire.Add<ParticleSystem>(camera, "VenomOnScreen"));
            Wire.Set(audio, "test", Go(root, "test"));
            Wire.Set(audio, "move", Go(root, "move"));
        }

        /// <summary>A score board: ShowBorad with its TextGold, TextTime and TextDistance.</summary>
        static ShowBorad Board(GameObject parent, string name)
        {
            // The three Text children exist before ShowBorad is added, so they are already in
            // place whenever that component first runs.
            GameObject go = Go(parent, name);
            foreach (string text in new[] { "TextGold", "TextTime", "TextDistance" })
            {
                Wire.Add<Text>(go, text);
            }
            return go.AddComponent<ShowBorad>();
        }

        static void BuildUI(GameObject game, GameObject player, GameObject camera)
        {
            GameObject ui = Go(game, "UIController");
            UIController c = ui.AddComponent<UIController>();

            // Positions are local to the camera: z 2 puts the board two units ahead along its
            // forward axis, and y -0.5 puts it half a unit below centre.
            GameObject boardBox = Go(camera, "BoradBox", 0f, -0.5f, 2f);
            Wire.Set(c, "BoradBox", boardBox);
            Wire.Set(c, "m_Borad", Board(boardBox, "GameBoard"));
            Wire.Set(c, "ClassBox", Go(ui, "ClassBox"));
            // This makes Loading_0 to Loading_2, each two units in front of the camera; array
            // index i holds Loading_i.
            GameObject[] tips = new GameObject[3];
            for (int i = 0; i < tips.Length; i++)
            {
                tips[i] = Go(camera, "Loading_" + i, 0f, 0f, 2f);
            }
            Wire.Set(c, "LoadingObj", tips);

            // The end board with the "play again" / "return to start" boards (shot) and their
            // Restart / Back siblings (gazed at with UIRay).
            GameObject end = Go(ui, "GameOverBroad");
            Wire.Set(c, "OverShowBroad", Board(end, "EndBoard"));
            // x -1 and 1 split the left and right pair, and y -1.2 and -0.6 split the two rows;
            // the last argument names the BroadKind member, so Restart and Back take the kinds
            // given here rather than their own names.
            EndButton<UIBroads>(end, "PLAYAGAIN", -1f, -1.2f, "PLAYAGAIN");
            EndButton<UIBroads>(end, "RETURNTOSTART", 1f, -1.2f, "RETURNTOSTART");
            EndButton<UIInterface>(end, "Restart", -1f, -0.6f, "PLAYAGAIN");
            EndButton<UIInterface>(end, "Back", 1f, -0.6f, "RETURNTOSTAR");
            // The board is switched off only after its children are built, so the whole end board
            // and its buttons start hidden.
            end.SetActive(false);
            Wire.Set(c, "GameOverBroad", end);
            GameObject pause = Go(ui, "GamePausBroad");
            Wire.Set(c, "PauseShowBroad", Board(pause, "PauseBoard"));
            pause.SetActive(false);
            Wire.Set(c, "GamePausBroad", pause);

            // The temperature display sits one unit ahead of the camera; its child's material
            // comes from a shader named temperature_1.
            GameObject temperature = Go(camera, "temperature", 0f, 0f, 1f);
            WithMat<MeshRenderer>(Go(temperature, "temperature_1"));
            Wire.Set(c, "temperature_skin", temperature);
            Wire.Set(c, "hurt20", Inactive(camera, "hurt_20"));
            // GameOverCamera is a bare root-level object; no Camera component is added to it here.
            GameObject overCamera = new GameObject("GameOverCamera");
            Wire.Set(c, "m_Camera", overCamera);
            Wire.Set(c, "ovrCamera", camera);
            // The camera was found at PlayerCharacter/Camera, so its parent is the PlayerCharacter
            // object.
            Wire.Set(c, "m_CameraParent", camera.transform.parent.gameObject);
            GameObject hurtRoot = Go(camera, "HurtPlaneRoot");
            Wire.Set(c, "HurtPlaneRoot", hurtRoot);
            Wire.Set(c, "HurtPlaneUI", Inactive(hurtRoot, "HurtPlaneUI"));
            // An empty array is set, so a loop over HurtPlane finds nothing.
            Wire.Set(c, "HurtPlane", new GameObject[0]);
            Wire.Set(c, "fadeAnima", Wire.Add<Animator>(camera, "FadePlane"));
            GameObject[] fly = new GameObject[4];
            for (int i = 0; i < fly.Length; i++)
            {
                fly[i] = Go(ui, "FlyParent_" + i);
            }
            Wire.Set(c, "flyParents", fly);

            // If the player lacks any of the children named below, Find returns null and the
            // GetComponent call throws.
            Transform weapon = player.transform.Find("PlayerCharacter/Weapon");
            Wire.Set(c, "BowRender", new SkinnedMeshRenderer[]
            {
                weapon.Find("Bow_main").GetComponent<SkinnedMeshRenderer>(),
                weapon.Find("Bow_main_level_2").GetComponent<SkinnedMeshRenderer>(),
                weapon.Find("Weapon_boom").GetComponent<SkinnedMeshRenderer>()
            });
            Wire.Set(c, "ArrowRender", new MeshRenderer[]
            {
                weapon.Find("Arrow_level_1").GetComponent<MeshRenderer>(),
                weapon.Find("ArrowLeve2").GetComponent<MeshRenderer>(),
                weapon.Find("ArrowLeve3_1").GetComponent<MeshRenderer>(),
                weapon.Find("ArrowLeve3_2").GetComponent<MeshRenderer>()
            });

            GameObject mid = Go(camera, "MidWayCanvas", 0f, 0f, 2f);
            UIMidWayCanvas canvas = mid.AddComponent<UIMidWayCanvas>();
            // Each pair is a group object on the canvas and the Text inside it; for example,
            // Group_Coin holds Coin_num.
            string[][] groups = { new[] { "Stage_Title", "Stage_num" }, new[] { "Group_Coin", "Coin_num" }, new[] { "Group_Hit", "Hit_num" }, new[] { "Group_Distance", "Distance_num" } };
            foreach (string[] g in groups)
            {
                Wire.Add<Text>(Go(mid, g[0]), g[1]);
            }
            // The canvas starts hidden once its texts exist; UIController is given the component,
            // not the object.
            mid.SetActive(false);
            Wire.Set(c, "ContentCanvas", canvas);
            Wire.Set(c, "AimBall", Go(camera, "AimBall", 0f, 0f, 3f));
            Wire.Set(c, "BlackPlane", Inactive(camera, "BlackPlane"));
            // HealEffect is inactive, so its ParticleSystem stays idle until the object is
            // switched on.
            GameObject heal = Inactive(camera, "HealEffect");
            Wire.Set(c, "HealEffect", heal.AddComponent<ParticleSystem>());
        }

        /// <summary>One of the end board's boards: a BoxCollider (trigger), an Animator and its Kind.</summary>
        static void EndButton<T>(GameObject end, string name, float x, float y, string kind) where T : MonoBehaviour
        {
            GameObject go = Go(end, name, x, y, 0f);
            Box(go, new Vector3(1.5f, 0.5f, 0.5f), true);
            go.AddComponent<Animator>();
            T button = go.AddComponent<T>();
            // BroadKind is looked up by reflection as a non-public nested type of T, so both
            // UIBroads and UIInterface must declare it. Enum.Parse turns the kind string into that
            // enum's value and throws if the name is not a member.
            System.Type kinds = typeof(T).GetNestedType("BroadKind", System.Reflection.BindingFlags.NonPublic);
            Wire.Set(button, "Kind", System.Enum.Parse(kinds, kind));
        }
    }
}
