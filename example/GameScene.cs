using UnityEngine;

namespace Example
{
    /// <summary>Builds the Game scene's objects, names, tags and references (art is blank).</summary>
    public static partial class GameScene
    {
        public static void Build()
        {
        }
    }
}
