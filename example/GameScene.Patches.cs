/*
 * Lays out the Game scene's terrain patches under a PatchesRandomizer and its PatchesCache. There
 * are three forest, three cave and four canyon patches that spawn enemies, and seven stage-opening
 * patches that spawn none. Each patch is parked below the scene with blank tagged solids, a
 * straight path of Waypoints points spaced Step apart, and triggers placed along its local z. The
 * spawning patches are also grouped by biome into three DistributionMonster components. Every
 * distance derives from Step and Waypoints, so changing either moves the solids and triggers with
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The Game scene's terrain patches, their cache and the stage distributions.</summary>
    public static partial class GameScene
    {
        /// <summary>Waypoint spacing and count of every patch's path (the ride ends at point Count - 2).</summary>
        public const float Step = 1f;
        /// <summary>
        /// With 42 waypoints at z 0 to 41, PatchLength is 1 × (42 − 2) = 40, the z of Point_40.
        /// </summary>
        public const int Waypoints = 42;

        /// <summary>How far along a patch (local z) the next one is laid: the ride's last point.</summary>
        public const float PatchLength = Step * (Waypoints - 2);

        static void BuildPatches(GameObject game)
        {
            GameObject randomizerGo = Go(game, "PatchesRandomizer");
            PatchesRandomizer randomizer = randomizerGo.AddComponent<PatchesRandomizer>();
            GameObject cacheGo = Go(randomizerGo, "Patches");
            PatchesCache cache = cacheGo.AddComponent<PatchesCache>();

            // Forest and cave patches go to the cache as arrays, while each canyon patch is set on
            // it under its own name, Patch_Canyon_00 to Patch_Canyon_03.
            GameObject[] forest = { Patch(cacheGo, "Patch_Forest_0", true, false), Patch(cacheGo, "Patch_Forest_1", true, false), Patch(cacheGo, "Patch_Forest_2", true, false) };
            GameObject[] cave = { Patch(cacheGo, "Patch_Cave_0", true, false), Patch(cacheGo, "Patch_Cave_1", true, false), Patch(cacheGo, "Patch_Cave_2", true, false) };
            Wire.Set(cache, "Patch_Forest", forest);
            Wire.Set(cache, "Patch_Cave", cave);
            GameObject[] canyon = new GameObject[4];
            for (int i = 0; i < canyon.Length; i++)
            {
                canyon[i] = Patch(cacheGo, "Patch_Canyon_0" + i, true, false);
                Wire.Set(cache, canyon[i].name, canyon[i]);
            }
            // These seven patches open a stage: they get the EndCube, sky and fog triggers but no
            // spawn groups, and no distribution lists them.
            foreach (string name in new[] { "Patch_Forest_Forest", "Patch_Forest_Cave", "Patch_Cave_Cave", "Patch_Cave_Canyou", "Patch_Cave_Forest", "Patch_Canyon_Canyon", "Patch_Canyon_Cave" })
            {
                Wire.Set(cache, name, Patch(cacheGo, name, false, true));
            }

            // Maps receives an array of four empty slots.
            Wire.Set(randomizer, "Maps", new GameObject[4]);
            Wire.Set(randomizer, "Canyoudistribution", Distribution(randomizerGo, "CanyonDistribution", canyon));
            Wire.Set(randomizer, "Froestdistribution", Distribution(randomizerGo, "ForestDistribution", forest));
            Wire.Set(randomizer, "Cavedistribution", Distribution(randomizerGo, "CaveDistribution", cave));
        }

        static DistributionMonster Distribution(GameObject parent, string name, GameObject[] patches)
        {
            DistributionMonster d = Wire.Add<DistributionMonster>(parent, name);
            List<PatchController> list = new List<PatchController>();
            foreach (GameObject p in patches)
            {
                // Every patch from Patch carries a PatchController, so the array has one non-null
                // entry per patch, in the order given.
                list.Add(p.GetComponent<PatchController>());
            }
            d.patchControllers = list.ToArray();
            return d;
        }

        /// <summary>
        /// One patch, parked at y = -1000: content shown by LevelShow (terrain with the tags that
        /// arrows land on), the path the player rides 1000 units above, the MidCube trigger half
        /// way and NextBornPoint at the ride's end. A stage's opening patch also carries the
        /// EndCube (mid-way board), ChangeSkyBox and ChangeFog triggers at its start.
        /// </summary>
        static GameObject Patch(GameObject parent, string name, bool spawns, bool opensStage)
        {
            GameObject patch = Go(parent, name, 0f, -1000f, 0f);
            PatchController pc = patch.AddComponent<PatchController>();
            LevelShow show = patch.AddComponent<LevelShow>();

            GameObject scene = Go(patch, "Scene");
            // The ground is centred at z 20 and is 41 deep, so it runs from z -0.5 to 40.5, half a
            // step past the first waypoint and past the ride's last one.
            Solid(scene, "Ground", "Terrain", 0f, -0.5f, PatchLength / 2f, new Vector3(60f, 1f, PatchLength + Step));
            Solid(scene, "Tree", "Bole", -8f, 3f, PatchLength / 2f, new Vector3(1f, 6f, 1f));
            Solid(scene, "Leaves", "Leaf", -8f, 7f, PatchLength / 2f, new Vector3(4f, 2f, 4f));
            // Rock sits a quarter of the way along (z 10) and Crystal three quarters (z 30), at x
            // 8, on the side opposite the tree at x -8.
            Solid(scene, "Rock", "Stone", 8f, 1f, PatchLength / 4f, new Vector3(3f, 2f, 3f));
            Solid(scene, "Crystal", "Crystal", 8f, 1f, PatchLength * 3f / 4f, new Vector3(1f, 2f, 1f));
            Wire.Set(show, "SceneObjs", new GameObject[] { scene });

            GameObject path = Go(patch, "Path", 0f, -1000f, 0f);
            // Point_i lies at z = i × Step, so the 42 points cover z 0 to 41; NextBornPoint is put
            // at Point_40's z, and Point_41 lies one step past it.
            for (int i = 0; i < Waypoints; i++)
            {
                Go(path, "Point_" + i, 0f, RideHeight, i * Step);
            }
            pc.path = path.AddComponent<PathManager>();

            // MidCube sits at z 20, half of PatchLength.
            Trigger(patch, "MidCube", PatchLength / 2f);
            Go(patch, "NextBornPoint", 0f, 0f, PatchLength);
            if (opensStage)
            {
                // EndCube sits at z 1, and the sky and fog triggers both sit at z 2, all within
                // the first steps of the patch.
                Trigger(patch, "EndCube", Step);
                Trigger(patch, "ChangeSkyBox", Step * 2f);
                FlogChange fog = Trigger(patch, "ChangeFog", Step * 2f).AddComponent<FlogChange>();
                Wire.Set(fog, "colors", new Color[] { Color.white, new Color(0.8f, 0.7f, 0.5f, 1f), new Color(0.5f, 0.7f, 0.5f, 1f), new Color(0.2f, 0.2f, 0.3f, 1f) });
                Wire.Set(fog, "changeTotalTime", 2f);
            }
            if (spawns)
            {
                // Only spawning patches get CanReflashMonster and the spawn groups, which GamePool
                // builds from this patch's path, so the path must already exist.
                pc.CanReflashMonster = true;
                GamePool.BuildSpawnGroups(patch);
            }
            return patch;
        }

        static void Solid(GameObject scene, string name, string tag, float x, float y, float z, Vector3 size)
        {
            GameObject go = Go(scene, name, x, y, z);
            go.tag = tag;
            go.layer = LayerMask.NameToLayer("Terrain");
            go.transform.localScale = size;
            go.AddComponent<MeshCollider>();
        }

        /// <summary>A trigger across the ride at distance z along the patch.</summary>
        static GameObject Trigger(GameObject patch, string name, float z)
        {
            GameObject go = Go(patch, name, 0f, RideHeight, z);
            // Each trigger is 60 wide, 60 high and 4 deep along z, centred on the ride height at
            // the given z.
            Box(go, new Vector3(60f, 60f, 4f), true);
            return go;
        }
    }
}
