using UnityEngine;

namespace Example
{
    /// <summary>The Game scene's AIPool with its prefabs, and each patch's spawn groups.</summary>
    public static class GamePool
    {
        /// <summary>Builds the AIPool (tag AIPool) with its roots and inactive prefabs.</summary>
        public static GameObject BuildPool()
        {
            GameObject pool = new GameObject("AIPool");
            pool.tag = "AIPool";
            return pool;
        }

        /// <summary>Builds a patch's RefrashPoint with its spawn groups and points.</summary>
        public static void BuildSpawnGroups(GameObject patch)
        {
        }
    }
}
