/*
 * Builds the lobby scene from empty objects. It creates LogInController and UIUpdateBow on one
 * object, the player and bows, the shootable boards, a canvas of texts and sprites, balloon
 * models, audio, achievement balloons, the mileage track and the vehicle selection UI. Shootable
 * things are placed by At on a circle of radius Range at arrow height. Yaw 0 is straight ahead
 * along +z, and positive yaw turns toward +x. Each upgrade board has a hidden Confirm child that
 * holds its DECIDE and CANNCEL boards. A board's name doubles as its BroadKind member, and
 * references are passed by field name through Wire.Set.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the lobby (StartScene): LogInController with its player and UIUpdateBow, the boards
    /// shot by arrows, achievements, the mileage track, audio and the vehicle line-up (art is blank).
    /// The player stands at the origin facing +z; things to shoot stand 15 units away at a yaw.
    /// </summary>
    public static partial class StartScene
    {
        /// <summary>
        /// Range is the radius, in world units, used by At for every board and achievement balloon.
        /// </summary>
        public const float Range = 15f;

        /// <summary>Yaw (degrees) of each shootable thing, as the player turns to face it.</summary>
        public const float ClassicYaw = 0f, BowYaw = -40f, BalloonYaw = 40f, DecideOffset = 20f, CancelOffset = -20f;

        /// <summary>
        /// Balloon i stands at AchievementYaws[i], past the balloon upgrade board at 40;
        /// BuildAchievements reads exactly three entries.
        /// </summary>
        public static readonly float[] AchievementYaws = { 90f, 110f, 130f };

        /// <summary>A point at the arrows' height, Range units away at a yaw.</summary>
        public static Vector3 At(float yaw)
        {
            // The yaw is turned into a point on the circle: yaw 90 gives (15, 1.5, 0), and yaw -40
            // gives about (-9.64, 1.5, 11.49).
            float r = yaw * Mathf.Deg2Rad;
            return new Vector3(Mathf.Sin(r) * Range, 1.5f, Mathf.Cos(r) * Range);
        }

        public static void Build()
        {
            GameObject recycleBin = new GameObject("RecycleBin");
            // The tag lets code that looks the bin up by tag find it.
            recycleBin.tag = "RecycleBin";

            GameObject login = new GameObject("LogInController");
            LogInController logIn = login.AddComponent<LogInController>();
            UIUpdateBow update = login.AddComponent<UIUpdateBow>();
            GameObject camera;
            // BuildPlayer returns the player's Weapon and hands back the camera through out; later
            // steps hang camera-fixed objects from that camera.
            Weapon bows = BuildPlayer(login, recycleBin, out camera);

            // Only the two upgrade boards are collected for AllBroads; the classic board is built
            // but kept out of that array.
            UIBroads[] upgrades = { Board(null, "UPDATEBOW", BowYaw), Board(null, "UPDATEBALLON", BalloonYaw) };
            Board(null, "CLASSCIMODE", ClassicYaw);
            foreach (UIBroads board in upgrades)
            {
                // The yaw is recovered from the board's name, so any name other than UPDATEBOW
                // falls to BalloonYaw.
                float yaw = board.name == "UPDATEBOW" ? BowYaw : BalloonYaw;
                GameObject confirm = Wire.Child(board.gameObject, "Confirm");
                // The sign flips move DECIDE further out and CANNCEL toward the front. For the bow
                // board at -40, DECIDE lands at -60 and CANNCEL at -20; for the balloon board at
                // 40, they land at 60 and 20. Board sets world position, so nesting under Confirm
                // does not shift them.
                Board(confirm, "DECIDE", yaw + (yaw < 0 ? -DecideOffset : DecideOffset));
                Board(confirm, "CANNCEL", yaw + (yaw < 0 ? -CancelOffset : CancelOffset));
                // Confirm is switched off after both boards exist, so each confirm pair starts
                // hidden.
                confirm.SetActive(false);
            }

            GameObject canvas = new GameObject("Canvas");
            GameObject logo = Wire.Child(canvas, "Logo");
            Wire.Set(logIn, "m_UpdateBow", update);
            Wire.Set(logIn, "AllBroads", upgrades);
            Wire.Set(logIn, "blackPlane", Wire.Child(camera, "BlackPlane"));
            Wire.Set(logIn, "LogoObj", logo);

            // Each name is both a Text child of the canvas and the UIUpdateBow field it is set
            // into.
            foreach (string name in new[] { "PlayerGold", "TextGold", "TextBowGold", "TextBowCostGold", "TextBalloonCostGold" })
            {
                Wire.Set(update, name, Wire.Add<Text>(canvas, name));
            }
            GameObject countDown = Wire.Child(canvas, "CountDown");
            Wire.Set(update, "CountNum", Wire.Add<Text>(Wire.Child(countDown, "Group"), "CountNum"));
            countDown.SetActive(false);
            // Sprites numbers from 1, giving BalloonLevel_1 to _3 and BowLevel_1 to _2.
            Wire.Set(update, "BalloonUISprits", Sprites(canvas, "BalloonLevel", 3));
            Wire.Set(update, "BowUISprits", Sprites(canvas, "BowLevel", 2));
            Wire.Set(update, "BowsOnHands", bows.gameObject);
            // VehicleMode sits three units behind the origin. The inner Model call returns
            // Balloon_Level_0N, which then becomes the parent of its _Body model.
            GameObject vehicle = Wire.Child(null, "VehicleMode", new Vector3(0f, 0f, -3f));
            for (int i = 1; i <= 4; i++)
            {
                Model(Model(vehicle, "Balloon_Level_0" + i), "Balloon_Level_0" + i + "_Body");
            }
            Wire.Set(update, "VehicleMode", vehicle);
            Wire.Set(update, "UpdateBalloonEffect", Inactive(null, "UpdateBalloonEffect"));
            Wire.Set(update, "UpdateBowEffect", Inactive(null, "UpdateBowEffect"));
            // The two Hanging children start hidden under a group that stays active.
            GameObject hanging = Wire.Child(null, "GroupHanging");
            Inactive(hanging, "Hanging_0");
            Inactive(hanging, "Hanging_1");
            Wire.Set(update, "GroupHanging", hanging);

            GameObject audio = new GameObject("AudioController");
            AudioController audioController = audio.AddComponent<AudioController>();
            FillAudio(audioController);
            // The fade Animator lives on a CameraFade child of the camera, so it moves with the
            // view.
            Wire.Set(audioController, "CamerFade", Wire.Add<Animator>(camera, "CameraFade"));

            BuildAchievements();
            BuildMile(canvas);
            BuildVehicles(camera);
        }

        private static UIBroads Board(GameObject parent, string kind, float yaw)
        {
            // The board faces outward: rotating by the same yaw as its position turns its forward
            // axis away from the origin. The 2 x 2 x 0.5 scale enlarges the trigger box.
            // Enum.Parse throws if the name is not a BroadKind member.
            GameObject go = Wire.Child(parent, kind);
            go.transform.position = At(yaw);
            go.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
            go.transform.localScale = new Vector3(2f, 2f, 0.5f);
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<Animator>();
            UIBroads board = go.AddComponent<UIBroads>();
            Wire.Set(board, "Kind", Enum.Parse(typeof(UIBroads).GetNestedType("BroadKind", BindingFlags.NonPublic), kind));
            return board;
        }

        private static GameObject Inactive(GameObject parent, string name)
        {
            GameObject go = Wire.Child(parent, name);
            go.SetActive(false);
            return go;
        }

        private static GameObject[] Sprites(GameObject parent, string name, int count)
        {
            // Each entry is the GameObject of an Image child named from 1; for example, count 2
            // under BowLevel gives BowLevel_1 and BowLevel_2.
            GameObject[] sprites = new GameObject[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = Wire.Add<Image>(parent, name + "_" + (i + 1)).gameObject;
            }
            return sprites;
        }

        /// <summary>AchievementController (its children are the three reward balloons).</summary>
        private static void BuildAchievements()
        {
            GameObject root = new GameObject("AchievementController");
            AchievementController controller = root.AddComponent<AchievementController>();
            // isStart is set to true on the controller before any balloon is built.
            Wire.Set(controller, "isStart", true);
            for (int i = 0; i < 3; i++)
            {
                // Index i links three things: the balloon's yaw, its index field and the
                // controller field AchieveMentBalloon_Obj_i.
                GameObject go = Wire.Child(root, "AchieveMentBalloon_" + i);
                go.transform.position = At(AchievementYaws[i]);
                go.AddComponent<SphereCollider>().isTrigger = true;
                AchieveMentBalloon balloon = go.AddComponent<AchieveMentBalloon>();
                balloon.index = i;
                balloon.EffectShine = Wire.Add<ParticleSystem>(go, "EffectShine");
                GameObject gold = Wire.Child(go, "EffectGold");
                Wire.Set(balloon, "EffectGold", gold.AddComponent<ParticleSystem>());
                // EffectGold gets its ParticleSystem before being switched off, so it is wired but
                // idle; EffectShine stays active.
                gold.SetActive(false);
                Wire.Set(controller, "AchieveMentBalloon_Obj_" + i, balloon);
            }
        }

        /// <summary>Mile with 13 milestones (hidden until reached) and 13 sliders.</summary>
        private static void BuildMile(GameObject canvas)
        {
            GameObject root = Wire.Child(canvas, "Mile");
            Mile mile = root.AddComponent<Mile>();
            GameObject[] points = new GameObject[13];
            GameObject[] sliders = new GameObject[13];
            // Array index i holds MilePoint_(i+1) and PointSlider_(i+1). Each point gets an Effect
            // child and a hidden V_Gold, then starts hidden, while its slider stays active.
            for (int i = 0; i < 13; i++)
            {
                points[i] = Wire.Child(root, "MilePoint_" + (i + 1));
                points[i].AddComponent<Animator>();
                Wire.Child(points[i], "Effect");
                Inactive(points[i], "V_Gold");
                points[i].SetActive(false);
                sliders[i] = Wire.Add<Slider>(root, "PointSlider_" + (i + 1)).gameObject;
            }
            Wire.Set(mile, "MilePoint", points);
            Wire.Set(mile, "PointSlider", sliders);
            Wire.Set(mile, "Gold_effect_5", Inactive(root, "Gold_effect_5"));
            Wire.Set(mile, "Gold_effect_N", Inactive(root, "Gold_effect_N"));
        }

        /// <summary>The vehicle line-up: vehicle 0 in front, the others parked to its side.</summary>
        private static void BuildVehicles(GameObject camera)
        {
            GameObject root = new GameObject("VehicleMoveCrl");
            VehicleMoveCrl crl = root.AddComponent<VehicleMoveCrl>();
            GameObject[] vehicles = new GameObject[4];
            for (int i = 0; i < vehicles.Length; i++)
            {
                vehicles[i] = Model(root, "Vehicle_" + (i + 1));
                // Vehicles step 12 units along x: vehicle 0 stands at (0, 0, 16), and vehicle 3
                // stands at (36, 0, 20). Only vehicle 0 and its label start active.
                vehicles[i].transform.position = new Vector3(12f * i, 0f, i == 0 ? 16f : 20f);
                Wire.Add<Text>(vehicles[i], "Canvas").text = vehicles[i].name;
                // The label is a Text child named Canvas, found again by that name to set its
                // visibility.
                vehicles[i].transform.Find("Canvas").gameObject.SetActive(i == 0);
                vehicles[i].SetActive(i == 0);
            }
            GameObject ui = Wire.Child(camera, "VehicleUI");
            GameObject left = Wire.Child(ui, "LeftBox");
            GameObject right = Wire.Child(ui, "RightBox");
            GameObject enter = Wire.Child(ui, "EnterBox");
            GameObject leftButton = MoveButton(left, "LeftButton", true, crl);
            GameObject rightButton = MoveButton(right, "RightButton", false, crl);
            // The right button starts hidden inside its box, while the left one stays active; all
            // three boxes are switched off at the end.
            rightButton.SetActive(false);
            GameObject enterText = Wire.Child(enter, "EnterText");
            enterText.AddComponent<Button>();
            enterText.AddComponent<Text>().text = "Enter";
            enterText.AddComponent<UIShowText>();
            Text description = Wire.Add<Text>(enterText, "DescriptionText");
            description.text = "Start the ride";
            description.gameObject.SetActive(false);
            Text start = Wire.Add<Text>(ui, "StartText");
            start.text = "Press any key";
            Wire.Set(crl, "cameraMain", camera);
            Wire.Set(crl, "AllVehicles", vehicles);
            Wire.Set(crl, "LeftButton", leftButton);
            Wire.Set(crl, "RightButton", rightButton);
            Wire.Set(crl, "StartText", start.gameObject);
            Wire.Set(crl, "LeftBox", left);
            Wire.Set(crl, "RightBox", right);
            Wire.Set(crl, "EnterBox", enter);
            // CarPos is taken once from the camera's world position plus 1.3 units along world z,
            // so it does not follow the camera afterwards.
            crl.CarPos = camera.transform.position + new Vector3(0f, 0f, 1.3f);
            left.SetActive(false);
            right.SetActive(false);
            enter.SetActive(false);
        }

        private static GameObject MoveButton(GameObject parent, string name, bool isLeft, VehicleMoveCrl crl)
        {
            // Each move button shows "<" or ">" and carries a UIMoveButton that is given its side
            // and the shared VehicleMoveCrl.
            GameObject go = Wire.Child(parent, name);
            go.AddComponent<Button>();
            go.AddComponent<Text>().text = isLeft ? "<" : ">";
            UIMoveButton button = go.AddComponent<UIMoveButton>();
            Wire.Set(button, "IsLeftButton", isLeft);
            Wire.Set(button, "Crl", crl);
            return go;
        }
    }
}
