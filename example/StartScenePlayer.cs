using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The lobby's player: PlayerController → PlayerCharacter with its Weapon (bow models), Parabola,
    /// head Camera (the main camera) and the Arrow template, without balloons.
    /// </summary>
    public static partial class StartScene
    {
        /// <summary>An object drawn with a renderer of its own material (a placeholder model).</summary>
        public static GameObject Model(GameObject parent, string name)
        {
            GameObject go = Wire.Child(parent, name);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = name };
            return go;
        }

        /// <summary>A placeholder with two children (two effect stages).</summary>
        private static GameObject Staged(GameObject parent, string name, bool active)
        {
            GameObject go = Wire.Child(parent, name);
            Wire.Child(go, "Stage_1").SetActive(false);
            Wire.Child(go, "Stage_2").SetActive(false);
            go.SetActive(active);
            return go;
        }

        /// <summary>Gives every AudioSource field of a component a blank source of its own.</summary>
        public static void FillAudio(Component component)
        {
            foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.FieldType == typeof(AudioSource) && f.GetValue(component) == null)
                {
                    f.SetValue(component, Wire.Add<AudioSource>(component.gameObject, f.Name));
                }
            }
        }

        /// <summary>Builds the player under parent; returns its Weapon (the bows on hands).</summary>
        public static Weapon BuildPlayer(GameObject parent, GameObject recycleBin, out GameObject cam)
        {
            GameObject controller = Wire.Child(parent, "PlayerController");
            controller.AddComponent<PlayerController>();
            GameObject body = Wire.Child(controller, "PlayerCharacter");
            PlayerCharacter character = body.AddComponent<PlayerCharacter>();

            cam = Wire.Child(body, "Camera", new Vector3(0f, 1.6f, 0f));
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.AddComponent<AudioListener>();

            GameObject aim = Wire.Child(body, "ParabolaPos", new Vector3(0f, 1.5f, 0.5f));
            GameObject hand = Wire.Child(body, "WeaponPos", new Vector3(0.2f, 1.4f, 0.4f));
            Wire.Set(character, "recycleBin", recycleBin);
            Wire.Set(character, "ParabolaPos", aim);
            Wire.Set(character, "AllParabolaPos", new GameObject[] { aim, aim, aim, aim });
            Wire.Set(character, "BalloonLeakRoot", Wire.Child(body, "BalloonLeakRoot"));

            GameObject bow = Wire.Child(body, "Weapon");
            Weapon weapon = bow.AddComponent<Weapon>();
            foreach (string name in new[] { "Bow_main", "Bow_main_level_2", "Weapon_boom", "Weapon_ice" })
            {
                GameObject model = Wire.Child(bow, name);
                model.AddComponent<Animator>();
                model.AddComponent<BowAnimationCallBack>();
                Model(model, name + "_Mesh");
            }
            Wire.Set(weapon, "weaponPos", hand);
            Wire.Set(weapon, "arrow", new GameObject[] { Staged(bow, "Arrow_Level_1", true) });
            Wire.Set(weapon, "ArrowLeve2", Staged(bow, "Arrow_Level_2", true));
            Wire.Set(weapon, "ArrowLeve3_1", Staged(bow, "Arrow_Level_3_1", false));
            Wire.Set(weapon, "ArrowLeve3_2", Staged(bow, "Arrow_Level_3_2", false));
            Wire.Set(weapon, "iceShader", new GameObject[2]);
            Wire.Set(weapon, "weaponEffect", new GameObject[0]);
            Wire.Set(weapon, "BulletEffect", new GameObject[0]);

            GameObject arc = Wire.Child(body, "Parabola");
            arc.layer = LayerMask.NameToLayer("Parabola");
            arc.AddComponent<LineRenderer>();
            Parabola parabola = arc.AddComponent<Parabola>();
            GameObject arcCube = Wire.Child(arc, "cube");
            arcCube.SetActive(false);
            Wire.Set(parabola, "cube", arcCube);

            BuildArrow(body, aim.transform.localPosition);
            return weapon;
        }

        /// <summary>The arrow template, named exactly Arrow; shots are its clones.</summary>
        private static void BuildArrow(GameObject body, Vector3 localPosition)
        {
            GameObject go = Wire.Child(body, "Arrow", localPosition);
            go.layer = LayerMask.NameToLayer("Bullet");
            go.transform.localScale = new Vector3(0.1f, 0.1f, 1f);
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Rigidbody>().useGravity = false;
            Arrow arrow = go.AddComponent<Arrow>();
            ArrowEffect effect = go.AddComponent<ArrowEffect>();
            GameObject audio = Wire.Child(go, "ArrowAudio");
            for (int i = 0; i < 7; i++)
            {
                Wire.Add<AudioSource>(audio, "ArrowAudio_" + i);
            }
            Model(go, "Modle");
            foreach (string name in new[] { "Ammo_Boom", "Ammo_Lighting", "Ammo_Ice", "Autoarrow_fast", "cube" })
            {
                Wire.Child(go, name).SetActive(false);
            }
            Wire.Child(go, "V_Arrow_Trail");
            Wire.Set(arrow, "cube", go.transform.Find("cube").gameObject);
            Wire.Set(effect, "top", Wire.Child(go, "top", new Vector3(0f, 0f, 0.5f)));
            Wire.Set(effect, "end", Wire.Child(go, "end", new Vector3(0f, 0f, -0.5f)));
        }
    }
}
