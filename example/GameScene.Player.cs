/*
 * Assembles the player rig under a PlayerController placed at RideHeight. The PlayerCharacter gets
 * a collider and a kinematic body, a camera carrying the weapon anchor and four parabola anchors,
 * the bow variants and arrow models, and the aiming arc. It also gets a template arrow with its
 * impact and ammo effects, and four balloon levels. Effect templates go under the prefabs object
 * passed in, and the bin is only handed to PlayerCharacter. BuildWeapon runs after the camera's
 * WeaponPos exists because Weapon stores it.
 */
using UnityEngine;

namespace Example
{
    /// <summary>The Game scene's player: character, bow, arc, camera, arrow template and balloons.</summary>
    public static partial class GameScene
    {
        static GameObject BuildPlayer(GameObject game, GameObject prefabs, GameObject bin)
        {
            GameObject player = Go(game, "PlayerController", 0f, RideHeight, 0f);
            player.AddComponent<PlayerController>();

            GameObject character = Go(player, "PlayerCharacter");
            character.tag = "Player";
            PlayerCharacter pc = character.AddComponent<PlayerCharacter>();
            // The basket and the balloon above it.
            Box(character, new Vector3(4f, 8f, 4f), false).center = new Vector3(0f, 2.5f, 0f);
            // The kinematic Rigidbody lets the character's collider report contacts without
            // physics moving it.
            character.AddComponent<Rigidbody>().isKinematic = true;

            GameObject camera = Go(character, "Camera", 0f, 1f, 0f);
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            camera.AddComponent<AudioListener>();
            camera.AddComponent<UIRay>();
            camera.AddComponent<ShakeCamera>();
            GameObject weaponPos = Go(camera, "WeaponPos", 0f, -0.3f, 0.5f);
            GameObject[] parabolaPos = new GameObject[4];
            // All four parabola anchors share one local position; PlayerCharacter gets the array
            // and, separately, its first entry as ParabolaPos.
            for (int i = 0; i < parabolaPos.Length; i++)
            {
                parabolaPos[i] = Go(camera, "ParabolaPos_" + i, 0f, -0.2f, 0.6f);
            }

            BuildWeapon(character, weaponPos);

            GameObject parabola = Go(character, "Parabola");
            parabola.layer = LayerMask.NameToLayer("Parabola");
            Parabola arc = parabola.AddComponent<Parabola>();
            // As the prefab carries it: the Player table's Gravity, which ChangeBullet sets back.
            arc.gravity = 9.8f;
            parabola.AddComponent<LineRenderer>();
            Wire.Set(arc, "cube", Inactive(parabola, "cube"));

            BuildArrow(character, prefabs);
            BuildBalloons(character);
            GameObject leak = WithChildren(character, "BalloonLeakRoot", 3);

            Wire.Set(pc, "playerCam", camera);
            Wire.Set(pc, "recycleBin", bin);
            Wire.Set(pc, "ParabolaPos", parabolaPos[0]);
            Wire.Set(pc, "AllParabolaPos", parabolaPos);
            Wire.Set(pc, "BalloonLeakRoot", leak);
            return player;
        }

        static void BuildWeapon(GameObject character, GameObject weaponPos)
        {
            GameObject weaponGo = Go(character, "Weapon");
            Weapon weapon = weaponGo.AddComponent<Weapon>();
            // The three bow models start inactive, each with its own Animator,
            // BowAnimationCallBack and skinned renderer; Weapon_ice gets none of these.
            foreach (string name in new[] { "Bow_main", "Bow_main_level_2", "Weapon_boom" })
            {
                GameObject bow = Inactive(weaponGo, name);
                bow.AddComponent<Animator>();
                bow.AddComponent<BowAnimationCallBack>();
                WithMat<SkinnedMeshRenderer>(bow);
            }
            Inactive(weaponGo, "Weapon_ice");

            // Each arrow model gets two children; the two level-3 models start hidden, while level
            // 1 and level 2 stay active.
            GameObject arrow0 = WithChildren(weaponGo, "Arrow_level_1", 2);
            GameObject level2 = WithChildren(weaponGo, "ArrowLeve2", 2);
            GameObject level31 = WithChildren(weaponGo, "ArrowLeve3_1", 2);
            GameObject level32 = WithChildren(weaponGo, "ArrowLeve3_2", 2);
            level31.SetActive(false);
            level32.SetActive(false);
            foreach (GameObject a in new[] { arrow0, level2, level31, level32 })
            {
                WithMat<MeshRenderer>(a);
            }
            GameObject iceCore = Go(weaponGo, "IceShader_0");
            WithMat<MeshRenderer>(iceCore);
            GameObject iceFrost = Go(weaponGo, "IceShader_1");
            WithMat<MeshRenderer>(iceFrost);

            Wire.Set(weapon, "weaponPos", weaponPos);
            // arrow holds only the level-1 model, in a one-element array; the other levels are set
            // as single objects.
            Wire.Set(weapon, "arrow", new GameObject[] { arrow0 });
            Wire.Set(weapon, "ArrowLeve2", level2);
            Wire.Set(weapon, "ArrowLeve3_1", level31);
            Wire.Set(weapon, "ArrowLeve3_2", level32);
            // iceShader is ordered core then frost, and weaponEffect and BulletEffect are each
            // ordered lightning then ice.
            Wire.Set(weapon, "iceShader", new GameObject[] { iceCore, iceFrost });
            Wire.Set(weapon, "weaponEffect", new GameObject[] { Inactive(weaponGo, "Effect_Lighting"), Inactive(weaponGo, "Effect_Ice") });
            Wire.Set(weapon, "BulletEffect", new GameObject[] { Inactive(weaponGo, "Bullet_Lighting"), Inactive(weaponGo, "Bullet_Ice") });
        }

