/*
 * Drives enemies of the Game scene one at a time and checks their hits, states, effects and
 * payments. Most tests begin with StartHeld, which stops the ride so offsets from the player stay
 * put; Spawn then takes an enemy from AIPool, calls the Init that matches its AI component and
 * places it, Hit calls a zone's AIDamage.TakeDamage directly, and Shoot flies a cloned arrow along
 * a three-point path into a point. AssertPaid checks payment in three places, and
 * FreezeOrShockTwiceThenHit runs one shared freeze or shock cycle on several enemies of different
 * types together. The bullet argument picks the ammunition as these tests use it: 1 bomb, 2
 * lightning, 3 ice, 0 plain.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>G5 spawning, G6 enemies, G7 head-shot combo: through the Game scene and its AIPool.</summary>
    public class EnemyTests
    {
        static GameController Game
        {
            get { return GameController.GetInstacne(); }
        }

        static PlayerController Player
        {
            get { return Game.GetCurrentPlayer(); }
        }

        static float ScoreGold
        {
            // Reads the private gameScore field through Wire.Get, so renaming that field breaks
            // only at run time.
            get { return ((Score)Wire.Get(Game, "gameScore")).Gold; }
        }

        /// <summary>Starts the Game scene, lets the ride begin, then holds it so the player stands still.</summary>
        static void StartHeld()
        {
            Host.Start("Game");
            Host.Wait(0.5f);
            Game.CurrentGameState = GameController.GameState.Idle;
        }

        /// <summary>Takes an enemy from the pool and starts it beside the player, as RefrashMonster does.</summary>
        static GameObject Spawn(string id, float x, float y = -12f, float z = 0f, float value = 1f)
        {
            GameObject go = AIPool.GetInstacne().GetAiByName(id);
            go.SetActive(true);
            Vector3 pos = Player.transform.position + new Vector3(x, y, z);
            // Init is chosen by the AI component the pooled object carries, tried in the order
            // GroundAI, ArcherAi, BalloonArcherAi; anything else is taken to be a DragonKidAi.
            if (go.GetComponent<GroundAI>() != null)
            {
                // Only axe013 passes true as Init's third argument.
                go.GetComponent<GroundAI>().Init(id, value, id == "axe013");
            }
            else if (go.GetComponent<ArcherAi>() != null)
            {
                go.GetComponent<ArcherAi>().Init(id, value, false);
            }
            else if (go.GetComponent<BalloonArcherAi>() != null)
            {
                go.GetComponent<BalloonArcherAi>().Init(id, value);
            }
            else
            {
                go.GetComponent<DragonKidAi>().Init(id, value);
                // The dragon's movement area is centred on the spawn point, given before the
                // object is moved there.
                go.GetComponent<DragonKidAi>().SetMovementArea(pos);
            }
            // Placed after Init, 12 units below the player by default, and turned to face the
            // player; 0.2 s then lets it start.
            go.transform.position = pos;
            go.transform.LookAt(Player.transform);
            Host.Wait(0.2f);
            return go;
        }

        /// <summary>A hit on a zone the way ArrowEffect makes it: AIDamage.TakeDamage with the zone's forward.</summary>
        static bool Hit(GameObject enemy, string zone, int damage, int bullet = 0)
        {
            // Zones are children of the enemy's Collider object. In these tests a true result goes
            // with a hit blocked by gear such as a helmet or shield, and false with one that cost
            // HP or killed.
            Transform t = enemy.transform.Find("Collider/" + zone);
            return t.GetComponent<AIDamage>().TakeDamage(damage, bullet, t.forward);
        }

        /// <summary>A clone of the player's arrow flying a short straight path into target.</summary>
        static GameObject Shoot(Vector3 target, int damage)
        {
            GameObject arrow = Object.Instantiate(GameObject.Find("Arrow"));
            Arrow a = arrow.GetComponent<Arrow>();
            // The path runs from 4 units before the target along x, through it, to 4 units past,
            // so the arrow comes in from the -x side.
            Vector3 from = target + new Vector3(-4f, 0, 0);
            a.Path = new List<Vector3> { from, target, target + new Vector3(4f, 0, 0) };
            a.SetBeginPos();
            a.Damage = damage;
            a.Shoot(0.5f);
            arrow.GetComponent<ArrowEffect>().SetArrow(0);
            // In these tests 0.15 s is long enough for the arrow to reach the target, as the
            // checks right after it expect.
            Host.Wait(0.15f);
            return arrow;
        }

        static void AssertPaid(int gold)
        {
            // Gold must agree in PlayerPrefs, in the round's score and in the gold achievement
            // counter.
            Assert.Equal(gold, PlayerPrefs.GetInt("Gold"));
            Assert.Equal(gold, ScoreGold);
            Assert.Equal(gold, PlayerPrefs.GetInt("AchGold01Gold"));
        }

        [Fact]
        public void SpawnGroups_PlaceARowsCounts_RecycleAndGameOverReturnThem()
        {
            Host.Start("Game");
            Host.Wait(0.5f);
            // Paused so nothing moves while the patches are set up and counted.
            Game.Pause();
            DistributionMonster cave = (DistributionMonster)Wire.Get(Object.FindObjectOfType<PatchesRandomizer>(), "Cavedistribution");
            // Difficulty 4, 10 is row [3][9] of difficultyInfoList, each index one less.
            cave.SetDiffculty(4, 10);
            Host.Frames(2);
            GameController.DifficultyInfo row = Game.difficultyInfoList[3][9];
            // ids and nums pair up by position: ID1 to ID7 with num1 to num7, Bullet1 and Bullet2
            // with num8 and num9; an empty ID skips its pair.
            string[] ids = { row.ID1, row.ID2, row.ID3, row.ID4, row.ID5, row.ID6, row.ID7, row.Bullet1, row.Bullet2 };
            int[][] nums = { row.num1, row.num2, row.num3, row.num4, row.num5, row.num6, row.num7, row.num8, row.num9 };
            for (int i = 0; i < ids.Length; i++)
            {
                if (ids[i] != "")
                {
                    // Each id has a count field on PatchController named id + "Num", except fbomb,
                    // whose field is FloatBombNum; the sum over all patches must lie within the
                    // row's [min, max].
                    string field = ids[i] == "fbomb" ? "FloatBombNum" : ids[i] + "Num";
                    Assert.InRange(cave.patchControllers.Sum(p => (int)Wire.Get(p, field)), nums[i][0], nums[i][1]);
                }
            }
            Assert.All(cave.patchControllers, p => Assert.Equal(3, p.FacilityValue));

            // A patch with at least one float bomb or chest, so its items are not all zero.
            PatchController patch = cave.patchControllers.First(p => p.FloatBombNum + p.monbox01Num > 0);
            int ground = patch.arc015Num + patch.axe012Num + patch.axe011Num;
            int towers = patch.bart012Num;
            int items = patch.mos010Num + patch.FloatBombNum + patch.monbox01Num + patch.heal01Num + patch.bull04Num;
            // At z 400 its placements are apart from everything else, which the z > 390 filter
            // relies on.
            patch.transform.position = new Vector3(0, 0, 400);
            patch.SetDifficulty();
            Host.Wait(3f);
            List<GameObject> placed = AIPool.GetInstacne().GetAcitveList().Where(g => g.activeSelf).ToList();
            List<GameObject> mine = placed.Where(g => g.transform.position.z > 390).ToList();
            // Ground enemies and archers together match the three ground counts.
            Assert.Equal(ground, mine.Count(g => g.GetComponent<GroundAI>() != null || g.GetComponent<ArcherAi>() != null));
            Assert.Equal(towers, mine.Count(g => g.GetComponent<TowerAI>() != null));
            // The keg count may be anything from 0 up to the tower count.
            Assert.InRange(mine.Count(g => g.CompareTag("BarrelBoom")), 0, towers);
            // Every counted enemy, tower and item appears once among the objects that are not
            // kegs.
            Assert.Equal(ground + towers + items, mine.Count(g => !g.CompareTag("BarrelBoom")));
            Assert.Equal(mine.Count, mine.Select(g => g.transform.position).Distinct().Count());
            // The spawn points are the children of each RefrashMonster under the patch; every
            // non-keg object must stand on one of them.
            Vector3[] points = patch.GetComponentsInChildren<Transform>().Where(t => t.parent != null && t.parent.GetComponent<RefrashMonster>() != null).Select(t => t.position).ToArray();
            Assert.All(mine.Where(g => !g.CompareTag("BarrelBoom")), g => Assert.Contains(g.transform.position, points));

            // Reset takes the patch's objects out of the active list at once; they are switched
            // off only later, within 2.5 s.
            patch.Reset();
            Assert.All(mine, g => Assert.DoesNotContain(g, AIPool.GetInstacne().GetAcitveList()));
            Host.Wait(2.5f);
            Assert.All(mine, g => Assert.False(g.activeSelf));

            Game.Resume();
            // A 1000 hit ends the game; three frames later every pooled object under each AIPool
            // root must be off.
            Player.EnemyAttack(1000, Player.transform.position);
            Host.Frames(3);
            foreach (Transform root in GameObject.Find("AIPool").transform)
            {
                Assert.All(root.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
            }
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AxeMan_HelmetAndShieldBlock_ArrowsRebound_HeadShotKillsAndPays()
        {
            StartHeld();
            GameObject axe = Spawn("axe012", 16f);
            GroundAI ai = axe.GetComponent<GroundAI>();
            Assert.Equal(100f, ai.GetHp());

            // An arrow to HandShot knocks the helmet off and bounces away: the arrow falls with
            // gravity.
            GameObject arrow = Shoot(axe.transform.Find("Collider/HandShot").position, 10);
            Assert.True(arrow.GetComponent<Rigidbody>().useGravity);
            Assert.False(axe.transform.Find("Model/Helmet").gameObject.activeSelf);
            // Two body hits are taken by the shield, which is then gone; HP is still 100.
            Assert.True(Hit(axe, "BodyShot", 10));
            Assert.True(Hit(axe, "BodyShot", 10));
            Assert.False(axe.transform.Find("Model/Shield").gameObject.activeSelf);
            Assert.Equal(100f, ai.GetHp());

            // With the shield gone a body arrow sticks, with no gravity and StopMove set, and
            // costs 10.
            arrow = Shoot(axe.transform.Find("Collider/BodyShot").position, 10);
            Assert.False(arrow.GetComponent<Rigidbody>().useGravity);
            Assert.True(arrow.GetComponent<ArrowEffect>().StopMove);
            Assert.Equal(90f, ai.GetHp());
            Assert.Equal(GroundAI.AIState.UnderAttack, ai.CurrentState);

            // A 1-point HandShot with the helmet gone kills: TakeDamage gives false and 18 gold is
            // paid.
            Assert.False(Hit(axe, "HandShot", 1));
            Host.Frames(2);
            AssertPaid(18);
            // Within 3.1 s the body is back in the pool under its axe012 root, with the broken
            // shield hidden for the next use.
            Host.Wait(3.1f);
            Assert.False(axe.activeSelf);
            Assert.False(axe.transform.Find("Model/ShieldBroken").gameObject.activeSelf);
            Assert.Equal("axe012", axe.transform.parent.name);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void ArmedEnemies_ThrowAndShootInRange_NothingMovesOrFiresWhilePaused()
        {
            StartHeld();
            // Axe at +x, archer at -x, kid dragon 8 up and 20 ahead; six seconds is enough for
            // them to hurt the player.
            GameObject axe = Spawn("axe010", 16f);
            GameObject archer = Spawn("arc010", -16f);
            GameObject dragon = Spawn("mos010", 0f, 8f, 20f);
            Host.Wait(6f);
            Assert.InRange(Player.HP, 0f, 99f);
            Assert.Equal(GroundAI.AIState.Attack, axe.GetComponent<GroundAI>().CurrentState);
            Assert.Equal(ArcherAi.AIState.Attack, archer.GetComponent<ArcherAi>().CurrentState);

            // StartHeld left the state Idle, so it is set back to Gaming and the pause is taken
            // from a running game.
            Game.CurrentGameState = GameController.GameState.Gaming;
            Game.Pause();
            // 1.5 s passes before HP, the dragon's position and the RecycleBin child count are
            // recorded; during the pause none of them may change, and the count may not grow.
            Host.Wait(1.5f);
            float hp = Player.HP;
            Vector3 at = dragon.transform.position;
            int flying = GameObject.FindWithTag("RecycleBin").transform.childCount;
            Host.Wait(6f);
            Assert.Equal(hp, Player.HP);
            Assert.Equal(at, dragon.transform.position);
            Assert.True(GameObject.FindWithTag("RecycleBin").transform.childCount <= flying);
            Assert.Equal(DragonKidAi.AIState.Pause, dragon.GetComponent<DragonKidAi>().CurrentState);
            Assert.Equal(0f, axe.GetComponent<Animator>().speed);

            // Two frames after Resume the archer is back in Attack and the axe's Animator speed is
            // 1 again.
            Game.Resume();
            Host.Frames(2);
            Assert.Equal(ArcherAi.AIState.Attack, archer.GetComponent<ArcherAi>().CurrentState);
            Assert.Equal(1f, axe.GetComponent<Animator>().speed);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void SpecialAmmo_IceFreezesLightningShocksAndKillsBombStuns()
        {
            StartHeld();
            GameObject axe = Spawn("axe010", 16f, -30f);
            // Ice with 5 damage: frozen state, Animator stopped and the Axeman_Frozen material on
            // the body.
            Hit(axe, "BodyShot", 5, 3);
            GroundAI ground = axe.GetComponent<GroundAI>();
            Renderer body = axe.transform.Find("Model/Body").GetComponent<Renderer>();
            Assert.Equal(GroundAI.AIState.FrozenHit, ground.CurrentState);
            Assert.Equal(0f, axe.GetComponent<Animator>().speed);
            // The exact name means the renderer holds that material itself; a copy made by reading
            // Renderer.material would end in " (Instance)".
            Assert.Equal("Axeman_Frozen", body.sharedMaterial.name);
            // The freeze is over within 4.1 s: the body is back to Axeman and HP reads 55.
            Host.Wait(4.1f);
            Assert.Equal("Axeman", body.sharedMaterial.name);
            Assert.Equal(55f, ground.GetHp());

            // A 5-point bomb hit takes 55 to 50 and sets the Animator's boom flag.
            Hit(axe, "HandShot", 5, 1);
            Assert.Equal(50f, ground.GetHp());
            Assert.Equal(GroundAI.AIState.UnderAttack, ground.CurrentState);
            Assert.True(axe.GetComponent<Animator>().GetBool("boom"));

            GameObject archer = Spawn("arc010", -16f, -30f);
            // Lightning with 100 kills the archer, but its model stays hidden and nothing is paid
            // until the shock ends, within 2.4 s; then 10 is paid.
            Hit(archer, "BodyShot", 100, 2);
            Assert.False(archer.transform.Find("Model").gameObject.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
            Host.Wait(2.4f);
            Assert.True(archer.transform.Find("Model").gameObject.activeSelf);
            AssertPaid(10);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AxeMan_ShockAndFreeze_RepeatedOrCutByAHit_StillEndAndRestore()
        {
            StartHeld();
            GameObject axe = Spawn("axe010", 16f, -30f);
            GroundAI ai = axe.GetComponent<GroundAI>();
            Renderer body = axe.transform.Find("Model/Body").GetComponent<Renderer>();
            // Two lightning hits 1 s apart and a plain hit: 3.4 s after the second the model is
            // shown, and 1 s later it has left ElectricShock.
            Hit(axe, "BodyShot", 1, 2);
            Host.Wait(1f);
            Hit(axe, "BodyShot", 1, 2);
            Hit(axe, "BodyShot", 1);
            Host.Wait(2.4f);
            Assert.True(axe.transform.Find("Model").gameObject.activeSelf);
            Host.Wait(1f);
            Assert.NotEqual(GroundAI.AIState.ElectricShock, ai.CurrentState);

            // Ice, then ice again 3 s later: still frozen 3.5 s after the second, back to Axeman
            // with speed 1 0.6 s after that, so the second ice starts a freeze of its own.
            Hit(axe, "BodyShot", 1, 3);
            Host.Wait(3f);
            Hit(axe, "BodyShot", 1, 3);
            Hit(axe, "BodyShot", 1);
            Host.Wait(3.5f);
            Assert.Equal("Axeman_Frozen", body.sharedMaterial.name);
            Host.Wait(0.6f);
            Assert.Equal("Axeman", body.sharedMaterial.name);
            Assert.Equal(1f, axe.GetComponent<Animator>().speed);
            Assert.NotEqual(GroundAI.AIState.FrozenHit, ai.CurrentState);

            // A kill while frozen pays nothing at once; 10 is paid within 2.1 s.
            Hit(axe, "BodyShot", 1, 3);
            Hit(axe, "BodyShot", 100);
            Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
            Host.Wait(2.1f);
            AssertPaid(10);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void BalloonArcher_BalloonTakesTwoHits_ThenFallsAndPays()
        {
            StartHeld();
            GameObject archer = Spawn("ballarc010", 16f, 0f, 0f, 2f);
            BalloonArcherAi ai = archer.GetComponent<BalloonArcherAi>();
            // The first arrow into BalloonShot leaves the balloon up and HP at 100; the second
            // pops it.
            Shoot(archer.transform.Find("Collider/BalloonShot").position, 10);
            Assert.Equal(100f, ai.GetHp());
            Assert.True(archer.transform.Find("Balloon").gameObject.activeSelf);

            Shoot(archer.transform.Find("Collider/BalloonShot").position, 10);
            Assert.False(archer.transform.Find("Balloon").gameObject.activeSelf);
            Host.Frames(2);
            // Without the balloon the body becomes a falling physics object, 30 gold is paid, and
            // it is off within 2.4 s.
            Rigidbody rb = archer.GetComponent<Rigidbody>();
            Assert.False(rb.isKinematic);
            Assert.True(rb.useGravity);
            AssertPaid(30);
            Host.Wait(2.4f);
            Assert.False(archer.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Dragons_TakeHitsChaseDieAndPay()
        {
            StartHeld();
            // The kid starts 40 units ahead and must close in within a second.
            GameObject kid = Spawn("mos010", 0f, 8f, 40f);
            GameObject elite = Spawn("drag010", 20f, 10f);
            DragonKidAi ai = kid.GetComponent<DragonKidAi>();
            Assert.Equal(DragonKidAi.AIState.Chase, ai.CurrentState);
            float far = Vector3.Distance(kid.transform.position, Player.transform.position);
            Host.Wait(1f);
            Assert.True(Vector3.Distance(kid.transform.position, Player.transform.position) < far);
            // The elite's fire effect must be playing; a ParticleSystem keeps isPlaying until Stop
            // is called.
            Assert.True(elite.transform.Find("Model/V_Dragon_fire").GetComponent<ParticleSystem>().isPlaying);

            // 30 damage leaves the kid at 50, so it started with 80.
            Assert.False(Hit(kid, "BodyShot", 30));
            Assert.Equal(50f, ai.GetHp());
            Assert.Equal(DragonKidAi.AIState.UnderAttack, ai.CurrentState);

            // An ice cycle then a lightning cycle; each must end with the Dragon material back.
            FreezeOrShockTwiceThenHit(new Component[] { ai }, 3, "Dragon");
            FreezeOrShockTwiceThenHit(new Component[] { ai }, 2, "Dragon");

            // 60 more kills the kid; 6.5 s later it is back in the pool and 20 has been paid.
            Hit(kid, "BodyShot", 60);
            Host.Wait(6.5f);
            Assert.False(kid.activeSelf);
            AssertPaid(20);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void Tower_ArcherAndBarrelFromItsGroup_ArrowsWreckItForItsOwnPay()
        {
            StartHeld();
            RefrashMonster group = GameObject.Find("PownPointsTower").GetComponent<RefrashMonster>();
            Transform point = group.transform.GetChild(0);
            // Three towers at this group's points; the one taken is on the group's first child
            // point.
            group.RefrashTower("bart010", 3, 2f);
            GameObject tower = AIPool.GetInstacne().GetAcitveList().First(g => g.GetComponent<TowerAI>() != null && g.transform.position == point.position);
            Host.Wait(0.2f);
            TowerAI ai = tower.GetComponent<TowerAI>();
            Assert.Equal(300, ai.HP);
            Assert.True(tower.transform.Find("TowerMonster").gameObject.activeSelf);

            // 120 takes 300 to 180; 200 more wrecks it into TowerMode2, leaves its archer
            // Inactive, and pays 30 for the tower plus 10 for the archer.
            Shoot(tower.transform.position + new Vector3(0, 4f, 0), 120);
            Assert.Equal(180, ai.HP);
            Shoot(tower.transform.position + new Vector3(0, 2f, 0), 200);
            Host.Frames(2);
            Assert.False(tower.transform.Find("TowerMode1").gameObject.activeSelf);
            Assert.True(tower.transform.Find("TowerMode2").gameObject.activeSelf);
            Assert.Equal(ArcherAi.AIState.Inactive, tower.transform.Find("TowerMonster").GetComponent<ArcherAi>().CurrentState);
            AssertPaid(30 + 10);

            // A keg on the first child of the point may or may not be there, so it is checked only
            // when found.
            GameObject keg = AIPool.GetInstacne().GetAcitveList().FirstOrDefault(g => g.CompareTag("BarrelBoom") && g.transform.position == point.GetChild(0).position);
            if (keg != null)
            {
                Shoot(keg.transform.position, 10);
                Assert.True(keg.transform.Find("BrokenBucket").gameObject.activeSelf);
            }

            // A keg blast beside another tower of the group wrecks it: TowerMode3.
            GameObject other = AIPool.GetInstacne().GetAcitveList().First(g => g.GetComponent<TowerAI>() != null && g != tower);
            // A keg taken straight from the pool is set 4 units beside the second tower; one arrow
            // sets it off, and within 0.5 s the tower shows TowerMode3.
            GameObject barrel = AIPool.GetInstacne().GetAiByName("powderkeg");
            barrel.SetActive(true);
            barrel.transform.position = other.transform.position + new Vector3(0, 0, 4f);
            Shoot(barrel.transform.position, 10);
            Host.Wait(0.5f);
            Assert.True(other.transform.Find("TowerMode3").gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EliteArcher_InitWithMovePoints_WalksToA_GearBlocks_KillPays()
        {
            StartHeld();
            GameObject move = new GameObject("Movepoints");
            move.transform.position = Player.transform.position + new Vector3(16f, -14f, 0);
            // Movepoints gets child A 5 units ahead and B 5 behind along z; Init with true starts
            // the elite 2 units above Movepoints with A and B as its targets.
            Wire.Child(move, "A", new Vector3(0, 0, 5f));
            Wire.Child(move, "B", new Vector3(0, 0, -5f));
            GameObject elite = GamePool.BuildLoose("ArcherAiElite");
            elite.SetActive(true);
            ArcherAiElite ai = elite.GetComponent<ArcherAiElite>();
            ai.Init("arc011", 1f, true, move);
            Host.Wait(0.2f);
            Assert.Equal(move.transform.position + new Vector3(0, 2f, 0), elite.transform.position);
            Assert.Equal(move.transform.Find("A").position, ai.TargetA);
            Assert.Equal(move.transform.Find("B").position, ai.TargetB);
            // Ten seconds is long enough for isMoveToA to have turned false.
            Host.Wait(10f);
            Assert.False(ai.isMoveToA);
            Assert.Equal(50f, ai.GetHp());
            // Three hits are blocked (true) and HP stays 50; the fourth costs 10, and the 1-point
            // HandShot after it kills, paying 12.
            Assert.True(Hit(elite, "HandShot", 10));
            Assert.True(Hit(elite, "BodyShot", 10));
            Assert.True(Hit(elite, "BodyShot", 10));
            Assert.False(Hit(elite, "BodyShot", 10));
            Assert.Equal(40f, ai.GetHp());
            Hit(elite, "HandShot", 1);
            Host.Frames(2);
            AssertPaid(12);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void DragonPrototype_AndOldController_TakeTheirHits()
        {
            StartHeld();
            // DragonAIStart is built with GamePool.BuildLoose, not taken from AIPool.
            GameObject proto = GamePool.BuildLoose("DragonAIStart");
            proto.SetActive(true);
            Host.Wait(0.2f);
            DragonAIStart dragon = proto.GetComponent<DragonAIStart>();
            Assert.Equal(DragonAIStart.AIState.Idle, dragon.CurrentState);
            // Ice stops the Animator; 2.6 s later it has thawed into Alert, and a plain hit makes
            // it UnderAttack.
            Hit(proto, "BodyShot", 10, 3);
            Assert.Equal(DragonAIStart.AIState.FrozenHit, dragon.CurrentState);
            Assert.Equal(0f, proto.GetComponent<Animator>().speed);
            Host.Wait(2.6f);
            Assert.Equal(DragonAIStart.AIState.Alert, dragon.CurrentState);
            Hit(proto, "BodyShot", 10);
            Host.Frames(1);
            Assert.Equal(DragonAIStart.AIState.UnderAttack, dragon.CurrentState);
            // HP lives in the private aiProperty object, read here and later set through Wire.
            object property = Wire.Get(dragon, "aiProperty");
            Assert.Equal(9979f, (float)Wire.Get(property, "HP"));

            FreezeOrShockTwiceThenHit(new Component[] { dragon }, 3, "Dragon");
            FreezeOrShockTwiceThenHit(new Component[] { dragon }, 2, "Dragon");

            // Killed by a freeze, then hit again: it dies once and comes back unfrozen.
            Wire.Set(property, "HP", 5f);
            // With HP at 5 the ice hit kills while frozen; the plain hit 0.6 s later must not kill
            // it a second time.
            Hit(proto, "BodyShot", 10, 3);
            Host.Wait(0.6f);
            float y = proto.transform.position.y;
            Hit(proto, "BodyShot", 10);
            Host.Wait(5f);
            // In the next 5 s it drops 3 to 3.3 units; a second later it is off, with its Animator
            // running and the Dragon material back.
            Assert.InRange(y - proto.transform.position.y, 3f, 3.3f);
            Host.Wait(1f);
            Assert.False(proto.activeSelf);
            Assert.Equal(1f, proto.GetComponent<Animator>().speed);
            Assert.Equal("Dragon", proto.transform.Find("Model/Body").GetComponent<Renderer>().sharedMaterial.name);

            GameObject old = GamePool.BuildLoose("AIController");
            old.transform.position = Player.transform.position + new Vector3(16f, -12f, 0);
            old.SetActive(true);
            AIController ai = old.GetComponent<AIController>();
            // Init with 1.5 gives 90 HP here; a 10 hit is taken, not blocked, and leaves 80.
            ai.Init("axe010", AIController.AIType.Ground, 1.5f);
            Host.Wait(0.2f);
            Vector3 scale = old.transform.localScale;
            Assert.Equal(90f, ai.GetHp());
            Assert.False(Hit(old, "BodyShot", 10));
            Assert.Equal(80f, ai.GetHp());
            FreezeOrShockTwiceThenHit(new Component[] { ai }, 3, "Axeman");
            FreezeOrShockTwiceThenHit(new Component[] { ai }, 2, "Axeman");

            // Ice then a 100 HandShot: Inactive within 0.6 s and 10 paid, and 3 s later its
            // Animator speed and Axeman material are back.
            Hit(old, "BodyShot", 1, 3);
            Hit(old, "HandShot", 100);
            Host.Wait(0.6f);
            Assert.Equal(AIController.AIState.Inactive, ai.CurrentState);
            AssertPaid(10);
            Host.Wait(3f);
            Assert.Equal(1f, old.GetComponent<Animator>().speed);
            Assert.Equal("Axeman", old.transform.Find("Model/Body").GetComponent<Renderer>().sharedMaterial.name);

            // Used again: the same size, and as a flyer its death pays too.
            old.SetActive(true);
            // A second Init on the same object must not scale it again: localScale equals the
            // value after the first.
            ai.Init("axe010", AIController.AIType.Ground, 1.5f);
            Host.Wait(0.2f);
            Assert.Equal(scale, old.transform.localScale);
            // As a flyer a kill still pays: 10 more makes 20.
            ai._AIType = AIController.AIType.Air;
            Hit(old, "HandShot", 100);
            Host.Frames(2);
            AssertPaid(20);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void AnimationEvents_PickIdlePosesOnlyWhileIdle_AndEndTheHitLayer()
        {
            StartHeld();
            GameObject axe = Spawn("axe010", 60f);
            GameObject archer = Spawn("arc010", 70f);
            GameObject balloon = Spawn("ballarc010", 16f, 0f);
            // The axe's animator sits on its Model child; RandomIdleState picks an idle_type of 0
            // to 2 there and gives the Lod_2 animator the same value.
            Animator main = axe.transform.Find("Model").GetComponent<Animator>();
            main.SetFloat("idle_type", 9f);
            axe.transform.Find("Model").SendMessage("RandomIdleState");
            Assert.InRange(main.GetFloat("idle_type"), 0f, 2f);
            Assert.Equal(main.GetFloat("idle_type"), axe.transform.Find("Model/Lod_2").GetComponent<Animator>().GetFloat("idle_type"));
            archer.GetComponent<Animator>().SetFloat("idle_type", 9f);
            archer.SendMessage("RandomIdleState");
            Assert.InRange(archer.GetComponent<Animator>().GetFloat("idle_type"), 0f, 2f);

            // A hit raises the balloon archer's layer 1 to weight 1; while hit, RandomIdleState
            // leaves idle_type at 9, and BeenHit brings layer 1 back to 0.
            Hit(balloon, "BodyShot", 1);
            Assert.Equal(1f, balloon.GetComponent<Animator>().GetLayerWeight(1));
            balloon.GetComponent<Animator>().SetFloat("idle_type", 9f);
            balloon.SendMessage("RandomIdleState");
            Assert.Equal(9f, balloon.GetComponent<Animator>().GetFloat("idle_type"));
            balloon.SendMessage("BeenHit");
            Assert.Equal(0f, balloon.GetComponent<Animator>().GetLayerWeight(1));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void HeadShotCombo_CountsHeadShotsInARow_HidesAfter8s_AndCountsForAchievements()
        {
            StartHeld();
            GameObject combo = ((HeadShotCombo)Object.FindObjectOfType(typeof(HeadShotCombo))).transform.Find("Combo").gameObject;
            GameObject axe = Spawn("axe010", 16f);
            // One arrow head shot shows the combo at 1; two direct HandShot hits on new enemies
            // raise it to 3, and the head-shot achievement counter with it.
            Shoot(axe.transform.Find("Collider/HandShot").position, 10);
            Assert.True(combo.activeSelf);
            Assert.Equal("1", combo.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Hit(Spawn("axe010", -16f), "HandShot", 10);
            Hit(Spawn("arc010", 16f, -14f), "HandShot", 10);
            Assert.Equal("3", combo.GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Equal(3, PlayerPrefs.GetInt("AchHead01Head"));
            // Still shown 7 s after the last head shot, gone by 8.5 s, with the count back to 0.
            Host.Wait(7f);
            Assert.True(combo.activeSelf);
            Host.Wait(1.5f);
            Assert.False(combo.activeSelf);
            Assert.Equal(0, HeadShotCombo.GetInstacne().GetComboInt());
            Assert.Empty(EngineLoop.Exceptions);
        }

        /// <summary>
        /// Two ice or two lightning hits a second apart on each enemy, then a normal and a bomb hit:
        /// once the one cycle is over each has left the freeze or shock and looks whole again.
        /// </summary>
        static void FreezeOrShockTwiceThenHit(Component[] enemies, int bullet, string material = "Archer")
        {
            foreach (Component ai in enemies)
            {
                // Every enemy gets its first special hit before the shared 1 s wait, so all run on
                // the same clock.
                Hit(ai.gameObject, "BodyShot", 1, bullet);
            }
            Host.Wait(1f);
            foreach (Component ai in enemies)
            {
                // The second special hit, a plain hit and a bomb hit land in the same frame.
                Hit(ai.gameObject, "BodyShot", 1, bullet);
                Hit(ai.gameObject, "BodyShot", 1);
                Hit(ai.gameObject, "BodyShot", 1, 1);
            }
            // Counted from the first special hits this is 5.2 s for ice and 4.4 s for lightning.
            Host.Wait(bullet == 3 ? 4.2f : 3.4f);
            foreach (Component ai in enemies)
            {
                // CurrentState is read by name through Wire and compared as text, because each AI
                // type has its own AIState enum.
                Assert.DoesNotContain(Wire.Get(ai, "CurrentState").ToString(), new[] { "FrozenHit", "ElectricShock" });
                Assert.True(ai.transform.Find("Model").gameObject.activeSelf);
                Assert.Equal(1f, ai.GetComponent<Animator>().speed);
                // material is Archer unless given; the dragons and the old axe controller pass
                // their own.
                Assert.Equal(material, ai.transform.Find("Model/Body").GetComponent<Renderer>().sharedMaterial.name);
            }
        }

        [Fact]
        public void Archers_SecondFreezeOrShock_AndHitsDuringThem_EndWithTheOneCycle()
        {
            StartHeld();
            GameObject move = new GameObject("Movepoints");
            // The elite's move points are 100 units to the -x side, away from the archers spawned
            // at +x.
            move.transform.position = Player.transform.position + new Vector3(-100f, -14f, 0);
            GameObject elite = GamePool.BuildLoose("ArcherAiElite");
            elite.SetActive(true);
            elite.GetComponent<ArcherAiElite>().Init("arc011", 1f, false, move);
            Host.Wait(0.2f);
            Hit(elite, "BodyShot", 1);
            Hit(elite, "BodyShot", 1);
            // arc015's shield takes the normal hits; the others take them on the body.
            Component[] archers =
            {
                Spawn("arc010", 100f).GetComponent<ArcherAi>(), Spawn("arc015", 100f, -12f, 20f).GetComponent<ArcherAi>(),
                Spawn("ballarc010", 100f, 0f, -20f).GetComponent<BalloonArcherAi>(), elite.GetComponent<ArcherAiElite>()
            };
            FreezeOrShockTwiceThenHit(archers, 3);
            FreezeOrShockTwiceThenHit(archers, 2);

            // A game over during a shock: the spawn group's reset shows the pooled archer's model.
            GameObject.Find("PownPointsGround").GetComponent<RefrashMonster>().Refrash("arc010", 1, 1f);
            Host.Wait(0.7f);
            // The arc010 just placed by the ground group is the last entry of the active list.
            GameObject shocked = AIPool.GetInstacne().GetAcitveList().Last();
            Hit(shocked, "BodyShot", 1, 2);
            // Back to Gaming so the 1000 hit ends a running game while the archer is shocked; the
            // pooled archer must then be off with its Model shown.
            Game.CurrentGameState = GameController.GameState.Gaming;
            Player.EnemyAttack(1000, Player.transform.position);
            Host.Frames(3);
            Assert.False(shocked.activeSelf);
            Assert.True(shocked.transform.Find("Model").gameObject.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void EliteArcher_FrozenDeathAndResetGiveItBackWhole_KillInItsHitWaitStaysDead()
        {
            StartHeld();
            GameObject move = new GameObject("Movepoints");
            move.transform.position = Player.transform.position + new Vector3(100f, -14f, 0);
            GameObject elite = GamePool.BuildLoose("ArcherAiElite");
            elite.SetActive(true);
            ArcherAiElite ai = elite.GetComponent<ArcherAiElite>();
            ai.Init("arc011", 1f, false, move);
            Host.Wait(0.2f);
            // Ice with 100 kills the elite while frozen; by 5.3 s it has paid 12 and is off, with
            // its Animator speed, Archer material and helmet restored.
            Hit(elite, "BodyShot", 100, 3);
            Host.Wait(5.3f);
            AssertPaid(12);
            Assert.False(elite.activeSelf);
            Assert.Equal(1f, elite.GetComponent<Animator>().speed);
            Assert.Equal("Archer", elite.transform.Find("Model/Body").GetComponent<Renderer>().sharedMaterial.name);
            Assert.True(elite.transform.Find("Model/Helmet").gameObject.activeSelf);

            // Reused on the same object: a HandShot is blocked and leaves an active helmet piece
            // under the RecycleBin object.
            elite.SetActive(true);
            ai.Init("arc011", 1f, false, move);
            Host.Wait(0.2f);
            Assert.True(Hit(elite, "HandShot", 10));
            Assert.Contains(GameObject.FindWithTag("RecycleBin").transform.Cast<Transform>(), t => t.name.StartsWith("Helmet") && t.gameObject.activeSelf);
            Hit(elite, "BodyShot", 1);
            Hit(elite, "BodyShot", 1);
            // 6.2 s after those hits it has settled back to Idle.
            Host.Wait(6.2f);
            Assert.Equal(ArcherAiElite.AIState.Idle, ai.CurrentState);

            // A freeze, then a kill, within the 0.75 s that a hit on an idle archer waits.
            Hit(elite, "BodyShot", 10);
            // A plain hit then ice in the same frame; 4.3 s later the Animator speed and Archer
            // material are back, and 5.2 s after that it is Idle.
            Hit(elite, "BodyShot", 1, 3);
            Host.Wait(4.3f);
            Assert.Equal(1f, elite.GetComponent<Animator>().speed);
            Assert.Equal("Archer", elite.transform.Find("Model/Body").GetComponent<Renderer>().sharedMaterial.name);
            Host.Wait(5.2f);
            Assert.Equal(ArcherAiElite.AIState.Idle, ai.CurrentState);
            // Two more hits kill it, and its second pay of 12 makes 24.
            Hit(elite, "BodyShot", 10);
            Hit(elite, "BodyShot", 30);
            Host.Wait(1f);
            Assert.Equal(ArcherAiElite.AIState.Inactive, ai.CurrentState);
            AssertPaid(24);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void TowerGroup_WithEveryKegInUse_StillPlacesItsTowers()
        {
            StartHeld();
            // The loop body is empty: each test of the condition takes one keg, until GetAiByName
            // gives null.
            while (AIPool.GetInstacne().GetAiByName("powderkeg") != null)
            {
            }
            RefrashMonster group = GameObject.Find("PownPointsTower").GetComponent<RefrashMonster>();
            group.RefrashTower("bart010", 3, 2f);
            // The group's direct children are its tower points; all three must hold a tower even
            // with no keg left.
            Vector3[] points = group.transform.Cast<Transform>().Select(t => t.position).ToArray();
            Assert.Equal(3, AIPool.GetInstacne().GetAcitveList().Count(g => g.GetComponent<TowerAI>() != null && points.Contains(g.transform.position)));
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
