/*
 * Tests for several small components. Each test uses StartScene to register a scene named "Small",
 * built by the test's own delegate, plus a "Game" scene holding only a "GameMarker" object, and
 * then starts "Small". Each test then drives frames, wait times or key presses through Host and
 * EngineLoop and checks the component's result. Delegates that build a scene store components in
 * captured locals so the test can read them after the scene starts.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>O2: the small behaviours, each placed on an object by a tiny scene and run by the loop.</summary>
    public class SmallBehaviourTests
    {
        /// <summary>
        /// The "Game" scene is registered next to every test scene so that tests can check a scene
        /// switch by finding "GameMarker" or the active scene name.
        /// </summary>
        private static void StartScene(System.Action build)
        {
            Host.Start("Small", () =>
            {
                EngineLoop.RegisterScene("Small", build);
                EngineLoop.RegisterScene("Game", () => new GameObject("GameMarker"));
            });
        }

        [Fact]
        public void WaitCursorSpinsAtItsSpeed()
        {
            OVRWaitCursor cursor = null;
            StartScene(() => cursor = new GameObject("WaitCursor").AddComponent<OVRWaitCursor>());
            Quaternion before = cursor.transform.rotation;
            Host.Wait(1f);

            // The assertion expects the start rotation turned by -60 degrees about z after one
            // second, with up to 1 degree of leeway.
            Assert.True(Quaternion.Angle(Quaternion.Euler(0, 0, -60) * before, cursor.transform.rotation) < 1f);
        }

        [Fact]
        public void RandomMoveHoversWithinItsOffsets()
        {
            RandomMove hover = null;
            // The object sits at (2, 3, 4). The expected ranges allow up to about 1 unit of drift
            // on x and y and none on z, with 0.05 of tolerance on each axis.
            StartScene(() => hover = Wire.Child(null, "Hover", new Vector3(2, 3, 4)).AddComponent<RandomMove>());
            float moved = 0;
            for (int i = 0; i < 300; i++)
            {
                Host.Frames(1);
                Vector3 p = hover.transform.position;
                Assert.InRange(p.x, 0.95f, 3.05f);
                Assert.InRange(p.y, 1.95f, 4.05f);
                Assert.InRange(p.z, 3.95f, 4.05f);
                moved = Mathf.Max(moved, Vector3.Distance(p, new Vector3(2, 3, 4)));
            }
            // A peak distance above 0.05 shows the object really moved, so a component that did
            // nothing cannot pass the range checks.
            Assert.True(moved > 0.05f);
        }

        [Fact]
        public void ShakeCameraShakesThenRestoresTheCamera()
        {
            ShakeCamera shake = null;
            StartScene(() =>
            {
                // The parent rig is placed away from the origin so that the checks, which read
                // localPosition, stay apart from the camera's world position.
                GameObject rig = Wire.Child(null, "Rig", new Vector3(10, 0, 0));
                shake = Wire.Child(rig, "Camera", new Vector3(0, 1.5f, 0)).AddComponent<ShakeCamera>();
            });
            shake.StartShake();
            Host.Frames(3);
            Assert.True(Vector3.Distance(shake.transform.localPosition, new Vector3(0, 1.5f, 0)) > 0.05f);

            Host.Wait(0.5f);
            // Exact equality checks that the camera is put back on its local start point, not just
            // near it, once the shake is over.
            Assert.Equal(new Vector3(0, 1.5f, 0), shake.transform.localPosition);
        }

        [Fact]
        public void DepthModeIsSetOnlyWhenNoneIsSet()
        {
            Camera plain = null;
            Camera normals = null;
            StartScene(() =>
            {
                plain = new GameObject("Plain").AddComponent<Camera>();
                normals = new GameObject("Normals").AddComponent<Camera>();
                normals.depthTextureMode = DepthTextureMode.DepthNormals;
                plain.gameObject.AddComponent<EnableCameraDepthInForward>();
                normals.gameObject.AddComponent<EnableCameraDepthInForward>();
            });

            // Only the camera that started with no depth texture mode is switched to Depth, while
            // DepthNormals on the other camera stays as it was.
            Assert.Equal(DepthTextureMode.Depth, plain.depthTextureMode);
            Assert.Equal(DepthTextureMode.DepthNormals, normals.depthTextureMode);
        }

        [Fact]
        public void ChangeSkyBoxSetsTheSky()
        {
            Material day = new Material((Shader)null);
            Material night = new Material((Shader)null);
            ChangeSkyBox sky = null;
            // Wire.Set fills the component's "skyBox" field with the two materials, so index 1 in
            // DoChangeSkyBox refers to night.
            StartScene(() => sky = Wire.Set(new GameObject("Sky").AddComponent<ChangeSkyBox>(), "skyBox", new[] { day, night }));
            sky.DoChangeSkyBox(1);

            Assert.Same(night, RenderSettings.skybox);
        }

        /// <summary>
        /// One landing point lies straight ahead on z, and the other lies to the side and higher
        /// up.
        /// </summary>
        public static IEnumerable<object[]> JumpTargets()
        {
            yield return new object[] { new Vector3(0, 0, 5) };
            yield return new object[] { new Vector3(5, 2, 0) };
        }

        /// <summary>A TestMove runner between A and B (0, 0, -50), and a "Jump" or "Fall" zone landing on target.</summary>
        private static Rigidbody Runner(Vector3 a, string zone, Vector3 zoneAt, Vector3 target)
        {
            // The path object's children A and B are passed to TestMove as its "Move" object.
            GameObject move = new GameObject("Move");
            Wire.Child(move, "A", a);
            Wire.Child(move, "B", new Vector3(0, 0, -50));
            GameObject trigger = Wire.Child(null, zone, zoneAt);
            trigger.AddComponent<BoxCollider>().isTrigger = true;
            JumpInfo info = trigger.AddComponent<JumpInfo>();
            info.jumpTo = Wire.Child(null, "Landing", target);
            // With a jump time of 1 second, the tests expect gravity to stay off up to 0.9 seconds
            // and to be on by 1.1 seconds.
            info.jumpTime = 1f;

            GameObject runner = new GameObject("Runner");
            runner.AddComponent<BoxCollider>();
            Rigidbody body = runner.AddComponent<Rigidbody>();
            // The body is kinematic, so it only moves where the scripts place it.
            body.isKinematic = true;
            runner.AddComponent<JumpComponent>();
            TestMove test = runner.AddComponent<TestMove>();
            Wire.Set(test, "Move", move);
            // The Animator goes on a child named "Model", and Wire.Add returns it so it can be set
            // as TestMove's "anim" field.
            Wire.Set(test, "anim", Wire.Add<Animator>(runner, "Model"));
            return body;
        }

        [Theory]
        [MemberData(nameof(JumpTargets))]
        public void JumpZoneLandsOnItsTargetAfterItsTimeThenCallsBack(Vector3 target)
        {
            Rigidbody body = null;
            // The runner is created at the origin, inside the Jump zone, so the jump can start as
            // the scene begins.
            StartScene(() => body = Runner(new Vector3(0, 0, 50), "Jump", Vector3.zero, target));
            Assert.False(body.useGravity);
            Host.Wait(0.9f);
            Assert.False(body.useGravity);

            // This brings the total to 1.1 seconds, just past the 1 second jump time.
            Host.Wait(0.2f);
            Assert.True(body.useGravity);
            // The callback comes a frame or two after the time and those frames still move.
            Assert.True(Vector3.Distance(target, body.transform.position) < 0.5f, body.transform.position.ToString());
        }

        [Fact]
        public void TestMoveTurnsUnderATargetSetHigherSoAFallZoneJumps()
        {
            Rigidbody body = null;
            StartScene(() => body = Runner(new Vector3(0, 3, 0), "Fall", new Vector3(0, 0, 20), new Vector3(0, 0, -5)));
            // Under A it heads for B, so the Fall zone it then meets starts a jump.
            GameObject.Find("Fall").transform.position = Vector3.zero;
            Host.Frames(2);
            Assert.False(body.useGravity);
        }

        [Fact]
        public void EventDispatcherRelaysASceneLoad()
        {
            StartScene(() => new GameObject("Events") { tag = "EventDispatcher" }.AddComponent<EventDispatcher>());
            EventDispatcher events = EventDispatcher.GetInstacne();
            GameObject portal = new GameObject("Game");
            // This first call happens before any handler is added, so it checks that raising the
            // event with no listeners goes through.
            events.OnLoadScene(portal);
            events.LoadScene += obj => SceneManager.LoadScene(obj.name);
            // With a handler now added, the event loads the scene named after the portal object,
            // "Game".
            events.OnLoadScene(portal);
            Host.Frames(1);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("GameMarker"));
        }

        [Fact]
        public void KeyKLoadsTheGame()
        {
            StartScene(() => new GameObject("Cheat").AddComponent<JieDu>());
            Host.Frames(5);
            // Five frames with no key pressed must leave the test scene active.
            Assert.Equal("Small", SceneManager.GetActiveScene().name);

            EngineLoop.Press(KeyCode.K);
            Host.Frames(1);
            EngineLoop.Release(KeyCode.K);

            Assert.Equal("Game", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void UIListIsReadFromTheTable()
        {
            // The list is cleared first, so a list left by an earlier test cannot satisfy the
            // checks.
            UIJSONReader.UIList = null;
            StartScene(() => new GameObject("UIJSONReader").AddComponent<UIJSONReader>());

            UIInfo bow = UIJSONReader.UIList.Find(u => u.Name == "Bow_Level_02");
            // The first entry and the ID and TYPE of "Bow_Level_02" must match the table.
            Assert.Equal("Balloon_Level_01", UIJSONReader.UIList[0].Name);
            Assert.Equal(1, bow.ID);
            Assert.Equal(1, bow.TYPE);
        }

        [Fact]
        public void KeyboardLookKeepsItsStartRotation()
        {
            KeyboardLook look = null;
            StartScene(() =>
            {
                look = new GameObject("Head").AddComponent<KeyboardLook>();
                look.transform.localRotation = Quaternion.Euler(10, 20, 0);
            });
            // The left arrow is held for half a second, and the rotation must stay within 0.01
            // degrees of its start value.
            EngineLoop.Press(KeyCode.LeftArrow);
            Host.Wait(0.5f);

            Assert.True(Quaternion.Angle(Quaternion.Euler(10, 20, 0), look.transform.localRotation) < 0.01f);
        }
    }
}
