/*
 * Plays the Game scene through Host and checks what the player sees: pickups, chests and kegs hit
 * by arrows, floating bombs, damage cut by defence with its screen and balloon effects, and game
 * over with its end board and the two ways out of it. The helpers share one flow: StartGame or
 * Host.Start begins a scene, Spawn takes an object from AIPool and parks it 100 units to the side,
 * and ShootAt draws the bow and moves the target onto the arrow's path after the release. Each
 * test ends by expecting EngineLoop.Exceptions to be empty, so an exception thrown anywhere in the
 * game loop fails the test even when every other assertion held.
 */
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
        /// <summary>
        /// Evaluated on every read, so after a scene reload, as in the play-again test, it asks the
        /// controller again instead of keeping a player from the earlier scene.
        /// </summary>
        static PlayerController Player
        {
            get { return GameController.GetInstacne().GetCurrentPlayer(); }
        }

        /// <summary>The Game scene, past the loading screen (the bow unlocks at 3.8 s).</summary>
        static void StartGame()
        {
            Host.Start("Game");
            Host.Wait(4f);
        }

        /// <summary>Draws fully, releases and returns the arrow that left the bow.</summary>
        static Arrow Shoot()
        {
            Host.Draw(0.7f);
            // The two frames after the release let the arrow copy appear before the search.
            Host.Frames(2);
            // Instantiated copies carry the "(Clone)" suffix, which keeps the bow's own arrow out
            // of the match; Last takes the final clone in the returned array as the one just
            // fired.
            return Object.FindObjectsOfType<Arrow>().Last(a => a.name == "Arrow(Clone)");
        }

        /// <summary>
        /// Shoots and puts the target (or its part) in the arrow's way, 30 units out (the ride moves
        /// on towards it), then lets the arrow fly. The target waits aside while the bow is drawn.
        /// </summary>
        static void ShootAt(GameObject target, Transform part = null)
        {
            // offset is how far the part sits from the target's root, zero when no part is given;
            // subtracting it later puts the part, not the root, on the path. Example: a balloon 3
            // units above its bomb moves the bomb's root to 3 units below Path[30].
            Vector3 offset = part == null ? Vector3.zero : part.position - target.transform.position;
            target.transform.position = Player.transform.position + new Vector3(100f, 0f, 0f);
            Arrow arrow = Shoot();
            // The path exists only once the arrow has left, so the target is moved after Shoot,
            // and the 0.7 s wait covers the flight to that point.
            target.transform.position = arrow.Path[30] - offset;
            Host.Wait(0.7f);
        }

        /// <summary>Takes a spare from the pool and shows it, as a patch's spawn group does.</summary>
        static GameObject Spawn(string name)
        {
            GameObject go = AIPool.GetInstacne().GetAiByName(name);
            go.SetActive(true);
            go.transform.position = Player.transform.position + new Vector3(100f, 0f, 0f);
            // Only the floating bomb gets an Init call and three frames to set itself up; heals,
            // chests and kegs are only switched on and placed.
            if (name == "fbomb")
            {
                go.GetComponent<FloatBomb>().Init(name, 1f);
                Host.Frames(3);
            }
            return go;
        }

        static bool Shown(GameObject go, string child)
        {
            // Reads the child's own active flag, not whether its parents let it show; a child name
            // that is not found makes Find give null, so the call throws instead of returning
            // false.
            return go.transform.Find(child).gameObject.activeSelf;
        }

        [Fact]
        public void G8_ArrowsHealOpenChestsAndBreakKegs()
        {
            StartGame();
            // Two taps of O bring HP from a new game's 100 to 60, 20 each, so the 25 that the heal
            // pickup adds shows as 85.
            Host.Tap(KeyCode.O);
            Host.Tap(KeyCode.O);
            Assert.Equal(60f, Player.HP);

            GameObject heal = Spawn("heal01");
            ShootAt(heal);
            Assert.Equal(85f, Player.HP);
            Assert.False(heal.activeSelf);

            GameObject chest = Spawn("monbox01");
            // A chest takes two arrows: after the first, gold is still 0 and the effect hidden;
            // the second pays 100, shown in PlayerPrefs and as "100.00" on the game board.
            ShootAt(chest);
            Assert.Equal(0, PlayerPrefs.GetInt("Gold"));
            Assert.False(Shown(chest, "Gold_Effect"));
            ShootAt(chest);
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
            Assert.Equal("100.00", Find("PlayerCharacter/Camera/BoradBox/GameBoard/TextGold").GetComponent<Text>().text);
            Assert.True(Shown(chest, "Gold_Effect"));
            // The opened chest's Reset is called here; an exception from it would surface in the
            // final EngineLoop.Exceptions check.
            chest.GetComponent<ChestBox>().Reset();

            GameObject keg = Spawn("powderkeg");
            // One arrow breaks a keg: the broken model replaces the whole one.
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
            // Spawn parked the bomb 100 units aside; 4 units along z puts it close to the player,
            // and within two frames the blast costs 20 to 21 HP.
            near.transform.position = Player.transform.position + new Vector3(0f, 0f, 4f);
            Host.Frames(2);
            Assert.InRange(hp - Player.HP, 20f, 21f);
            Assert.True(Shown(near, "ExplodEffect"));
            Assert.False(Shown(near, "Balloon"));

            // Bombs set off by arrows far from the player must leave HP at this value.
            hp = Player.HP;
            GameObject shot = Spawn("fbomb");
            ShootAt(shot);
            // After one arrow the bomb is still whole; the second makes it explode.
            Assert.True(Shown(shot, "ModelsOne"));
            Assert.False(Shown(shot, "ExplodEffect"));
            ShootAt(shot);
            Assert.False(Shown(shot, "ModelsOne"));
            Assert.True(Shown(shot, "ExplodEffect"));
            Assert.Equal(hp, Player.HP);

            GameObject dropped = Spawn("fbomb");
            // Passing the Balloon child lines up the balloon, not the bomb's root, with the arrow.
            ShootAt(dropped, dropped.transform.Find("Balloon"));
            Assert.False(Shown(dropped, "Balloon"));
            Assert.True(Shown(dropped, "BalloonEffect"));
            float y = dropped.transform.position.y;
            Host.Wait(0.5f);
            // Without its balloon the bomb drops more than half a unit in half a second and does
            // not explode.
            Assert.True(dropped.transform.position.y < y - 0.5f);
            Assert.False(Shown(dropped, "ExplodEffect"));
            Assert.Equal(hp, Player.HP);
            // Five more seconds let all three bombs finish, exploded or fallen, and go inactive.
            Host.Wait(5f);
            Assert.False(near.activeSelf || shot.activeSelf || dropped.activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        static GameObject Find(string path)
        {
            // Paths are relative to the object named PlayerController, for example
            // "PlayerCharacter/Camera/ShakeImage".
            return GameObject.Find("PlayerController").transform.Find(path).gameObject;
        }

        static void Hit(float damage, Vector3 from)
        {
            // Calls EnemyAttack directly, with no enemy involved, and steps one frame so the
            // damage and its effects show before the next assertion.
            Player.EnemyAttack(damage, from);
            Host.Frames(1);
        }

        [Fact]
        public void G9_DefenceCutsDamageTheBalloonDeflatesLowHpWarnsAndHealStopsIt()
        {
            // The first balloon's row with 50 defence (the shipped row has none).
            Host.Start("Game", () =>
            {
                string table = System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "Resources", "JSON", "Player.json"));
                // Replace with a count of 1 changes only the first "Defence": 0 in the table read
                // from the test output folder.
                table = new System.Text.RegularExpressions.Regex("\"Defence\": 0").Replace(table, "\"Defence\": 50", 1);
                // The setup callback registers the changed text under the JSON/Player resource
                // path before the scene runs.
                EngineLoop.RegisterResource("JSON/Player", new TextAsset(table));
            });
            Host.Wait(1f);
            Transform cam = Camera.main.transform;
            Vector3 still = cam.localPosition;
            Host.Tap(KeyCode.O);
            // With 50 defence one tap of O costs 15 instead of 20: 100 becomes 85, and the camera
            // shakes and the shake image shows.
            Assert.Equal(85f, Player.HP);
            Assert.True(Vector3.Distance(still, cam.localPosition) > 0.01f);
            Assert.True(Find("PlayerCharacter/Camera/ShakeImage").activeSelf);
            Material gauge = GameObject.Find("temperature_1").GetComponent<Renderer>().sharedMaterial;
            // The gauge's _op float reads 0.85 at 85 HP, compared to three decimal places.
            Assert.Equal(0.85f, gauge.GetFloat("_op"), 3);
            Assert.True(Find("PlayerCharacter/Balloon_Level_01/Balloon_base").activeSelf);

            // A hit from the right shows the hurt mark turned 90 degrees; the balloon leaks at 75%.
            Hit(20f, cam.position + cam.right * 5f);
            Transform marks = Find("PlayerCharacter/Camera/HurtPlaneRoot").transform;
            Transform mark = marks.GetChild(marks.childCount - 1);
            Assert.True(mark.gameObject.activeSelf);
            Assert.Equal(90f, mark.localEulerAngles.z, 1);
            Assert.False(Find("PlayerCharacter/Balloon_Level_01/Balloon_base").activeSelf);
            Assert.True(Find("PlayerCharacter/Balloon_Level_01/drop_75").activeSelf);
            Assert.True(Find("PlayerCharacter/BalloonLeakRoot").transform.GetChild(0).gameObject.activeSelf);

            // From the left the mark turns the other way (270); from behind it points back (180).
            Hit(20f, cam.position - cam.right * 5f);
            Assert.Equal(270f, marks.GetChild(marks.childCount - 1).localEulerAngles.z, 1);
            Hit(20f, cam.position - cam.forward * 5f);
            Assert.InRange(marks.GetChild(marks.childCount - 1).localEulerAngles.z, 175f, 185f);
            // Three 20-point hits cost 15 each with this defence: 85 - 45 = 40, and the balloon
            // has moved from the 75% drop model to the 50% one.
            Assert.Equal(40f, Player.HP);
            Assert.False(Find("PlayerCharacter/Balloon_Level_01/drop_75").activeSelf);
            Assert.True(Find("PlayerCharacter/Balloon_Level_01/drop_50").activeSelf);
            AudioSource lowHp = GameObject.Find("AudioController").transform.Find("LowHPBGM").GetComponent<AudioSource>();
            // At 40 HP the low-HP music is still off; it is expected on only once HP reaches 25.
            Assert.False(lowHp.isPlaying);

            Hit(20f, Vector3.zero);
            // A fourth 15 takes 40 to 25, which turns on the low-HP music, the hurt_20 overlay and
            // the FadePlane animator's hurt_20 flag.
            Assert.Equal(25f, Player.HP);
            Assert.True(Find("PlayerCharacter/Balloon_Level_01/drop_25").activeSelf);
            Assert.True(lowHp.isPlaying);
            Assert.True(Find("PlayerCharacter/Camera/hurt_20").activeSelf);
            Assert.True(Find("PlayerCharacter/Camera/FadePlane").GetComponent<Animator>().GetBool("hurt_20"));

            // Damage under a tenth of the defence takes nothing.
            Hit(4f, Vector3.zero);
            // With defence 50 the limit is 5, and 4 falls under it.
            Assert.Equal(25f, Player.HP);

            // Key I heals 500: above 400 the heal passes MaxHP; over 25% the warning stops.
            Host.Tap(KeyCode.I);
            // 25 + 500 = 525; leaving the low band turns the music and the hurt_20 overlay off
            // again.
            Assert.Equal(525f, Player.HP);
            Assert.False(lowHp.isPlaying);
            Assert.False(Find("PlayerCharacter/Camera/hurt_20").activeSelf);
            Assert.True(Find("PlayerCharacter/Camera/HealEffect").activeSelf);

            Hit(1000f, Vector3.zero);
            // A 1000 hit ends at 0, not below, and swaps the last drop model for the falling
            // balloon.
            Assert.Equal(0f, Player.HP);
            Assert.True(Find("PlayerCharacter/Balloon_Level_01/Balloon_fall").activeSelf);
            Assert.False(Find("PlayerCharacter/Balloon_Level_01/drop_25").activeSelf);
            Assert.Empty(EngineLoop.Exceptions);
        }

        static string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        static string Board(string board, string text)
        {
            // Finds a board by its path and reads one Text child; Text gives an empty string,
            // never null, when no text was set.
            return GameObject.Find(board).transform.Find(text).GetComponent<Text>().text;
        }

        [Fact]
        public void G10_GameOverShowsTheEndBoardEmptiesThePoolAndShootingPlayAgainLeadsToGame()
        {
            StartGame();
            // A keg and a chest placed by a patch's groups, broken and opened before game over.
            GameObject.Find("PownPointsTower").GetComponent<RefrashMonster>().RefrashTower("bart012", 3, 2f);
            // The tower group has just placed its row; Last takes the newest active entry tagged
            // BarrelBoom as its keg.
            GameObject keg = AIPool.GetInstacne().GetAcitveList().Last(g => g.CompareTag("BarrelBoom"));
            ShootAt(keg);
            Assert.True(Shown(keg, "BrokenBucket"));
            GameObject.Find("PownPointsChestBox").GetComponent<RefrashMonster>().ReBullet("monbox01", 1, 2f);
            GameObject chest = AIPool.GetInstacne().GetAcitveList().Last(g => g.GetComponent<ChestBox>() != null);
            ShootAt(chest);
            ShootAt(chest);
            Assert.True(Shown(chest, "Gold_Effect"));
            // 37 on top of the chest's 100 is the "137.00" that the end board later shows.
            GameController.GetInstacne().OnAIDie(37);
            // A live heal pickup keeps something active in the pool when game over comes.
            Spawn("heal01");
            Assert.Contains(AIPool.GetInstacne().GetAcitveList(), g => g.activeSelf);
            // Five taps at 20 each take the full 100 HP and end the game.
            for (int i = 0; i < 5; i++)
            {
                Host.Tap(KeyCode.O);
            }
            Assert.Equal(0f, Player.HP);
            Host.Frames(2);
            // Two frames after HP reaches 0 the pool's active list must already be empty.
            Assert.Empty(AIPool.GetInstacne().GetAcitveList());
            Assert.True(Find("PlayerCharacter/Balloon_Level_01/Balloon_fall").activeSelf);
            // Read while the game board still exists, so the end board's time can be compared with
            // what it last showed.
            string time = Find("PlayerCharacter/Camera/BoradBox/GameBoard/TextTime").GetComponent<Text>().text;

            Host.Wait(5f);
            // A GameObject counts as false when Find gives null, so this checks that the game
            // board is gone.
            Assert.False(GameObject.Find("BoradBox"));
            Assert.Equal("137.00", Board("GameOverBroad/EndBoard", "TextGold"));
            Assert.Equal(time, Board("GameOverBroad/EndBoard", "TextTime"));
            // The expected time has 8 whole seconds and two decimals.
            Assert.Matches(@"^8\.\d\d$", time);
            Assert.Matches(@"^\d+\.\d\d$", Board("GameOverBroad/EndBoard", "TextDistance"));

            // The bow is locked on the end board; an arrow (as the bow makes them) lands in the board.
            GameObject arrow = Object.Instantiate(Find("PlayerCharacter/Arrow"));
            // Placing the copy at the PLAYAGAIN board counts as shooting it; two frames later the
            // Back board's collider must be off.
            arrow.transform.position = GameObject.Find("PLAYAGAIN").transform.position;
            Host.Frames(2);
            Assert.False(GameObject.Find("Back").GetComponent<BoxCollider>().enabled);
            Host.Wait(2f);
            Assert.Equal("LoadingScence", Scene);
            // LoadingStart 0 sends the loading screen on to Game; the test that gazes at Back sees
            // 1 and ends in StartScene.
            Assert.Equal(0, PlayerPrefs.GetInt("LoadingStart"));
            Host.Wait(2.5f);
            Assert.Equal("Game", Scene);
            // A new player at full 100 HP, and still only one AIPool after the reload.
            Assert.Equal(100f, Player.HP);
            Assert.Single(Object.FindObjectsOfType<AIPool>());
            // After play again the pooled keg is whole and the chest closed.
            Host.Wait(4f);
            Assert.False(Shown(keg, "BrokenBucket"));
            Assert.True(Shown(keg, "CompleteBucket"));
            // The same pooled chest object opened before game over, switched on by hand; two
            // arrows must pay 100 again.
            chest.SetActive(true);
            int gold = PlayerPrefs.GetInt("Gold");
            ShootAt(chest);
            ShootAt(chest);
            Assert.Equal(gold + 100, PlayerPrefs.GetInt("Gold"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void G10_GazingAtBackWithFire1ReturnsToStart()
        {
            Host.Start("Game");
            Host.Wait(1f);
            // One second in, a 1000 hit ends the game, and five seconds bring up the end board.
            Hit(1000f, Vector3.zero);
            Host.Wait(5f);
            Transform cam = Camera.main.transform;
            // Turns the main camera to look straight at Back, so the Mouse0 tap lands on that
            // board.
            cam.rotation = Quaternion.LookRotation(GameObject.Find("Back").transform.position - cam.position);
            Host.Tap(KeyCode.Mouse0);
            Host.Wait(2f);
            // LoadingStart 1 leads through LoadingScence to StartScene after 2.5 s more.
            Assert.Equal(1, PlayerPrefs.GetInt("LoadingStart"));
            Assert.Equal("LoadingScence", Scene);
            Host.Wait(2.5f);
            Assert.Equal("StartScene", Scene);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