        /// <summary>The template `Arrow` that PlayerCharacter clones for each shot, and its effects.</summary>
        static void BuildArrow(GameObject character, GameObject prefabs)
        {
            // The template sits 0.8 up and 0.6 ahead of the character. Its trigger box is 1 long
            // in z, so its ends line up with top at z 0.5 and end at z -0.5.
            GameObject arrow = Go(character, "Arrow", 0f, 0.8f, 0.6f);
            arrow.layer = LayerMask.NameToLayer("Bullet");
            Arrow a = arrow.AddComponent<Arrow>();
            ArrowEffect effect = arrow.AddComponent<ArrowEffect>();
            arrow.AddComponent<Rigidbody>().useGravity = false;
            Box(arrow, new Vector3(0.1f, 0.1f, 1f), true);

            GameObject sounds = Go(arrow, "ArrowAudio");
            // Seven AudioSource children, ArrowAudio_0 to ArrowAudio_6.
            for (int i = 0; i < 7; i++)
            {
                Source(sounds, "ArrowAudio_" + i);
            }
            Go(arrow, "Modle");
            Inactive(arrow, "Ammo_Boom");
            Inactive(arrow, "Ammo_Lighting");
            Inactive(arrow, "Ammo_Ice");
            Go(arrow, "V_Arrow_Trail");
            Inactive(arrow, "Autoarrow_fast");
            Wire.Set(a, "cube", Inactive(arrow, "cube"));
            Wire.Set(effect, "top", Go(arrow, "top", 0f, 0f, 0.5f));
            Wire.Set(effect, "end", Go(arrow, "end", 0f, 0f, -0.5f));

            // Each impact effect is a plain object under prefabs, named the same as the
            // ArrowEffect field it fills.
            foreach (string field in new[] { "TerrainEffect", "BoleEffect", "LeafEffect", "StoneEffect", "BoomGroundEffect", "IceGroundEffect", "IceSampleEffect", "CrystalEffect" })
            {
                Wire.Set(effect, field, Go(prefabs, field));
            }

            // Bomb blast: area damage (BoomDamage) and flying debris (BoomCollider); TowerAI knows
            // its clone by name and tag.
            GameObject blast = Go(prefabs, "BulletBoomRoot");
            blast.tag = "BulletRoot";
            blast.AddComponent<BoomDamage>();
            // The blast trigger has radius 5 and a kinematic body, so it detects overlaps in
            // place; the debris child instead gets a non-kinematic Rigidbody, which uses gravity
            // by default.
            blast.AddComponent<SphereCollider>().radius = 5f;
            blast.GetComponent<SphereCollider>().isTrigger = true;
            blast.AddComponent<Rigidbody>().isKinematic = true;
            GameObject debris = Go(blast, "BoomCollider");
            BoomCollider piece = debris.AddComponent<BoomCollider>();
            debris.AddComponent<SphereCollider>().isTrigger = true;
            debris.AddComponent<Rigidbody>();
            Wire.Set(piece, "BoomGroundEffect", Go(prefabs, "BoomGround"));
            Wire.Set(piece, "BoomEffect", Go(prefabs, "BoomEffect"));

            // Chain lightning: the hopping bolt sits on a child under the effect's root.
            GameObject lightning = Go(prefabs, "Ammo_Lighting_Chain");
            GameObject bolt = Go(lightning, "ChainLightning");
            ChainLightning chain = bolt.AddComponent<ChainLightning>();
            SphereCollider reach = bolt.AddComponent<SphereCollider>();
            // The bolt's trigger sphere has radius 15, three times the bomb blast's 5.
            reach.radius = 15f;
            reach.isTrigger = true;
            bolt.AddComponent<Rigidbody>().isKinematic = true;
            WithMat<MeshRenderer>(bolt);
            Wire.Set(chain, "trailRenderer", bolt.AddComponent<TrailRenderer>());
            Wire.Set(chain, "SFWUV", bolt.AddComponent<SequenceFrameWithUVAnim>());
            Wire.Set(chain, "StayTime", 0.2f);

            // BulletsMode is ordered bomb, lightning, ice frost, auto, so index 0 is the same
            // object as Boom_Obj.
            Wire.Set(effect, "BulletsMode", new GameObject[] { blast, lightning, Go(prefabs, "Ammo_Ice_Frost"), Go(prefabs, "Ammo_Auto") });
            Wire.Set(effect, "Boom_Obj", blast);
        }

        static void BuildBalloons(GameObject character)
        {
            // Creates Balloon_Level_01 to Balloon_Level_04, each left inactive.
            for (int level = 1; level <= 4; level++)
            {
                GameObject balloon = Go(character, "Balloon_Level_0" + level);
                Go(balloon, "temperature_pos", 0f, 2f, 0f);
                Go(balloon, "Balloon_base");
                // Each leak stage (75, 50, 25) is hidden and holds a Body and a Leak child;
                // Balloon_fall is hidden too, while the other children stay active under the
                // inactive balloon.
                foreach (string stage in new[] { "drop_75", "drop_50", "drop_25" })
                {
                    GameObject drop = Inactive(balloon, stage);
                    Go(drop, "Body");
                    Go(drop, "Leak");
                }
                Inactive(balloon, "Balloon_fall");
                Go(balloon, "Balloon_top");
                Go(balloon, "qiqiu1");
                Go(balloon, "Left");
                Go(balloon, "Right");
                balloon.SetActive(false);
            }
        }
    }
}
