/*
 * Tests the bow, special ammo and the turret in the Game scene by shooting through Host and
 * Program and inspecting arrows under the RecycleBin-tagged object. Shoot diffs that object's
 * children before and after a shot, and each Arrow's Path is used to put pooled crates, kegs and
 * enemies on its arc with Place. Hits are read from the Hit_num text after tapping Q, bows and
 * ammo from which named children are active, and damage from GroundAI hit points, where axe010
 * starts at 120.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>G3 shooting, G4 special ammo and G13 the auto turret, in the Game scene.</summary>
    public class ShootingTests
    {
        /// <summary>Starts the Game scene and waits out the loading screen that locks the bow (3.8 s).</summary>
        private static void StartGame(int bowId = 0)
        {
            // BowID is saved before load so the scene picks that bow level; the 4 s wait covers
            // the 3.8 s lock.
            Host.Start("Game", () => PlayerPrefs.SetInt("BowID", bowId));
            Host.Wait(4f);
        }

        private static List<Arrow> Arrows()
        {
            // GetComponentsInChildren skips inactive objects by default, so only live arrows are
            // listed.
            return GameObject.FindWithTag("RecycleBin").GetComponentsInChildren<Arrow>().ToList();
        }

        /// <summary>As typed: look, press Mouse0, wait, release Mouse0; returns the arrows the shot made.</summary>
        private static List<Arrow> Shoot(float pitch, float hold = 0.5f)
        {
            // Except compares by reference, so arrows already flying or stuck are left out. An
            // empty result means the release fired nothing.
            List<Arrow> before = Arrows();
            Program.Look(0f, pitch);
            Host.Draw(hold);
            Host.Frames(2);
            return Arrows().Except(before).ToList();
        }

        /// <summary>Takes an object from the pool and places it, as the spawn groups do.</summary>
        private static GameObject Place(string id, Vector3 position)
        {
            // Only GroundAI objects get Init here, with 2 and false; crates and kegs are just
            // placed, and towers need TowerAI.Init from the caller.
            GameObject go = AIPool.GetInstacne().GetAiByName(id);
            go.SetActive(true);
            if (go.GetComponent<GroundAI>() != null)
            {
                go.GetComponent<GroundAI>().Init(id, 2f, false);
            }
            go.transform.position = position;
            return go;
        }

        private static float Hp(GameObject enemy)
        {
            return enemy.GetComponent<GroundAI>().GetHp();
        }

        private static string Bow()
        {
            // Names come out in this fixed order, so a single equipped bow gives one name and
            // tests compare plain strings.
            return string.Join(",", new[] { "Bow_main", "Weapon_boom", "Weapon_ice" }.Where(n => GameObject.Find("Weapon").transform.Find(n).gameObject.activeSelf));
        }

        private static string Ammo(Arrow arrow)
        {
            // Fixed order makes combinations read as, for example, "Modle,Ammo_Boom".
            return string.Join(",", new[] { "Modle", "Ammo_Boom", "Ammo_Lighting", "Ammo_Ice", "Autoarrow_fast" }.Where(n => arrow.transform.Find(n).gameObject.activeSelf));
        }

        private static bool InBin(string name)
        {
            // Enumerating a Transform visits direct children only, not deeper descendants.
            return GameObject.FindWithTag("RecycleBin").transform.Cast<Transform>().Any(t => t.name == name);
        }

        [Fact]
        public void DrawnArrowFollowsTheArcAndSticksInTheGround()
        {
            StartGame();
            // A release with no draw power cancels.
            Assert.Empty(Shoot(10f, 0f));

            List<Arrow> shot = Shoot(10f);
            Arrow arrow = Assert.Single(shot);
            Assert.Equal(LayerMask.NameToLayer("Bullet"), arrow.gameObject.layer);
            // The bow hides its arrow until its animation's ShootEnd event, then shows it 0.2 s later.
            GameObject onBow = GameObject.Find("PlayerCharacter/Weapon").transform.Find("Arrow_level_1").gameObject;
            Assert.False(onBow.activeSelf);
            GameObject.Find("PlayerCharacter/Weapon/Bow_main").SendMessage("ShootEnd");
            Host.Wait(0.25f);
            Assert.True(onBow.activeSelf);
            // The precomputed Path has over ten points. Every frame until isShoot goes false, the
            // arrow must lie within 0.01 of some segment of it.
            List<Vector3> path = arrow.Path;
            Assert.True(path.Count > 10);
            while (arrow.isShoot)
            {
                Vector3 p = arrow.transform.position;
                float off = Enumerable.Range(0, path.Count - 1).Min(i => DistanceToSegment(p, path[i], path[i + 1]));
                Assert.True(off < 0.01f, "off the arc by " + off);
                Host.Frames(1);
            }
            // Landing spawns TerrainEffect and leaves the arrow with y between -1 and 0.5. It
            // stays put for 0.5 s and is destroyed within 1.1 s, where Unity's == null is true.
            Assert.True(InBin("TerrainEffect(Clone)"));
            Vector3 stuck = arrow.transform.position;
            Assert.InRange(stuck.y, -1f, 0.5f);
            Host.Wait(0.5f);
            Assert.Equal(stuck, arrow.transform.position);
            Host.Wait(0.6f);
            Assert.True(arrow == null);
            Assert.Empty(EngineLoop.Exceptions);
        }

        private static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            // Projects p onto ab and clamps t to 0..1, so points past either end measure to that
            // end. Example: a (0,0,0), b (10,0,0), p (12,1,0) gives t 1.2 clamped to 1 and
            // distance √5 ≈ 2.24.
            float t = Mathf.Clamp01(Vector3.Dot(p - a, ab) / ab.sqrMagnitude);
            return Vector3.Distance(p, a + ab * t);
        }

        [Fact]
        public void TripleBowShootsThreeArrowsAndTheBoardCountsShotsAndHits()
        {
            StartGame(2);
            List<Arrow> shot = Shoot(0f);
            // Bow 2 fires three arrows: the middle one named Arrow(Clone) and two named ArrowS.
            // Each side arrow heads 3.5 to 4.5 degrees off the middle, measured on level ground
            // from Path[0] to Path[20].
            Assert.Equal(3, shot.Count);
            Arrow middle = shot.Single(a => a.name == "Arrow(Clone)");
            foreach (Arrow side in shot.Where(a => a.name == "ArrowS"))
            {
                Vector3 to = side.Path[20] - side.Path[0];
                Vector3 mid = middle.Path[20] - middle.Path[0];
                to.y = mid.y = 0f;
                Assert.InRange(Vector3.Angle(mid, to), 3.5f, 4.5f);
            }
            // An ammo crate on the middle arrow's arc: one hit of three shots.
            GameObject box = Place("bull01", middle.Path[12]);
            Host.Wait(0.5f);
            // The crate's Smoke and BreakBox show within 0.5 s of the arrow reaching it.
            Assert.True(box.transform.Find("Smoke").gameObject.activeSelf);
            Assert.True(box.transform.Find("BreakBox").gameObject.activeSelf);
            Host.Tap(KeyCode.Q);
            // 1 hit of 3 arrows is shown as 33.00%, two decimals.
            Assert.Equal("33.00%", Host.Find<UnityEngine.UI.Text>("Hit_num").text);
            // The next (bomb) arrow sticks in the opened crate: one more hit of four, not one a frame.
            box.transform.position = Assert.Single(Shoot(0f)).Path[12];
            Host.Wait(0.5f);
            Host.Tap(KeyCode.Q);
            // 2 hits of 4 arrows reads 50.00%.
            Assert.Equal("50.00%", Host.Find<UnityEngine.UI.Text>("Hit_num").text);
        }

        [Fact]
        public void AnArrowInAWreckedTowerStopsThereCountingOneHit()
        {
            StartGame();
            // A keg's blast wrecks the tower beside it; the wreck stands 15 s before it goes back.
            Vector3 at = Assert.Single(Shoot(0f)).Path[12];
            // The first arrow is still in flight when the keg goes on its Path[12], with the tower
            // 4 units along x and 4 lower. The keg's blast must leave the tower at HP 0 or below.
            GameObject tower = Place("bart010", at + new Vector3(4f, -4f, 0f));
            tower.GetComponent<TowerAI>().Init("bart010", 1f);
            Place("powderkeg", at);
            Host.Wait(2f);
            Assert.True(tower.GetComponent<TowerAI>().HP <= 0);

            // A weak shot into the wreck 3 units ahead: one more hit of two shots, not one a frame.
            Arrow arrow = Assert.Single(Shoot(0f, 0.15f));
            // The wreck goes 3 units ahead of and 4 below the weak arrow. The arrow is gone within
            // 0.5 s, and 2 hits of 2 shots read 100.00%.
            tower.transform.position = arrow.transform.position + new Vector3(0f, -4f, 3f);
            Host.Wait(0.5f);
            Assert.True(arrow == null);
            Host.Tap(KeyCode.Q);
            Assert.Equal("100.00%", Host.Find<UnityEngine.UI.Text>("Hit_num").text);
        }

        [Theory]
        [InlineData("bull01", "Weapon_boom", "Modle,Ammo_Boom")]
        [InlineData("bull02", "Weapon_ice", "Ammo_Lighting")]
        [InlineData("bull03", "Weapon_ice", "Ammo_Ice")]
        [InlineData("bull05", "Bow_main", "Modle,Autoarrow_fast")]
        public void ShootingAnAmmoCrateEquipsItsAmmo(string crate, string bow, string ammo)
        {
            StartGame();
            // The first arrow strikes the crate at Path[12] and is destroyed within 0.5 s, and the
            // crate changes the bow at once. bull02 and bull03 share Weapon_ice but give different
            // ammo on the next shot.
            Arrow first = Assert.Single(Shoot(0f));
            Place(crate, first.Path[12]);
            Host.Wait(0.5f);
            Assert.True(first == null);
            Assert.Equal(bow, Bow());

            Arrow next = Assert.Single(Shoot(0f, 0.2f));
            Assert.Equal(ammo, Ammo(next));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void DebugKeysEquipAmmoThatLastsEightShots()
        {
            StartGame();
            Arrow normal = Assert.Single(Shoot(-5f, 0.1f));
            // Each key is tapped and then checked with a weak downward shot. K comes last, so the
            // lightning rounds continue in the loop below.
            var keys = new[]
            {
                (KeyCode.J, "Weapon_boom", "Modle,Ammo_Boom"), (KeyCode.L, "Weapon_ice", "Ammo_Ice"),
                (KeyCode.F5, "Bow_main", "Modle,Autoarrow_fast"), (KeyCode.F4, "Bow_main", "Modle"),
                (KeyCode.H, "Bow_main", "Modle"), (KeyCode.K, "Weapon_ice", "Ammo_Lighting"),
            };
            foreach ((KeyCode key, string bow, string ammo) in keys)
            {
                Host.Tap(key);
                Assert.Equal(bow, Bow());
                Assert.Equal(ammo, Ammo(Assert.Single(Shoot(-5f, 0.1f))));
            }
            // Lightning has spent one of its 8 rounds above.
            for (int i = 0; i < 7; i++)
            {
                Assert.Equal("Ammo_Lighting", Ammo(Assert.Single(Shoot(-5f, 0.1f))));
            }
            // After the eighth lightning shot the bow is Bow_main again and the next arrow is
            // plain Modle.
            Assert.Equal("Bow_main", Bow());
            Arrow after = Assert.Single(Shoot(-5f, 0.1f));
            Assert.Equal("Modle", Ammo(after));
            // The normal arrow's arc is the same as before any special ammo.
            Assert.Equal(normal.Path.Count, after.Path.Count);
        }

        [Fact]
        public void BombBlastDamagesEnemiesInRangeAndBreaksBarrels()
        {
            StartGame();
            Host.Tap(KeyCode.J);
            Arrow bomb = Assert.Single(Shoot(20f));
            // The first path point below y 0 is used as the landing spot.
            Vector3 land = bomb.Path.First(p => p.y < 0f);
            // The near enemy is 2 units from the landing spot and the far one 12. The keg is 2
            // units the other way.
            GameObject near = Place("axe010", land + new Vector3(2f, 0f, 0f));
            GameObject far = Place("axe010", land + new Vector3(12f, 0f, 0f));
            GameObject keg = Place("powderkeg", land + new Vector3(-2f, 0f, 0f));
            Host.Wait(1.5f);

            // Damage[1] of the first special bullet entry is taken as the blast damage. Near loses
            // exactly that from 120, and far keeps 120.
            int blast = GameController.GetInstacne().specialBulletList[0].Damage[1];
            Assert.Equal(120f - blast, Hp(near));
            Assert.Equal(120f, Hp(far));
            Assert.True(keg.transform.Find("BrokenBucket").gameObject.activeSelf);
            // The blast lasts 1.8 s: an enemy walking into the crater later takes no damage.
            Host.Wait(2f);
            far.transform.position = land;
            Host.Wait(0.5f);
            Assert.Equal(120f, Hp(far));
        }

        [Fact]
        public void ChainLightningHopsToFourEnemies()
        {
            StartGame();
            Host.Tap(KeyCode.K);
            Vector3 land = Shoot(20f)[0].Path.First(p => p.y < 0f);
            // Five enemies 2 units apart along x from 3 ahead, alternating z +2 and -2. Exactly
            // four lose the bolt's Damage[1] and one is untouched, so the chain stops after four.
            List<GameObject> enemies = Enumerable.Range(0, 5).Select(i => Place("axe010", land + new Vector3(3f + 2f * i, 0f, i % 2 == 0 ? 2f : -2f))).ToList();
            Host.Wait(4.5f);

            int bolt = GameController.GetInstacne().specialBulletList[1].Damage[1];
            Assert.Equal(4, enemies.Count(e => Hp(e) == 120f - bolt));
            Assert.Equal(1, enemies.Count(e => Hp(e) == 120f));
        }

        [Fact]
        public void HomingArrowTurnsToAnEnemyOffItsArc()
        {
            StartGame();
            Vector3 player = GameObject.Find("PlayerCharacter").transform.position;
            // Only this enemy is up, out of its attack range until the arrow arrives.
            AIPool.GetInstacne().PutBackAll();
            // 6 units to the side of a straight shot at zero pitch. A hit is proven by HP falling
            // by exactly the arrow's own Damage within 3 s.
            GameObject enemy = Place("axe010", player + new Vector3(6f, -15f, 36f));
            Host.Tap(KeyCode.F5);
            Arrow arrow = Assert.Single(Shoot(0f));
            int damage = arrow.Damage;
            Host.Wait(3f);

            Assert.Equal(120f - damage, Hp(enemy));
        }

        [Fact]
        public void GameOverUnequipsSpecialAmmo()
        {
            StartGame();
            Host.Tap(KeyCode.L);
            Assert.Equal("Weapon_ice", Bow());
            // Five O taps bring the player's HP to 0. Two frames later the ice bow has been
            // swapped back to Bow_main.
            for (int i = 0; i < 5; i++)
            {
                Host.Tap(KeyCode.O);
            }
            Host.Frames(2);
            Assert.Equal(0f, GameController.GetInstacne().GetCurrentPlayer().HP);
            Assert.Equal("Bow_main", Bow());
        }

        [Fact]
        public void AutoWeaponTurnsToAnEnemyInRangeAndFiresEveryOneAndAHalfSeconds()
        {
            Host.Start("Game");
            // Built at (100, 20, 0). The first enemy is √(144+1+144) = 17 units away, beyond 15,
            // so the turret still faces +z 0.5 s later.
            AutoWeapon turret = GameScene.BuildAutoWeapon(new Vector3(100f, 20f, 0f), true);
            // Out of range (over 15 units) is ignored.
            Place("axe010", new Vector3(112f, 19f, 12f));
            Host.Wait(0.5f);
            Assert.Equal(Vector3.forward, turret.transform.forward);

            // A killed (inactive) enemy stays in the pool's list until its patch is recycled: skipped.
            Place("axe010", new Vector3(105f, 19f, 5f)).SetActive(false);
            // This enemy is √(49+1+49) ≈ 9.95 units away, in range, while the nearer one is
            // inactive.
            GameObject enemy = Place("axe010", new Vector3(107f, 19f, 7f));
            List<int> shots = new List<int>();
            int count = 0;
            // 300 frames at 1/60 s is 5 s. A frame where ShotTimes rises is logged as a shot, and
            // 89 to 91 frames apart is about 1.5 s.
            for (int frame = 0; frame < 300; frame++)
            {
                Host.Frames(1);
                int now = UIController.GetInstacne().ShotTimes;
                if (now > count)
                {
                    shots.Add(frame);
                    count = now;
                }
            }
            Vector3 to = enemy.transform.position - turret.transform.position;
            Assert.True(Vector3.Angle(to, turret.transform.forward) < 6f);
            Assert.Equal(2, shots.Count);
            Assert.InRange(shots[1] - shots[0], 89, 91);
            // The enemy ends at 20 of 120: 100 lost over the two shots.
            Assert.Equal(20f, Hp(enemy));
        }
    }
}
