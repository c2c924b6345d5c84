using UnityEngine;

namespace Example
{
    /// <summary>Registers the scene builders by the names the game loads.</summary>
    public static class Scenes
    {
        public const string First = "StartScene";

        public static void RegisterAll()
        {
            EngineLoop.RegisterScene("Game", GameScene.Build);
            EngineLoop.RegisterScene("StartScene", StartScene.Build);
            EngineLoop.RegisterScene("LoadingScence", LoadingScene.Build);
        }
    }
}
