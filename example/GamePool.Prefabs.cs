/*
 * Builds the pool's enemy, tower and item prefabs as inactive GameObject trees, filling their
 * scripts' fields through Wire.Set by member name. Enemy lays down the skeleton every enemy
 * shares: Model, Effects, sound children, Collider zones, Weapon_Pos and a hidden Prefabs child.
 * The kind builders then add the AI script and call AxeShape, ArcherShape or DragonShape, which
 * look those children up with Transform.Find, so Enemy must run first. Projectiles and hit effects
 * are created under the enemy's own Prefabs child. Hp attaches HPInfo, whose enum type is private
 * and reached by reflection. Each kind builder deactivates its root before returning it.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The pool's prefabs: each enemy, tower and item with the children, colliders, tags and
    /// references its script looks up. Art is blank. What an enemy instantiates (its projectile,
    /// a loose balloon, hit effects) sits in its own inactive "Prefabs" child, so its clones keep
    /// working after the scene that built them is gone (the pool outlives scene loads).
    /// </summary>
    public static partial class GamePool
    {
        /// <summary>Effect children in the order the scripts index them (AIController finds them by name).</summary>
        static readonly string[] EffectNames =
        {
            "V_Headshot", "V_Exclamation", "V_Ice_Hit", "V_Lighting_Hit_02", "V_Gold", "V_Charactor_Die_02", "V_Charactor_Die_01",
            "V_Hit_Sample", "V_Dizzy_01", "V_Anger", "V_Scold", "V_Hit_Weapons", "V_Balloon_Burst", "V_Balloon_Hit"
        };

        /// <summary>Sound children in the order the scripts index them (AIController finds them by name).</summary>
        static readonly string[] SoundNames =
        {
            "Frozen", "FronzenBroken", "Doubt", "Attack", "BeHit", "Death", "Shield", "Helmet", "Electric", "Dizzy",
            "Angry", "Gold", "Fire", "Fall"
        };

        /// <summary>
        /// Builds, inactive, an enemy the pool holds none of, in the pool prefabs' shape, for direct
        /// use: "ArcherAiElite", "DragonAIStart" or "AIController" (a ground axe man).
        /// </summary>
        public static GameObject BuildLoose(string kind)
        {
            GameObject go;
            // Any kind other than the two named cases falls to default and becomes an AIController
            // axe man with helmet and shield, so an unknown kind still returns an object.
            switch (kind)
            {
                case "ArcherAiElite":
                    // The elite archer gets the head zone and the AudioAi sound root, a Rigidbody
                    // that ignores gravity and a JumpComponent, and ArcherShape is called with
                    // helmet and shield both on.
                    go = Enemy(null, kind, "AudioAi", true);
                    go.AddComponent<Rigidbody>().useGravity = false;
                    go.AddComponent<JumpComponent>();
                    ArcherShape(go.AddComponent<ArcherAiElite>(), go, true, true);
                    break;
                case "DragonAIStart":
                    // A loose dragon has no head zone and uses the Audio sound root; DragonShape
                    // gets false, so no V_Dragon_fire particle system is added.
                    go = Enemy(null, kind, "Audio", false);
                    DragonShape(go.AddComponent<DragonAIStart>(), go, false);
                    break;
                default:
                    go = Enemy(null, kind, "AudioAi", true);
                    AxeShape(go.AddComponent<AIController>(), go, true, true);
                    break;
            }
            // The caller receives the object inactive, so its scripts' Start and Update wait until
            // the caller activates it.
            go.SetActive(false);
            return go;
        }

        static GameObject Axeman(GameObject holder, string name, bool helmet, bool shield)
        {
            GameObject go = Enemy(holder, name, "AudioAi", true);
            AxeShape(go.AddComponent<GroundAI>(), go, helmet, shield);
            Hp(go, 2);
            GameObject model = go.transform.Find("Model").gameObject;
            AIAnimCallBack callBack = model.AddComponent<AIAnimCallBack>();
            model.AddComponent<Animator>();
            // The callback holds two Animators: the one just added on Model and a second one on a
            // Lod_2 child of Model.
            Wire.Set(callBack, "IsMain", true);
            Wire.Set(callBack, "Lod_2", Wire.Add<Animator>(model, "Lod_2"));
            go.SetActive(false);
            return go;
        }

        /// <summary>GroundAI and AIController: mesh weapon, skinned body, optional shield, pieces and helmet.</summary>
        static void AxeShape(MonoBehaviour ai, GameObject go, bool helmet, bool shield)
        {
            GameObject model = go.transform.Find("Model").gameObject;
            // Slots are fixed: 0 weapon, 1 body, 2 shield, 3 broken shield, 4 helmet. Without a
            // shield, slots 2 and 3 stay null, and without a helmet, slot 4 stays null, so axe015
            // (helmet, no shield) gets {Weapon, Body, null, null, Helmet}.
            GameObject[] body = new GameObject[5];
            body[0] = Part<MeshRenderer>(model, "Weapon");
            body[1] = Part<SkinnedMeshRenderer>(model, "Body");
            if (shield)
            {
                body[2] = Part<MeshRenderer>(model, "Shield");
                // ShieldBroken holds two mesh pieces and starts hidden, so only the intact Shield
                // shows at first.
                body[3] = Wire.Child(model, "ShieldBroken");
                Part<MeshRenderer>(body[3], "Piece1");
                Part<MeshRenderer>(body[3], "Piece2");
                body[3].SetActive(false);
            }
            if (helmet)
            {
                body[4] = Helmet(model);
            }
            Wire.Set(ai, "body", body);
            // Each Materials call makes a fresh normal/frozen pair, so no two prefabs share a
            // Material instance.
            Wire.Set(ai, "Axeman", Materials("Axeman"));
            Wire.Set(ai, "weapon_equipment", Materials("Weapon"));
            // AxeBullet builds the thrown axe under this enemy's Prefabs child and returns its
            // root, which is what Bullet_Pre receives.
            Wire.Set(ai, "Bullet_Pre", AxeBullet(go));
            // Only GroundAI receives the equipment flags and Weapon_Pos; an AIController from
            // BuildLoose gets the body slots, materials and bullet but none of these three.
            if (ai is GroundAI)
            {
                Wire.Set(ai, "isBodyEquipment", shield);
                Wire.Set(ai, "isHeadEquipment", helmet);
                Wire.Set(ai, "Weapon_Pos", go.transform.Find("Weapon_Pos"));
            }
        }

        /// <summary>
        /// Returns the ArcherAi component rather than the GameObject, so Tower can set IsJianTa on
        /// the archer it nests; BuildPool takes .gameObject from it.
        /// </summary>
        static ArcherAi Archer(GameObject holder, string name, bool helmet, bool shield)
        {
            GameObject go = Enemy(holder, name, "AudioAi", true);
            ArcherAi ai = go.AddComponent<ArcherAi>();
            ArcherShape(ai, go, helmet, shield);
            go.AddComponent<ArcherCallBack>();
            Hp(go, 0);
            go.SetActive(false);
            return ai;
        }

        /// <summary>ArcherAi, BalloonArcherAi and ArcherAiElite: skinned bow, body and shield, mesh pieces, optional helmet.</summary>
        static void ArcherShape(MonoBehaviour ai, GameObject go, bool helmet, bool shield)
        {
            GameObject model = go.transform.Find("Model").gameObject;
            // ShieldBroken is made and hidden whatever the shield flag says; the flag reaches the
            // script only through isBodyEquipment.
            GameObject broken = Part<MeshRenderer>(model, "ShieldBroken");
            broken.SetActive(false);
            // Same five-slot layout as AxeShape, but Bow, Body, Shield and the broken shield are
            // always filled; only slot 4 depends on helmet and is null when it is false.
            GameObject[] body =
            {
                Part<SkinnedMeshRenderer>(model, "Bow"), Part<SkinnedMeshRenderer>(model, "Body"),
                Part<SkinnedMeshRenderer>(model, "Shield"), broken, helmet ? Helmet(model) : null
            };
            Wire.Set(ai, "isBodyEquipment", shield);
            Wire.Set(ai, "isHeadEquipment", helmet);
            Wire.Set(ai, "body", body);
            Wire.Set(ai, "Axeman", Materials("Archer"));
            Wire.Set(ai, "weapon_equipment", Materials("Weapon"));
            // With arrow true, Fireball puts an arrow projectile under this enemy's Prefabs child.
            Wire.Set(ai, "Bullet_Pre", Fireball(go, true));
            Wire.Set(ai, "Weapon_Pos", go.transform.Find("Weapon_Pos"));
        }

        static GameObject BalloonArcher(GameObject holder, string name)
        {
            GameObject go = Enemy(holder, name, "AudioAi", true);
            // Enemy has already made HandShot and BodyShot under Collider; BalloonShot is added
            // here as a third zone.
            Transform zones = go.transform.Find("Collider");
            // The balloon zone is centred at y 5, the same height as the Balloon child made below,
            // with a 2 by 2.5 by 2 box.
            Zone(zones.gameObject, "BalloonShot", new Vector3(0, 5f, 0), new Vector3(2f, 2.5f, 2f));
            // Iterating the Collider transform visits every child zone, so HandShot, BodyShot and
            // BalloonShot each get a kinematic Rigidbody.
            foreach (Transform zone in zones)
            {
                zone.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            }
            // The root's Rigidbody is kinematic and ignores gravity, so physics never moves the
            // archer. The capsule (centre 1.2, height 1) spans y 0.7 to 1.7.
            Rigidbody rb = go.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
            CapsuleCollider capsule = go.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0, 1.2f, 0);
            capsule.radius = 0.3f;
            capsule.height = 1f;
            BalloonArcherAi ai = go.AddComponent<BalloonArcherAi>();
            ArcherShape(ai, go, false, false);
            // The array order is hand, body, balloon; Damage finds each zone by the name Enemy or
            // Zone gave it.
            Wire.Set(ai, "m_damages", new[] { Damage(zones, "HandShot"), Damage(zones, "BodyShot"), Damage(zones, "BalloonShot") });
            Wire.Set(ai, "balloon_obj", Wire.Child(go, "Balloon", new Vector3(0, 5f, 0)));
            Wire.Set(ai, "model_obj", go.transform.Find("Model").gameObject);
            // BalloonLoose sits under the hidden Prefabs child, so it stays inactive in the
            // hierarchy while it remains there.
            Wire.Set(ai, "ball_for_archer_obj", Wire.Child(go.transform.Find("Prefabs").gameObject, "BalloonLoose"));
            go.AddComponent<BallonArcherCallBack>();
            Hp(go, 3);
            go.SetActive(false);
            return go;
        }

        static GameObject Dragon(GameObject holder, string name, DragonKidAi.AIType type)
        {
            // Dragons are built with head false, so they carry only the BodyShot zone, which
            // DragonShape reads.
            GameObject go = Enemy(holder, name, "Audio", false);
            DragonKidAi ai = go.AddComponent<DragonKidAi>();
            ai._AIType = type;
            DragonShape(ai, go, true);
            go.AddComponent<DragonKidAnimCallBack>();
            // In Hp's numbering, type 4 is the dragon; Archer passes 0, Axeman 2 and BalloonArcher
            // 3.
            Hp(go, 4);
            go.SetActive(false);
            return go;
        }

        /// <summary>DragonKidAi and DragonAIStart: body hit zone, physics body, skinned body, fireball.</summary>
        static void DragonShape(MonoBehaviour ai, GameObject go, bool flame)
        {
            GameObject model = go.transform.Find("Model").gameObject;
            // BodyPhysics sits at y 1.2, the centre of BodyShot. Its kinematic, gravity-free
            // Rigidbody and 0.3 trigger sphere let it take trigger contacts without being pushed.
            GameObject physics = Wire.Child(go, "BodyPhysics", new Vector3(0, 1.2f, 0));
            Rigidbody rb = physics.AddComponent<Rigidbody>();
            rb.isKinematic = true;
            rb.useGravity = false;
            physics.AddComponent<SphereCollider>().radius = 0.3f;
            physics.GetComponent<SphereCollider>().isTrigger = true;
            // Read from the Collider child made by Enemy; if BodyShot were absent, Damage would
            // throw.
            Wire.Set(ai, "bodyShoot", Damage(go.transform.Find("Collider"), "BodyShot"));
            Wire.Set(ai, "body_obj", physics);
            Wire.Set(ai, "body", Part<SkinnedMeshRenderer>(model, "Body"));
            Wire.Set(ai, "bodyMaterial", Materials("Dragon"));
            Wire.Set(ai, "Bullet_Pre", Fireball(go, false));
            // Only pool dragons pass flame true; the dragon from BuildLoose skips this.
            if (flame)
            {
                Wire.Set(ai, "V_Dragon_fire", Wire.Add<ParticleSystem>(model, "V_Dragon_fire"));
            }
        }

        static GameObject Tower(GameObject holder, string name)
        {
            // A tower is not built with Enemy. It gets its own tag and layer, and a trigger box
            // centred at y 4 and 8 tall, spanning y 0 to 8.
            GameObject go = Wire.Child(holder, name);
            go.tag = "AI";
            go.layer = LayerMask.NameToLayer("Enemy");
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.center = new Vector3(0, 4f, 0);
            box.size = new Vector3(4f, 8f, 4f);
            box.isTrigger = true;
            go.AddComponent<Animator>();
            go.AddComponent<AudioSource>();
            TowerAI tower = go.AddComponent<TowerAI>();
            // The nested archer is a full Archer prefab (HPInfo type 0, no helmet or shield),
            // placed at y 8.5, just above the top of the tower's box.
            ArcherAi archer = Archer(go, "TowerMonster", false, false);
            archer.IsJianTa = true;
            archer.transform.localPosition = new Vector3(0, 8.5f, 0);
            // The archer is switched back on after Archer deactivated it, so it shows as soon as
            // the still-inactive tower is activated.
            archer.gameObject.SetActive(true);
            Wire.Set(tower, "TowerMonster", archer.gameObject);
            Wire.Set(tower, "TowerMode1", Wire.Child(go, "TowerMode1"));
            Wire.Set(tower, "TowerMode2", Wire.Child(go, "TowerMode2"));
            Wire.Set(tower, "TowerMode3", Wire.Child(go, "TowerMode3"));
            // Only TowerMode1 is visible at first; modes 2 and 3 are hidden, and TowerAI holds all
            // three.
            go.transform.Find("TowerMode2").gameObject.SetActive(false);
            go.transform.Find("TowerMode3").gameObject.SetActive(false);
            go.SetActive(false);
            return go;
        }

        static GameObject Keg(GameObject holder, string name)
        {
            GameObject go = Wire.Child(holder, name);
            go.tag = "BarrelBoom";
            go.AddComponent<CapsuleCollider>();
            TowerBoomBucket keg = go.AddComponent<TowerBoomBucket>();
            Wire.Set(keg, "completeBucket", Wire.Child(go, "CompleteBucket"));
            Wire.Set(keg, "BrokenBucket", Wire.Child(go, "BrokenBucket"));
            // BrokenBucket starts hidden, so only CompleteBucket shows at first.
            go.transform.Find("BrokenBucket").gameObject.SetActive(false);
            go.SetActive(false);
            return go;
        }

        /// <summary>An ammo crate: its name (bull01..bull05) is the ammo ArrowEffect reads from the clone name.</summary>
        static GameObject Crate(GameObject holder, string name)
        {
            GameObject go = Wire.Child(holder, name);
            go.tag = "BoxWhithBullet";
            // The crate's box is a solid 1.5 cube, not a trigger; BreakBox and Smoke start hidden,
            // so only GoodBox shows.
            go.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1.5f);
            BulletBox box = go.AddComponent<BulletBox>();
            Wire.Set(box, "GoodBox", Wire.Child(go, "GoodBox"));
            Wire.Set(box, "BreakBox", Hidden(go, "BreakBox"));
            Wire.Set(box, "smoke", Hidden(go, "Smoke"));
            go.SetActive(false);
            return go;
        }

        static GameObject Chest(GameObject holder, string name)
        {
            GameObject go = Wire.Child(holder, name);
            go.tag = "Chest";
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 1.5f);
            ChestBox chest = go.AddComponent<ChestBox>();
            // The Animator added here is the one the chest's open field holds; Gold_Effect starts
            // hidden.
            Wire.Set(chest, "open", go.AddComponent<Animator>());
            Wire.Set(chest, "Gold_Effect", Hidden(go, "Gold_Effect"));
            go.SetActive(false);
            return go;
        }

        static GameObject Heal(GameObject holder, string name)
        {
            GameObject go = Wire.Child(holder, name);
            // Unlike the crate and the chest, the heal box uses a trigger collider.
            go.AddComponent<BoxCollider>().isTrigger = true;
            HpBox heal = go.AddComponent<HpBox>();
            Wire.Set(heal, "value", 0.25f);
            // V_Heal is parented under a hidden Prefabs child, so it stays inactive in the
            // hierarchy while it remains there.
            Wire.Set(heal, "effect", Wire.Child(Hidden(go, "Prefabs"), "V_Heal"));
            go.SetActive(false);
            return go;
        }

        static GameObject FloatBomb(GameObject holder, string name)
        {
            GameObject go = Wire.Child(holder, name);
            go.AddComponent<SphereCollider>().isTrigger = true;
            // The bomb's sphere is a trigger and its Rigidbody ignores gravity, so it stays where
            // it is placed unless pushed.
            go.AddComponent<Rigidbody>().useGravity = false;
            FloatBomb bomb = go.AddComponent<FloatBomb>();
            GameObject balloon = Wire.Child(go, "Balloon", new Vector3(0, 2.5f, 0));
            balloon.AddComponent<SphereCollider>().isTrigger = true;
            balloon.AddComponent<Rigidbody>().isKinematic = true;
            // The balloon, 2.5 above the bomb, and the bomb reference each other: floatbom on the
            // balloon script, m_Balloon on the bomb.
            Wire.Set(balloon.AddComponent<FloatBombBalloon>(), "floatbom", bomb);
            Wire.Set(bomb, "m_Balloon", balloon);
            Wire.Set(bomb, "modelsOne", Wire.Child(go, "ModelsOne"));
            Wire.Set(bomb, "modelsTwo", Wire.Child(go, "ModelsTwo"));
            Wire.Set(bomb, "explodEffect", Hidden(go, "ExplodEffect"));
            Wire.Set(bomb, "balloonEffect", Hidden(go, "BalloonEffect"));
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// The shape every enemy shares: Animator, Model, Effects (ParticleSystem children, hidden),
        /// the sound children, Collider/HandShot (with head) and Collider/BodyShot, Weapon_Pos and
        /// an inactive Prefabs child for what it instantiates.
        /// </summary>
        static GameObject Enemy(GameObject holder, string name, string audio, bool head)
        {
            GameObject go = Wire.Child(holder, name);
            go.AddComponent<Animator>();
            Wire.Child(go, "Model");
            GameObject effects = Wire.Child(go, "Effects");
            // Every effect name becomes a hidden ParticleSystem child in EffectNames' order, so
            // each enemy has the same layout.
            foreach (string effect in EffectNames)
            {
                Wire.Add<ParticleSystem>(effects, effect).gameObject.SetActive(false);
            }
            // The sound root's name comes from audio (AudioAi or Audio); each SoundNames entry
            // becomes an AudioSource child.
            GameObject sounds = Wire.Child(go, audio);
            foreach (string sound in SoundNames)
            {
                Wire.Add<AudioSource>(sounds, sound);
            }
            GameObject zones = Wire.Child(go, "Collider");
            // With head true, HandShot (a 0.8 cube at y 2.6, spanning 2.2 to 3.0) sits directly on
            // BodyShot, whose 1.4 by 2 by 1.4 box at y 1.2 spans 0.2 to 2.2.
            if (head)
            {
                Zone(zones, "HandShot", new Vector3(0, 2.6f, 0), new Vector3(0.8f, 0.8f, 0.8f));
            }
            Zone(zones, "BodyShot", new Vector3(0, 1.2f, 0), new Vector3(1.4f, 2f, 1.4f));
            Wire.Child(go, "Weapon_Pos", new Vector3(0.5f, 2f, 0.5f));
            // Prefabs is hidden, so projectiles and effects built under it stay inactive in the
            // hierarchy while they remain there.
            Hidden(go, "Prefabs");
            return go;
        }

        /// <summary>A hit zone: AIDamage (zone taken from the name), a box, tag AI, layer Enemy.</summary>
        static void Zone(GameObject parent, string name, Vector3 position, Vector3 size)
        {
            GameObject zone = Wire.Child(parent, name, position);
            zone.tag = "AI";
            zone.layer = LayerMask.NameToLayer("Enemy");
            zone.AddComponent<BoxCollider>().size = size;
            zone.AddComponent<AIDamage>();
        }

        static AIDamage Damage(Transform zones, string name)
        {
            // Find returns null for an absent name, and GetComponent on that throws, so name must
            // be a zone built earlier.
            return zones.Find(name).GetComponent<AIDamage>();
        }

        /// <summary>The thrown axe: a root with child Bullet_Axe_1 (Bullet, Rigidbody, trigger, Animator, sound).</summary>
        static GameObject AxeBullet(GameObject enemy)
        {
            GameObject prefabs = enemy.transform.Find("Prefabs").gameObject;
            GameObject root = Wire.Child(prefabs, "Bullet_Pre");
            // The tag, physics body and Bullet script go on this child, not on the returned root.
            GameObject axe = Wire.Child(root, "Bullet_Axe_1");
            axe.tag = "EnemyBullet";
            Projectile(axe);
            axe.AddComponent<Animator>();
            axe.AddComponent<AudioSource>();
            // This V_Hit_Weapons is a new plain child of Prefabs, separate from the ParticleSystem
            // of the same name under Effects.
            Wire.Set(axe.AddComponent<Bullet>(), "V_Hit_Weapons", Wire.Child(prefabs, "V_Hit_Weapons"));
            return root;
        }

        /// <summary>An arrow (archers) or fireball (dragons): BulletFireball with a Rigidbody and a trigger.</summary>
        static GameObject Fireball(GameObject enemy, bool arrow)
        {
            // Here the projectile is the Bullet_Pre object itself, unlike AxeBullet's root with a
            // child.
            GameObject go = Wire.Child(enemy.transform.Find("Prefabs").gameObject, "Bullet_Pre");
            go.tag = "EnemyBullet";
            Projectile(go);
            Wire.Set(go.AddComponent<BulletFireball>(), "isArrow", arrow);
            return go;
        }

        /// <summary>
        /// A projectile's body. The scripts push it once toward a point 5.5 above the player;
        /// a mass of 0.7 under gravity brings it down to the player's height on arrival.
        /// </summary>
        static void Projectile(GameObject go)
        {
            go.AddComponent<Rigidbody>().mass = 0.7f;
            SphereCollider sphere = go.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 0.5f;
        }

        static GameObject Helmet(GameObject model)
        {
            GameObject helmet = Part<MeshRenderer>(model, "Helmet");
            // At y 2.8 the helmet lies inside the HandShot zone's span of 2.2 to 3.0.
            helmet.transform.localPosition = new Vector3(0, 2.8f, 0);
            helmet.AddComponent<AudioSource>();
            return helmet;
        }

        static GameObject Part<T>(GameObject parent, string name) where T : Component
        {
            return Wire.Add<T>(parent, name).gameObject;
        }

        static GameObject Hidden(GameObject parent, string name)
        {
            GameObject go = Wire.Child(parent, name);
            go.SetActive(false);
            return go;
        }

        /// <summary>A pair of materials: [0] normal, [1] frozen.</summary>
        static Material[] Materials(string name)
        {
            // Both entries are new Standard-shader instances; Materials("Archer") yields materials
            // named Archer and Archer_Frozen.
            return new[] { new Material(Shader.Find("Standard")) { name = name }, new Material(Shader.Find("Standard")) { name = name + "_Frozen" } };
        }

        /// <summary>HPInfo with its private type (0 archer, 1 elite, 2 axe, 3 balloon archer, 4 dragon).</summary>
        static void Hp(GameObject go, int type)
        {
            // AIType is private inside HPInfo, so it is looked up with NonPublic binding and the
            // int is converted with Enum.ToObject. If the nested type were absent, kind would be
            // null and Enum.ToObject would throw ArgumentNullException.
            Type kind = typeof(HPInfo).GetNestedType("AIType", BindingFlags.NonPublic);
            Wire.Set(go.AddComponent<HPInfo>(), "type", Enum.ToObject(kind, type));
        }
    }
}
