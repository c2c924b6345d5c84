/*
 * Drives the lobby and loading scenes end to end through Host and Program. Each test starts a
 * scene with PlayerPrefs seeded in beforeLoad, then acts by aiming and shooting boards, tapping
 * keys or clicking named objects. It then checks saved PlayerPrefs, which objects exist, on-screen
 * text and the active scene. Shoot aims, draws and waits out the arrow's flight. Reload loads a
 * scene again without touching PlayerPrefs, so upgrades, achievements and milestones can be
 * checked to apply or pay only once across loads. Scene, Shown and TextOf read state by object
 * name.
 */
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The lobby (StartScene) and the loading screen (LoadingScence), jobs L1-L7.</summary>
    public class LobbyTests
    {
        /// <summary>Turns the headset toward yaw, draws the bow fully, releases and lets the arrow fly.</summary>
        private static void Shoot(float yaw)
        {
            // Only yaw changes; pitch stays 0 so every board is hit level. The 0.6 s wait after
            // release lets the arrow reach its board, so callers can assert the outcome right
            // after Shoot returns.
            Program.Look(yaw, 0f);
            Host.Draw(0.7f);
            Host.Wait(0.6f);
        }

        private static void Reload(string scene)
        {
            // Two frames run after the load so the new scene's objects exist and have started
            // before any assert reads them.
            SceneManager.LoadScene(scene);
            Host.Frames(2);
        }

        private static string Scene
        {
            get { return SceneManager.GetActiveScene().name; }
        }

        /// <summary>
        /// GameObject.Find skips inactive objects, so a hidden object counts as not shown here.
        /// </summary>
        private static bool Shown(string name)
        {
            return GameObject.Find(name) != null;
        }

        /// <summary>
        /// If no active object by that name has a Text component, this throws a
        /// NullReferenceException and fails the test instead of returning null.
        /// </summary>
        private static string TextOf(string name)
        {
            return Host.Find<Text>(name).text;
        }

        [Fact]
        public void L1_LobbyFadesInAppliesPendingUpgradeOnceAndClassicBoardLeadsToGame()
        {
            // Updateing 2 is set before load. The asserts show the lobby turns it into BowID 1 and
            // resets the flag to 0. The reload after proves the pending upgrade is not applied a
            // second time.
            Host.Start("StartScene", () => PlayerPrefs.SetInt("Updateing", 2));
            // BlackPlane is present on the first frame and gone after 1 s, so the fade-in finishes
            // within that second.
            Assert.True(Shown("BlackPlane"));
            Host.Wait(1f);
            Assert.False(Shown("BlackPlane"));
            Assert.Equal(1, PlayerPrefs.GetInt("BowID"));
            Assert.Equal(0, PlayerPrefs.GetInt("Updateing"));
            Reload("StartScene");
            Assert.Equal(1, PlayerPrefs.GetInt("BowID"));

            // The classic board does not switch scene at once: the scene is still StartScene after
            // the flight, LoadingScence within 2 s and Game 3 s after that.
            Shoot(StartScene.ClassicYaw);
            Assert.Equal("StartScene", Scene);
            Host.Wait(2f);
            Assert.Equal("LoadingScence", Scene);
            Host.Wait(3f);
            Assert.Equal("Game", Scene);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void L1_EscapeHeldTwoAndAHalfSecondsQuitsSeparatePressesDoNot()
        {
            Host.Start("StartScene");
            // The first hold lasts 1.5 s and is released for one frame. The second hold is checked
            // at 1.1, 2.3 and 2.6 s. Quit comes only between 2.3 and 2.6 s of the second hold, so
            // time held before a release is not carried over.
            EngineLoop.Press(KeyCode.Escape);
            Host.Wait(1.5f);
            EngineLoop.Release(KeyCode.Escape);
            Host.Frames(1);
            EngineLoop.Press(KeyCode.Escape);
            Host.Wait(1.1f);
            Assert.False(EngineLoop.QuitRequested);
            Host.Wait(1.2f);
            Assert.False(EngineLoop.QuitRequested);
            Host.Wait(0.3f);
            Assert.True(EngineLoop.QuitRequested);
        }

        [Fact]
        public void L2_BowUpgradePaysSavesAndSwapsTheBowThenRefusesWithoutGold()
        {
            // With 700 gold the upgrade takes 600, leaving 100. The second attempt at the end,
            // with 100 left, opens no confirm board.
            Host.Start("StartScene", () => PlayerPrefs.SetInt("Gold", 700));
            Shoot(StartScene.BowYaw);
            Assert.True(Shown("UPDATEBOW/Confirm"));
            // The bow's confirm button is aimed at BowYaw minus DecideOffset. The balloon's is at
            // plus DecideOffset.
            Shoot(StartScene.BowYaw - StartScene.DecideOffset);
            Assert.False(Shown("UPDATEBOW/Confirm"));
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
            Assert.Equal("100", TextOf("PlayerGold"));
            // Gold and its label change at once, but the bow model swaps only within the 4 s wait.
            // The cost text then shows the next level's price, 1500.
            Host.Wait(4f);
            Assert.Equal(1, PlayerPrefs.GetInt("BowID"));
            Assert.True(Shown("Bow_main_level_2"));
            Assert.False(Shown("Bow_main"));
            Assert.Equal("1500", TextOf("TextBowCostGold"));

            // Too little gold: the board opens no confirm and nothing is charged.
            Shoot(StartScene.BowYaw);
            Assert.False(Shown("UPDATEBOW/Confirm"));
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void L2_CancelGivesTheBoardsBackAndKeepsTheGold()
        {
            Host.Start("StartScene", () => PlayerPrefs.SetInt("Gold", 700));
            Shoot(StartScene.BowYaw);
            // Cancel closes the confirm without charging or raising BowID. The balloon board
            // opening right after shows the boards respond again.
            Shoot(StartScene.BowYaw - StartScene.CancelOffset);
            Assert.False(Shown("UPDATEBOW/Confirm"));
            Shoot(StartScene.BalloonYaw);
            Assert.True(Shown("UPDATEBALLON/Confirm"));
            Assert.Equal(700, PlayerPrefs.GetInt("Gold"));
            Assert.Equal(0, PlayerPrefs.GetInt("BowID"));
        }

        [Fact]
        public void L2_L3_TopLevelsShowMaxAndRefuseUpgradesWhateverTheGold()
        {
            // BowID 2 and BalloonID 3 are the top levels here. Both cost texts read MAX and
            // neither board opens a confirm, even with 99999 gold.
            Host.Start("StartScene", () =>
            {
                PlayerPrefs.SetInt("Gold", 99999);
                PlayerPrefs.SetInt("BowID", 2);
                PlayerPrefs.SetInt("BalloonID", 3);
            });
            Assert.Equal("MAX", TextOf("TextBowCostGold"));
            Assert.Equal("MAX", TextOf("TextBalloonCostGold"));
            Shoot(StartScene.BowYaw);
            Shoot(StartScene.BalloonYaw);
            Assert.False(Shown("UPDATEBOW/Confirm"));
            Assert.False(Shown("UPDATEBALLON/Confirm"));
            Assert.Equal(99999, PlayerPrefs.GetInt("Gold"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void L3_BalloonUpgradeCountsDownAndSavesTheNextLevel()
        {
            Host.Start("StartScene", () => PlayerPrefs.SetInt("Gold", 700));
            Shoot(StartScene.BalloonYaw);
            // Gold drops from 700 to 100 as soon as the balloon upgrade is confirmed, before the
            // countdown runs.
            Shoot(StartScene.BalloonYaw + StartScene.DecideOffset);
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
            Assert.True(Shown("CountDown"));
            // At 5 s the countdown reads 5S and BalloonID is still 0. By 13 s in all, the
            // countdown is gone and level 1 is saved, so the level is stored only when the
            // countdown ends.
            Host.Wait(5f);
            Assert.Equal("5S", TextOf("CountNum"));
            Assert.Equal(0, PlayerPrefs.GetInt("BalloonID"));
            Host.Wait(8f);
            Assert.False(Shown("CountDown"));
            Assert.Equal(1, PlayerPrefs.GetInt("BalloonID"));
            Assert.True(Shown("Balloon_Level_02"));
            Assert.False(Shown("Balloon_Level_01"));
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void L3_LeavingDuringTheCountdownStoresTheUpgradeForTheNextLobby()
        {
            Host.Start("StartScene", () => PlayerPrefs.SetInt("Gold", 700));
            Shoot(StartScene.BalloonYaw);
            Shoot(StartScene.BalloonYaw + StartScene.DecideOffset);
            // Leaving for the game mid-countdown stores Updateing 1 instead of raising BalloonID.
            Shoot(StartScene.ClassicYaw);
            Host.Wait(2f);
            Assert.Equal("LoadingScence", Scene);
            Assert.Equal(1, PlayerPrefs.GetInt("Updateing"));
            Assert.Equal(0, PlayerPrefs.GetInt("BalloonID"));
            // The next lobby load applies the stored upgrade, clears the flag, shows the level 2
            // balloon and keeps the 600 already paid.
            Reload("StartScene");
            Assert.Equal(1, PlayerPrefs.GetInt("BalloonID"));
            Assert.Equal(0, PlayerPrefs.GetInt("Updateing"));
            Assert.True(Shown("Balloon_Level_02"));
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
        }

        [Fact]
        public void L4_ReachedAchievementShinesNextLobbyAndPaysOnce()
        {
            Host.Start("StartScene");
            // Gold and ten head shots added in the lobby reach achievements 0 and 2 but not 1. The
            // first balloon does not shine until the lobby is loaded again.
            AchievementController.GetInstacne().AddGold(300);
            for (int i = 0; i < 10; i++)
            {
                AchievementController.GetInstacne().AddHeadShoot();
            }
            AchieveMentBalloon first = Host.Find<AchieveMentBalloon>("AchieveMentBalloon_0");
            Assert.False(first.EffectShine.isPlaying);

            Reload("StartScene");
            first = Host.Find<AchieveMentBalloon>("AchieveMentBalloon_0");
            Assert.True(first.EffectShine.isPlaying);
            Assert.False(Host.Find<AchieveMentBalloon>("AchieveMentBalloon_1").EffectShine.isPlaying);
            Assert.True(Host.Find<AchieveMentBalloon>("AchieveMentBalloon_2").EffectShine.isPlaying);
            // Shooting a shining balloon pays once: Gold reads 100 with the gold effect shown, and
            // a second shot leaves it at 100.
            Shoot(StartScene.AchievementYaws[0]);
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));
            Assert.True(Shown("AchievementController/AchieveMentBalloon_0/EffectGold"));
            Shoot(StartScene.AchievementYaws[0]);
            Assert.Equal(100, PlayerPrefs.GetInt("Gold"));

            // After another reload the paid achievement no longer shines, while the unpaid one
            // still does.
            Reload("StartScene");
            Assert.False(Host.Find<AchieveMentBalloon>("AchieveMentBalloon_0").EffectShine.isPlaying);
            Assert.True(Host.Find<AchieveMentBalloon>("AchieveMentBalloon_2").EffectShine.isPlaying);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void L5_MilestonesReachedShowAndPayOnceAcrossLoads()
        {
            // Totle_mile 99 reaches milestones 1 and 2 but not 3 and pays 40 gold. After the
            // reload milestone 2 shows again but Gold stays 40.
            Host.Start("StartScene", () => PlayerPrefs.SetInt("Totle_mile", 99));
            Host.Wait(1f);
            Assert.True(Shown("MilePoint_1"));
            Assert.True(Shown("MilePoint_2"));
            Assert.False(Shown("MilePoint_3"));
            Assert.Equal(40, PlayerPrefs.GetInt("Gold"));

            Reload("StartScene");
            Host.Wait(1f);
            Assert.True(Shown("MilePoint_2"));
            Assert.Equal(40, PlayerPrefs.GetInt("Gold"));
        }

        [Fact]
        public void L6_AnyKeyGlidesToTheVehiclesWhichBrowseAndEnterTheGame()
        {
            Host.Start("StartScene");
            // The instance is taken before any input so its CarPos can be compared once the camera
            // has glided there.
            VehicleMoveCrl crl = VehicleMoveCrl.GetInstance();
            // Any key hides StartText. Within 5 s the camera sits exactly at CarPos, on the first
            // vehicle, where RightButton is hidden.
            Host.Tap(KeyCode.Space);
            Assert.False(Shown("StartText"));
            Host.Wait(5f);
            Assert.Equal(crl.CarPos, Camera.main.transform.position);
            Assert.False(Shown("RightButton"));

            // LeftButton moves to the second vehicle, whose canvas shows at (0, 0, 16) while
            // Vehicle_1 is hidden. RightButton comes back to the first and is hidden again there.
            Program.Run("click LeftButton");
            Assert.True(Shown("VehicleMoveCrl/Vehicle_2/Canvas"));
            Assert.False(Shown("Vehicle_1"));
            Assert.Equal(new Vector3(0f, 0f, 16f), GameObject.Find("Vehicle_2").transform.position);
            Program.Run("click RightButton");
            Assert.True(Shown("VehicleMoveCrl/Vehicle_1/Canvas"));
            Assert.False(Shown("RightButton"));

            // EnterText goes straight to Game one frame later, without passing the loading scene.
            Program.Run("click EnterText");
            Host.Frames(1);
            Assert.Equal("Game", Scene);
            Assert.Empty(EngineLoop.Exceptions);
        }

        [Fact]
        public void L6_AQuickMoveBeforeAnyOtherKeepsTheLineUp()
        {
            Host.Start("StartScene");
            // A quick move made as the very first move still lines Vehicle_2 up at (0, 0, 16)
            // after one frame.
            VehicleMoveCrl.GetInstance().AllMoveLeftQuick();
            Host.Frames(1);
            Assert.Equal(new Vector3(0f, 0f, 16f), GameObject.Find("Vehicle_2").transform.position);
        }

        [Fact]
        public void L7_LoadingShowsTipTwoFiveTimesThenRandomAndLoadsByLoadingStart()
        {
            // NewTimes 4 is raised to 5 on load and loadings_3 is shown. LoadingStart 1 sends the
            // scene to StartScene after 90 to 110 frames, about 1.5 to 1.8 s at 1/60 s.
            Host.Start("LoadingScence", () =>
            {
                PlayerPrefs.SetInt("NewTimes", 4);
                PlayerPrefs.SetInt("LoadingStart", 1);
            });
            Assert.True(Shown("loadings_3"));
            Assert.Equal(5, PlayerPrefs.GetInt("NewTimes"));
            Host.Frames(90);
            Assert.Equal("LoadingScence", Scene);
            Host.Frames(20);
            Assert.Equal("StartScene", Scene);

            // With NewTimes already 5, the tip shown is loadings_ plus the saved Loading value
            // plus 1. NewTimes stays 5, and this time Game is loaded within 110 frames.
            Reload("LoadingScence");
            int tip = PlayerPrefs.GetInt("Loading");
            Assert.True(Shown("loadings_" + (tip + 1)));
            // FindObjectsOfType returns active objects only, so exactly one Text is showing.
            Assert.Single(Object.FindObjectsOfType<Text>());
            Assert.Equal(5, PlayerPrefs.GetInt("NewTimes"));
            Host.Frames(110);
            Assert.Equal("Game", Scene);
        }
    }
}
