using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The Game scene's AIPool with its prefabs, and each patch's spawn groups.</summary>
    public static partial class GamePool
    {
        /// <summary>The pool's type roots, found by name in AIPool.Awake (15 or more).</summary>
        static readonly string[] Roots =
        {
            "arc010", "arc011", "arc015", "axe010", "axe011", "axe012", "axe013", "axe015", "mos010", "dragonfire",
            "floatbomb", "monbox", "powderkeg", "Balloon_Archer", "bart010", "bart011", "bart012",
            "bull01", "bull02", "bull03", "bull04", "bull05", "heal01"
        };

        /// <summary>
        /// Builds the AIPool (tag AIPool) with its roots and inactive prefabs, unless one lives on
        /// from an earlier load (the pool keeps itself with DontDestroyOnLoad).
        /// </summary>
        public static GameObject BuildPool()
        {
            GameObject hit = new GameObject("V_Hit_Sample");
            hit.SetActive(false);
            EngineLoop.RegisterResource("effect/V_Hit_Sample", hit);

            GameObject pool = GameObject.FindGameObjectWithTag("AIPool");
            if (pool != null)
            {
                return pool;
            }
            pool = new GameObject("AIPool");
            pool.tag = "AIPool";
            AIPool ai = pool.AddComponent<AIPool>();
            foreach (string root in Roots)
            {
                Wire.Child(pool, root);
            }
            GameObject prefabs = new GameObject("AIPoolPrefabs");
            Wire.Set(ai, "arc010Model", Archer(prefabs, "arc010", false, false).gameObject);
            Wire.Set(ai, "arc011Model", Archer(prefabs, "arc011", true, false).gameObject);
            Wire.Set(ai, "arc015Model", Archer(prefabs, "arc015", true, true).gameObject);
            Wire.Set(ai, "axe010Model", Axeman(prefabs, "axe010", false, false));
            Wire.Set(ai, "axe011Model", Axeman(prefabs, "axe011", false, true));
            Wire.Set(ai, "axe012Model", Axeman(prefabs, "axe012", true, true));
            Wire.Set(ai, "axe013Model", Axeman(prefabs, "axe013", true, true));
            Wire.Set(ai, "axe015Model", Axeman(prefabs, "axe015", true, false));
            Wire.Set(ai, "mos010Model", Dragon(prefabs, "mos010", DragonKidAi.AIType.Air));
            Wire.Set(ai, "dragonfireModel", Dragon(prefabs, "drag010", DragonKidAi.AIType.AirElite));
            Wire.Set(ai, "Balloon_ArcherModel", BalloonArcher(prefabs, "ballarc010"));
            Wire.Set(ai, "floatBombModel", FloatBomb(prefabs, "fbomb"));
            Wire.Set(ai, "bart010Model", Tower(prefabs, "TowerBaseInPool_Level_1"));
            Wire.Set(ai, "bart011Model", Tower(prefabs, "TowerBaseInPool_Level_2"));
            Wire.Set(ai, "bart012Model", Tower(prefabs, "TowerBaseInPool_Level_3"));
            for (int i = 1; i <= 5; i++)
            {
                Wire.Set(ai, "bull0" + i + "Model", Crate(prefabs, "bull0" + i));
            }
            Wire.Set(ai, "monboxModel", Chest(prefabs, "monbox01"));
            Wire.Set(ai, "heal01Model", Heal(prefabs, "heal01"));
            Wire.Set(ai, "powderkegModel", Keg(prefabs, "powderkeg"));
            return pool;
        }

        /// <summary>
        /// Builds a patch's RefrashPoint with its seven spawn groups. Points lie beside the ride
        /// (1000 units above the patch path's points, as PlayerController follows it), close
        /// enough for each kind to sense and reach the player as it passes.
        /// </summary>
        public static void BuildSpawnGroups(GameObject patch)
        {
            List<Vector3> ride = Ride(patch);
            GameObject points = Wire.Child(patch, "RefrashPoint");
            Group(points, "PownPointsGround", ride, 8, -12f, 16f, false);
            Group(points, "PownPointsTower", ride, 3, -14f, 20f, true);
            Group(points, "PownPointsBullet", ride, 4, -3f, 8f, false);
            Group(points, "PownPointsChestBox", ride, 3, -6f, 12f, false);
            Group(points, "PownPointsHeal", ride, 3, 2f, 8f, false);
            Group(points, "PownPointsSky", ride, 4, 4f, 18f, false);
            Group(points, "PownPointsFloatBomb", ride, 4, 0f, 10f, false);
        }

        /// <summary>The ride in patch-local space: the path's points raised by 1000 world units.</summary>
        static List<Vector3> Ride(GameObject patch)
        {
            PatchController pc = patch.GetComponent<PatchController>();
            PathManager path = pc != null && pc.path != null ? pc.path : patch.GetComponentInChildren<PathManager>();
            List<Vector3> ride = new List<Vector3>();
            if (path != null)
            {
                for (int i = 0; i < path.transform.childCount; i++)
                {
                    Vector3 world = path.transform.TransformPoint(path.transform.GetChild(i).localPosition) + new Vector3(0, 1000, 0);
                    ride.Add(patch.transform.InverseTransformPoint(world));
                }
            }
            if (ride.Count < 2)
            {
                ride = new List<Vector3> { new Vector3(0, 1000, 0), new Vector3(0, 1000, 100) };
            }
            return ride;
        }

        /// <summary>
        /// One spawn group: count points spread along the ride, alternating sides, raised by
        /// height and set aside by side; towers get a barrel spot as each point's child 0.
        /// </summary>
        static void Group(GameObject parent, string name, List<Vector3> ride, int count, float height, float side, bool barrel)
        {
            GameObject group = Wire.Child(parent, name);
            group.AddComponent<RefrashMonster>();
            for (int i = 0; i < count; i++)
            {
                float f = (i + 0.5f) / count * (ride.Count - 1);
                int k = Mathf.Min(Mathf.FloorToInt(f), ride.Count - 2);
                Vector3 along = Vector3.Lerp(ride[k], ride[k + 1], f - k);
                Vector3 dir = ride[k + 1] - ride[k];
                dir.y = 0;
                Vector3 aside = Vector3.Cross(Vector3.up, dir.normalized) * (i % 2 == 0 ? side : -side);
                GameObject point = Wire.Child(group, "Point" + i, along + aside + new Vector3(0, height, 0));
                if (barrel)
                {
                    Wire.Child(point, "Barrel", new Vector3(4, 0, 0));
                }
            }
        }
    }
}
