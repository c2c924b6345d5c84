/*
 * Drives the Game scene through a host that starts the scene, advances time, taps keys and steps
 * frames, then checks the player, the on-screen texts, the laid patches, the sky and fog values
 * and the audio sources. Small helpers read state back: Number parses a UI text, Maps returns the
 * randomizer's patch array and Sound finds an audio source under AudioController. Each test starts
 * its own scene, so no state carries between them. Every test except the level-table check ends by
 * asserting that the engine loop recorded no exceptions.
 */
using System.Collections.Generic;
using System.Globalization;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The ride through the Game scene: G1, G2, G11 and G12, and the rules they rest on.</summary>
    public class GameRideTests
    {
        static GameController Game
        {
            // The controller is looked up on every access rather than cached, so each test reads
            // whatever instance the freshly started scene holds.
            get { return GameController.GetInstacne(); }
        }

        static float Number(string name)
        {
            // Strips a trailing " M" and any trailing '%' before parsing, so "12.50 M" gives 12.5
            // and "0.00%" gives 0. The invariant culture keeps '.' as the decimal point on any
            // machine. It throws if the object or its Text is missing or the text is not a number.
            return float.Parse(GameObject.Find(name).GetComponent<Text>().text.Replace(" M", "").TrimEnd('%'), CultureInfo.InvariantCulture);
        }

        static GameObject[] Maps
        {
            // The tests index this array directly: Maps[2] is the patch being laid behind and
            // Maps[3] the newest one, and G2 expects four entries.
            get { return Host.Find<PatchesRandomizer>("PatchesRandomizer").Maps; }
        }

        static AudioSource Sound(string name)
        {
            // Searches by name only below AudioController, so two sources with the same name
            // elsewhere in the scene cannot clash.
            return GameObject.Find("AudioController").transform.Find(name).GetComponent<AudioSource>();
        }

        [Fact]
        public void G1_TheRideStartsAfterLoadingAndTheBoardCounts()
        {
            Host.Start("Game", () =>
            {
                // The callback given to Host.Start sets the balloon and bow choices, and the
                // asserts below depend on them: balloon 2 gives 200 max HP and the Level_03 model,
                // and bow 1 gives 55 max power.
                PlayerPrefs.SetInt("BalloonID", 2);
                PlayerPrefs.SetInt("BowID", 1);
            });
            PlayerController player = Game.GetCurrentPlayer();
            Assert.Equal(200f, player.MaxHP);
            Assert.True(player.transform.Find("PlayerCharacter/Balloon_Level_03").gameObject.activeSelf);
            Assert.False(player.transform.Find("PlayerCharacter/Balloon_Level_01").gameObject.activeSelf);
            Assert.Equal(55f, player.transform.Find("PlayerCharacter").GetComponent<PlayerCharacter>().MaxPower);
            // Drawing is locked while the scene loads and is expected to be unlocked by the
            // four-second mark.
            Assert.True(player.IsLockDraw);

            Host.Wait(2f);
            Assert.Equal(GameController.GameState.Gaming, Game.CurrentGameState);
            Assert.True(player.transform.position.z > 10f);
            float time = Number("TextTime");
            float distance = Number("TextDistance");
            // The clock reads between 1.5 and 2 after a 2 s wait, so the ride timer starts no more
            // than half a second after the scene does.
            Assert.InRange(time, 1.5f, 2f);
            Assert.True(distance > 0f);

            Host.Wait(2f);
            // A margin of 1.9 rather than 2 leaves room for frame granularity in the two-second
            // wait.
            Assert.True(Number("TextTime") > time + 1.9f);
            Assert.True(Number("TextDistance") > distance);
            // Balloon row 2 moves 6: a tenth of it per second of ride.
            Assert.Equal(0.6f, Number("TextDistance") / Number("TextTime"), 2);
            Assert.Equal("0.00", GameObject.Find("TextGold").GetComponent<Text>().text);
            Assert.False(player.IsLockDraw);
            // All three loading-screen objects must have been destroyed, not just hidden, since
            // Find returns null for both.
            Assert.Null(GameObject.Find("Loading_0"));
            Assert.Null(GameObject.Find("Loading_1"));
            Assert.Null(GameObject.Find("Loading_2"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void G2_PatchesRecycleAndTheStageChangesSkyFogAndBoard()
        {
            Host.Start("Game");
            Material sky = RenderSettings.skybox;
            Host.Wait(0.6f);
            // The opening patch's EndCube shows the mid-way board.
            Assert.Equal("1", GameObject.Find("Stage_num").GetComponent<Text>().text);
            Assert.Equal("0.00", GameObject.Find("Coin_num").GetComponent<Text>().text);
            Assert.Equal("0.00%", GameObject.Find("Hit_num").GetComponent<Text>().text);
            Assert.EndsWith(" M", GameObject.Find("Distance_num").GetComponent<Text>().text);
            // Maps[2] holds the opening patch. The test keeps a reference to it so it can check
            // later where the patch was parked once it was recycled.
            GameObject first = Maps[2];
            Assert.Equal("Patch_Canyon_Canyon", first.name);
            Host.Wait(1f);
            // In canyon stage 1 the skybox material has _change at 1 and _dark at 0. Stage 4
            // reverses both values further down.
            Assert.Equal(1f, sky.GetFloat("_change"));
            Assert.Equal(0f, sky.GetFloat("_dark"));

            // Faster time: the ride passes five MidCubes.
            Host.Tap(KeyCode.Alpha1);
            // Three taps of key 1 raise the time scale (one tap already gives 2 in G11), so the 9
            // s wait covers enough ride to pass five MidCubes.
            Host.Tap(KeyCode.Alpha1);
            Host.Tap(KeyCode.Alpha1);
            Host.Wait(9f);
            // A recycled patch is parked at y = -1000 with its Scene child turned off, rather than
            // destroyed.
            Assert.Equal(-1000f, first.transform.position.y);
            Assert.False(first.transform.Find("Scene").gameObject.activeSelf);
            Assert.Equal(new[] { "Patch_Canyon_02", "Patch_Canyon_03", "Patch_Canyon_Cave", "Patch_Cave_0" }, System.Array.ConvertAll(Maps, m => m.name));
            for (int i = 1; i < 4; i++)
            {
                // Each patch must start exactly at the NextBornPoint of the patch before it, so
                // the chain of patches has no gaps or overlaps.
                Assert.Equal(Maps[i - 1].transform.Find("NextBornPoint").position, Maps[i].transform.position);
            }
            Assert.True(Maps[3].transform.Find("Scene/Ground").gameObject.activeInHierarchy);
            Assert.Equal(0f, sky.GetFloat("_dark"));

            // The cave's opening patch blends the sky and fog to stage 4.
            Host.Wait(4f);
            Assert.Equal(0f, sky.GetFloat("_change"));
            Assert.Equal(1f, sky.GetFloat("_dark"));
            // The fog colour is compared to four decimal places, so the blend to stage 4 must be
            // finished by this point.
            Assert.Equal(0.2f, RenderSettings.fogColor.r, 4);
            Assert.Equal(0.3f, RenderSettings.fogColor.b, 4);
            Assert.Equal(4, Game.GetNextStage());
            // The path's end handed the player the path of the patch now ridden.
            float along = Game.GetCurrentPlayer().transform.position.z - Maps[1].transform.position.z;
            // The player must be past the middle of Maps[1] but not beyond its end, which is the
            // patch handed over at the path's end.
            Assert.InRange(along, GameScene.PatchLength / 2f, GameScene.PatchLength);

            Host.Tap(KeyCode.Q);
            // Key Q changes the board's stage text at once, with no wait between the tap and the
            // check.
            Assert.Equal("2", GameObject.Find("Stage_num").GetComponent<Text>().text);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void G11_PauseHoldsTheRideAndKeysStepTheTimeScale()
        {
            Host.Start("Game");
            Host.Wait(1f);
            Game.Pause();
            // One frame lets the pause take effect before the clock text and the player position
            // are snapshotted.
            Host.Frames(1);
            string time = GameObject.Find("TextTime").GetComponent<Text>().text;
            Vector3 at = Game.GetCurrentPlayer().transform.position;
            Host.Wait(1f);
            Assert.Equal(GameController.GameState.Pause, Game.CurrentGameState);
            Assert.Equal(time, GameObject.Find("TextTime").GetComponent<Text>().text);
            Assert.Equal(at, Game.GetCurrentPlayer().transform.position);
            Assert.False(Camera.main.GetComponent<AudioListener>().enabled);
            Host.Tap(KeyCode.O);
            // Key O, which deals damage in G12, leaves HP at 100 while the game is paused.
            Assert.Equal(100f, Game.GetCurrentPlayer().HP);

            Game.Resume();
            Host.Wait(0.5f);
            Assert.True(Number("TextTime") > float.Parse(time, CultureInfo.InvariantCulture));
            Assert.True(Camera.main.GetComponent<AudioListener>().enabled);

            Host.Tap(KeyCode.Alpha1);
            // One tap of key 1 doubles the time scale to 2. The two taps of key 2 below then step
            // it down to 0.
            Assert.Equal(2f, Time.timeScale);
            Host.Tap(KeyCode.Alpha2);
            Host.Tap(KeyCode.Alpha2);
            Assert.Equal(0f, Time.timeScale);
            // Key 2 at time scale 0 does nothing.
            Host.Tap(KeyCode.Alpha2);
            Assert.Equal(0f, Time.timeScale);
            Assert.Empty(EngineLoop.Exceptions);
            // At time scale 0 the ride clock must stand still through the real-time wait that
            // follows.
            float stopped = Number("TextTime");
            Host.Wait(0.5f);
            Assert.Equal(stopped, Number("TextTime"));
        }

        [Fact]
        public void G12_MusicFollowsStartLowHpHealAndGameOver()
        {
            Host.Start("Game");
            Assert.True(Sound("LoadingAudio").isPlaying);
            Host.Wait(3f);
            Assert.False(Sound("BGM").isPlaying);
            // At 3 s the loading music is still playing but fading out, and BGM has not started
            // yet.
            Assert.True(Sound("LoadingAudio").volume < 1f);
            Host.Wait(1f);
            Assert.True(Sound("BGM").isPlaying);
            Assert.False(Sound("LoadingAudio").isPlaying);

            // Four O hits bring HP low enough to play the hit sound, switch BGM to LowHPBGM and
            // show the hurt_20 overlay.
            for (int i = 0; i < 4; i++)
            {
                Host.Tap(KeyCode.O);
            }
            Assert.True(Sound("PlayerOnhitAudio").isPlaying);
            Assert.True(Sound("LowHPBGM").isPlaying);
            Assert.False(Sound("BGM").isPlaying);
            Assert.NotNull(GameObject.Find("hurt_20"));

            Host.Tap(KeyCode.I);
            Assert.True(Sound("HealAudio").isPlaying);
            Assert.False(Sound("LowHPBGM").isPlaying);
            Assert.True(Sound("BGM").isPlaying);
            Assert.Null(GameObject.Find("hurt_20"));

            // Setting HP to 10 makes a single hit fatal. Two frames give the player-down sound
            // time to start.
            Game.GetCurrentPlayer().HP = 10f;
            Host.Tap(KeyCode.O);
            Host.Frames(2);
            Assert.True(Sound("PlayerDownAudio").isPlaying);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void StageWalk_FollowsTheLevelRowsWithTransitionPatches()
        {
            Host.Start("Game");
            Host.Wait(0.3f);
            // The walk alone, without frames: no patch is ridden, shown or populated meanwhile.
            PatchesRandomizer randomizer = Host.Find<PatchesRandomizer>("PatchesRandomizer");
            List<string> laid = new List<string> { Maps[2].name, Maps[3].name };
            // Each of the 200 OnHalfWay calls lays one new patch in Maps[3] at Maps[2]'s
            // NextBornPoint. Only the first 18 names are checked in order, and the rest are
            // checked for banned transitions.
            for (int i = 0; i < 200; i++)
            {
                randomizer.OnHalfWay();
                laid.Add(Maps[3].name);
                Assert.Equal(Maps[2].transform.Find("NextBornPoint").position, Maps[3].transform.position);
            }
            Assert.Equal(new[]
            {
                "Patch_Canyon_Canyon", "Patch_Canyon_00", "Patch_Canyon_01", "Patch_Canyon_02", "Patch_Canyon_03",
                "Patch_Canyon_Cave", "Patch_Cave_0", "Patch_Cave_1", "Patch_Cave_2",
                "Patch_Cave_Forest", "Patch_Forest_0", "Patch_Forest_1", "Patch_Forest_2",
                "Patch_Forest_Forest", "Patch_Forest_0", "Patch_Forest_1", "Patch_Forest_2", "Patch_Forest_Cave"
            }, laid.GetRange(0, 18));
            // Past the table's 40 rows (stage 0 draws a stage at random) every transition is one the
            // cache holds: canyon never leads straight into forest, nor forest into canyon.
            Assert.True(Game.GetNowLevelNum() > 41);
            Assert.DoesNotContain(laid, name => name.Contains("Canyon_Forest") || name.Contains("Forest_Canyon"));
            // Besides thrown exceptions, no logged line may start with "Error".
            Assert.Empty(Debug.Lines.FindAll(line => line.StartsWith("Error")));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void LevelRows_HaveDifficultyRowsAndMonstersForEveryStage()
        {
            Host.Start("Game");
            Host.Frames(1);
            // The 45 calls run past the table's 40 rows, and the expected level clamps at 40 for
            // the last six calls.
            for (int level = 1; level <= 45; level++)
            {
                GameController.LevelInfo row = Game.GetNextLevelInfo();
                Assert.Equal(level < 40 ? level : 40, row.Level);
                Assert.Contains(row.Stage, new[] { 0, 2, 3, 4 });
                for (int stage = 2; stage <= 4; stage++)
                {
                    // FacilityValue is a 1-based row number and must be valid in each of the stage
                    // 2 to 4 difficulty tables, which sit at index stage - 1.
                    Assert.InRange(row.FacilityValue, 1, Game.difficultyInfoList[stage - 1].Count);
                }
            }
            HashSet<string> monsters = new HashSet<string>(Game.monsterInfoList.ConvertAll(m => m.ID));
            foreach (List<GameController.DifficultyInfo> table in Game.difficultyInfoList)
            {
                foreach (GameController.DifficultyInfo row in table)
                {
                    // Each of the nine count fields must be a two-element [min, max] pair with min
                    // no greater than max.
                    foreach (int[] pair in new[] { row.num1, row.num2, row.num3, row.num4, row.num5, row.num6, row.num7, row.num8, row.num9 })
                    {
                        Assert.Equal(2, pair.Length);
                        Assert.True(pair[0] <= pair[1]);
                    }
                    foreach (string id in new[] { row.ID1, row.ID2, row.ID3, row.ID4, row.ID5, row.ID6 })
                    {
                        // A monster slot is either empty or names an ID from the monster list. The
                        // failing ID is passed as the assert message.
                        Assert.True(id == "" || monsters.Contains(id), id);
                    }
                }
            }
        }
    }
}
