using UnityEngine;

namespace Example
{
    /// <summary>What the shooting jobs place in a running Game scene beyond the scene itself.</summary>
    public static partial class GameScene
    {
        /// <summary>
        /// An AutoWeapon turret at a world position: its own `Parabola` (Parabola + LineRenderer)
        /// and `Arrow` template children, the scene's RecycleBin and an aim helper.
        /// </summary>
        public static AutoWeapon BuildAutoWeapon(Vector3 position, bool right)
        {
            AutoWeapon weapon = null;
            EngineLoop.BuildScene(() =>
            {
                GameObject turret = Wire.Child(null, "AutoWeapon", position);
                weapon = turret.AddComponent<AutoWeapon>();
                GameObject parabola = Go(turret, "Parabola");
                parabola.layer = LayerMask.NameToLayer("Parabola");
                parabola.AddComponent<LineRenderer>();
                Wire.Set(parabola.AddComponent<Parabola>(), "cube", Inactive(parabola, "cube"));
                GameObject prefabs = Inactive(turret, "Prefabs");
                BuildArrow(turret, prefabs);
                Wire.Set(weapon, "recycleBin", GameObject.FindWithTag("RecycleBin"));
                Wire.Set(weapon, "AimObj", Go(turret, "AimObj"));
                Wire.Set(weapon, "IsRight", right);
            });
            return weapon;
        }
    }
}
