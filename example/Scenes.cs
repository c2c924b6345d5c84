using UnityEngine;

namespace Example
{
    /// <summary>Registers the scene builders by the names the game loads.</summary>
    public static class Scenes
    {
        public const string First = "Game";

        public static void RegisterAll()
        {
            EngineLoop.RegisterScene("Game", GameScene.Build);
        }
    }
}
