using System.Linq;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Pickups and props (G8), the player taking damage (G9), game over and the end boards (G10).</summary>
    public class DamageTests
    {
        static PlayerController Player
        {
            get { return GameController.GetInstacne().GetCurrentPlayer(); }
        }

        /// <summary>The Game scene, past the loading screen (the bow unlocks at 3.8 s).</summary>
        static void StartGame(System.Action beforeLoad = null)
        {
            Host.Start("Game", beforeLoad);
            Host.Wait(4f);
        }

        /// <summary>Draws fully, releases and returns the arrow that left the bow.</summary>
        static Arrow Shoot()
        {
            EngineLoop.Press(KeyCode.Mouse0);
            Host.Wait(0.7f);
            EngineLoop.Release(KeyCode.Mouse0);
            Host.Frames(2);
            return Object.FindObjectsOfType<Arrow>().Last(a => a.name == "Arrow(Clone)");
        }

        /// <summary>
        /// Shoots and puts the target (or its part) in the arrow's way, 30 units out (the ride moves
        /// on towards it), then lets the arrow fly. The target waits aside while the bow is drawn.
        /// </summary>
        static void ShootAt(GameObject target, Transform part = null)
        {
            Vector3 offset = part == null ? Vector3.zero : part.position - target.transform.position;
            target.transform.position = Player.transform.position + new Vector3(100f, 0f, 0f);
            Arrow arrow = Shoot();
            target.transform.position = arrow.Path[30] - offset;
            Host.Wait(0.7f);
        }

        /// <summary>Takes a spare from the pool and shows it, as a patch's spawn group does.</summary>
        static GameObject Spawn(string name)
        {
            GameObject go = AIPool.GetInstacne().GetAiByName(name);
            go.SetActive(true);
            go.transform.position = Player.transform.position + new Vector3(100f, 0f, 0f);
            if (name == "fbomb")
            {
                go.GetComponent<FloatBomb>().Init(name, 1f);
                Host.Frames(3);
            }
            return go;
        }

        static bool Shown(GameObject go, string child)
        {
            return go.transform.Find(child).gameObject.activeSelf;
        }

        [Fact]
        public void G8_ArrowsHealOpenChestsAndBreakKegs()
        {
            StartGame();
            Program.Run("press O");
            Program.Run("release O");
            Program.Run("press O");
            Program.Run("release O");
            Assert.Equal(60f, Player.HP);

            GameObject heal = Spawn("heal01");
            ShootAt(heal);
            Assert.Equal(85f, Player.HP);
            Assert.False(heal.activeSelf);

            GameObject chest = Spawn("monbox01");
            ShootAt(chest);
            Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
            Assert.False(Shown(chest, "Gold_Effect"));
            ShootAt(chest);
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
            Assert.True(Shown(chest, "Gold_Effect"));
            chest.GetComponent<ChestBox>().Reset();

            GameObject keg = Spawn("powderkeg");
            ShootAt(keg);
            Assert.True(Shown(keg, "BrokenBucket"));
            Assert.False(Shown(keg, "CompleteBucket"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void G8_FloatBombExplodesNearThePlayerOrAfterTwoArrowsAndFallsWhenItsBalloonIsShot()
        {
            StartGame();
            GameObject near = Spawn("fbomb");
            float hp = Player.HP;
            near.transform.position = Player.transform.position + new Vector3(0f, 0f, 4f);
            Host.Frames(2);
            Assert.InRange(hp - Player.HP, 20f, 21f);
            Assert.True(Shown(near, "ExplodEffect"));
            Assert.False(Shown(near, "Balloon"));

            hp = Player.HP;
            GameObject shot = Spawn("fbomb");
            ShootAt(shot);
            Assert.True(Shown(shot, "ModelsOne"));
            Assert.False(Shown(shot, "ExplodEffect"));
            ShootAt(shot);
            Assert.False(Shown(shot, "ModelsOne"));
            Assert.True(Shown(shot, "ExplodEffect"));
            Assert.Equal(hp, Player.HP);

            GameObject dropped = Spawn("fbomb");
            ShootAt(dropped, dropped.transform.Find("Balloon"));
            Assert.False(Shown(dropped, "Balloon"));
            Assert.True(Shown(dropped, "BalloonEffect"));
            float y = dropped.transform.position.y;
            Host.Wait(0.5f);
            Assert.True(dropped.transform.position.y < y - 0.5f);
            Assert.False(Shown(dropped, "ExplodEffect"));
            Assert.Equal(hp, Player.HP);
            Host.Wait(5f);
            Assert.False(near.activeSelf || shot.activeSelf || dropped.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
