// Scene "game" as Unity's scene file would hold it: the city ground, the player, the HUD and menus, traffic with its
// path, items, destructibles, one start a level (the fly levels' starts hold their circles), every game script wired.
using MalbersAnimations;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Vallatra.Ad;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Utils;
using static PigExample.Make;

namespace PigExample
{
    /// <summary>
    /// Builds every object of scene "game" and wires the game scripts to each other through named
    /// fields.
    /// </summary>
    static class GameScene
    {
        public static void Build()
        {
            var ground = Obj("Ground");
            ground.layer = Boot.GroundLayer;
            // A 2000 by 2000 box one unit thick, centred at y -0.5, so its top face is the plane y
            // = 0 on the ground layer.
            Add<BoxCollider>(ground, "size", new Vector3(2000, 1, 2000), "center", new Vector3(0, -0.5f, 0));
            var gameCamera = Add<Camera>(Obj("GameCamera"));
            // One distance per layer, 32 in all; only the car layer gets 150, the rest stay 0.
            var cull = new float[32];
            cull[Boot.CarLayer] = 150;
            Add<CameraCullDistances>(gameCamera.gameObject, "distances", cull);
            // This camera is handed to MapController as its render camera.
            var mapCamera = Add<Camera>(Obj("MapCamera"));

            var player = Obj("Player");
            player.tag = "Player";
            // The player's box is a trigger, 1 by 1.5 by 2, centred half its height up.
            Box(player, 1, 1.5f, 2, true);
            Add<Rigidbody>(player);
            Add<Animal>(player, "life", 20);
            var skin = Add<SkinnedMeshRenderer>(Obj("PigBody", player.transform));
            skin.material = new Material { name = "PigSkin" };
            var tusks = Obj("Tusks", player.transform);
            // Husks sits one level under Tusks, and PlayerCustomization is given the Tusks
            // transform, not Husks; the three children carry the dress names used in the
            // customization data.
            var husks = Obj("Husks", tusks.transform).transform;
            foreach (var tusk in new[] { "Small", "Long", "Golden" })
            {
                Add<MeshRenderer>(Obj(tusk, husks));
            }

            var jetpackModel = Obj("JetpackModel", player.transform);
            var flame = Add<ParticleSystem>(Obj("JetFlame", jetpackModel.transform));
            // The jetpack's sound source is a child of the player with a clip named "jetpack"; the
            // JetFlame particles are under JetpackModel, which Player also receives as
            // jetpackGameobject.
            var jetpack = Add<Jetpack>(player, "jetpackSound", Add<AudioSource>(Obj("JetpackSound", player.transform), "clip", Boot.Clip("jetpack")),
                "mode", ForceMode.Acceleration, "force", 12, "particles", new[] { flame });

            var canvas = Obj("GameCanvas").transform;
            var hud = Obj("HUD", canvas).transform;
            var joystick = Obj("Joystick", hud);
            // Shell's move command shifts this handle by the same offset as the player, so it must
            // be set whenever the game scene is built.
            Shell.JoystickHandle = Obj("Handle", joystick.transform).transform;
            Input(hud, "Fire1");
            Input(hud, "Jump");
            // Only the Flying control is kept, because Player takes it as its jetpack button;
            // Fire1 and Jump act only through the input manager.
            var flying = Input(hud, "Flying");
            var playerScript = Add<Player>(player, "jetpackButton", flying, "jetpack", jetpack, "jetpackTimerText", Text("JetpackTimer", hud),
                "jetpackGameobject", jetpackModel, "hitForce", 300);
            Add<PlayerUpgrades>(player);
            Add<PlayerCustomization>(player, "tuskTransform", tusks.transform, "playerSkinnedMeshRenderer", skin);
            Add<MapObject>(Obj("PlayerMarker"), "target", player.transform);

            var comboHit = Obj("ComboHit", hud);
            // Most controllers live on this one Game object and reference each other through the
            // fields set here.
            var game = Obj("Game");
            var time = Add<GameTimeController>(game);
            var winSound = Add<AudioSource>(game, "clip", Boot.Clip("win"));
            var popup = Add<PopupController>(game, "gameCamera", gameCamera);
            var hudController = Add<HUDController>(game, "levelStateText", Text("LevelState", hud), "levelTimerText", Text("LevelTimer", hud),
                "coinsText", Text("Coins", hud), "healthImage", Image("Health", hud), "player", playerScript);
            // ComboHit gets its own Image and two texts: a fixed label "Combo" and the counter.
            Add<GUIComboCounter>(game, "totalScores", Text("Scores", hud), "comboCooldown", 2, "comboHitGameobject", comboHit,
                "comboHitImage", Add<Image>(comboHit), "comboTextStatic", Text("ComboLabel", comboHit.transform, "Combo"),
                "comboText", Text("ComboCount", comboHit.transform));

            // The message panel starts inactive, so Shell's screen listing and Find skip it and
            // all its children until a script turns it on.
            var message = Obj("Message", canvas, false).transform;
            var gameMessage = Add<GameMessage>(game, "messageObject", message.gameObject, "messageText", Text("MessageText", message),
                "shortDescriptionText", Text("ShortDescription", message), "closeButton", Button("CloseMessage", message),
                "closeButton2", Button("OkButton", message), "timeController", time, "infoChar", Image("InfoChar", canvas, false).gameObject);

            var gestures = new GameObject[8];
            for (var i = 0; i < gestures.Length; i++)
            {
                // Eight inactive gestures, Gesture1 to Gesture8, handed to Tutorial as one array.
                gestures[i] = Image("Gesture" + (i + 1), canvas, false).gameObject;
            }

            var tutorial = Add<Tutorial>(game, "message", gameMessage, "setActiveGestures", gestures,
                "joystickDragGesture", Shell.JoystickHandle, "nextStepButton", Button("NextStep", canvas, false));
            foreach (var step in new[] { "moveJoystick", "attack", "jump", "life", "money", "upgrade", "map", "score" })
            {
                // Each step sets two Tutorial fields, so "attack" sets attackStr to
                // "tutorial_attack" and attackStrShort to "tutorial_attack_short"; a step without
                // both fields makes Set throw.
                Set(tutorial, step + "Str", "tutorial_" + step, step + "StrShort", "tutorial_" + step + "_short");
            }

            // The LayerMask cast gives the field its own type, so Fit passes it through; items
            // spawn between 10 and 40 units away, up to 8 at once, and are removed past 80.
            var items = Add<ItemController>(game, "bots", new[] { "Coin", "JetPack" }, "maxCount", 8, "spawnTime", 1,
                "spawnMinRadius", 10, "spawnMaxRadius", 40, "spawnDestroyRadius", 80, "mask", (LayerMask)(1 << Boot.GroundLayer), "popup", popup);
            // GameState gathers the message, HUD, player, items and tutorial, and the finish, game
            // over and pause states below reference it or the shared time controller.
            var state = Add<GameState>(game, "gameMessage", gameMessage, "hud", hudController, "player", playerScript,
                "itemController", items, "tutorial", tutorial);

            var loading = Obj("Loading", canvas, false).transform;
            var loader = Add<SceneLoader>(game, "loading", loading.gameObject, "loadingProgress", Image("LoadingProgress", loading),
                "image", Image("LoadingBackground", loading));
            Text("LoadingText", loading, "Loading...");

            var win = Obj("WinMenu", canvas, false).transform;
            var doubleReward = Button("DoubleRewardButton", win);
            // The double reward button is the same object as DoubleRewardButton, with a
            // RewardVideoButton added to it.
            Add<GameStateFinish>(game, "game", state, "winMenu", win.gameObject, "time", time, "moneyText", Text("RewardText", win),
                "scoresText", Text("ScoresText", win), "xpText", Text("XpText", win), "winAudioSource", winSound,
                "menuButton", Button("WinMenuButton", win), "restartButton", Button("WinRestartButton", win),
                "nextLevelButton", Button("NextLevelButton", win), "doubleRewardButton", Add<RewardVideoButton>(doubleReward.gameObject),
                "sceneLoader", loader);

            var over = Obj("GameOverScreen", canvas, false).transform;
            Add<GameOverState>(game, "game", state, "menuButton", Button("GameOverMenuButton", over),
                "restartButton", Button("GameOverRestartButton", over), "sceneLoader", loader, "gameOverScreen", over.gameObject, "gameTime", time);

            var pause = Obj("PauseScreen", canvas, false).transform;
            var resume = Button("ContinueButton", pause);
            Add<PauseState>(game, "openPauseMenuButton", Button("PauseButton", hud), "menuButton", Button("PauseMenuButton", pause),
                "restartButton", Button("PauseRestartButton", pause), "continueButton", resume,
                "continueButton2", Button("ClosePauseButton", pause), "sceneLoader", loader, "gamePauseScreen", pause.gameObject, "timeController", time);
            var fade = Obj("FadeMessage", canvas, false);
            var fadeOut = Add<GUITextFadeOut>(game, "textUI", Text("FadeText", fade.transform), "objectToFade", fade);
            // Clicking ContinueButton also writes "Go!" through the fade text, beside whatever
            // PauseState does with the same button.
            resume.onClick.AddListener(() => fadeOut.Write("Go!"));

            var map = Obj("Map", canvas, false).transform;
            Add<MapController>(game, "renderCamera", mapCamera, "mapGameobject", map.gameObject, "openButton", Button("MapButton", hud),
                "closeButton", Button("CloseMapButton", map), "time", time);

            var upgrades = Obj("UpgradesWindow", canvas, false).transform;
            var upgradeReward = Button("UpgradeRewardButton", upgrades);
            // UpgradeController gets the prefab made in Boot, so Boot.Start must have run first.
            Add<UpgradeController>(game, "upgradePrefab", Boot.UpgradeElementPrefab, "container", Obj("UpgradeList", upgrades).transform,
                "upgradeGameobject", upgrades.gameObject, "openButton", Button("UpgradesButton", hud),
                "closeButton", Button("CloseUpgradesButton", upgrades), "moneyText", Text("UpgradeMoney", upgrades),
                "reward", Add<RewardVideoButton>(upgradeReward.gameObject), "time", time);

            // Cars and humans spawn 15 to 60 units away, at most 6 at once, vanish past 100, and
            // follow the single looped path built by Path.
            Add<TrafficController>(game, "maxObjectCount", 6, "spawnTime", 1, "spawnMinRadius", 15, "spawnMaxRadius", 60,
                "spawnDestroyRadius", 100, "popup", popup, "carLayerMask", (LayerMask)(1 << Boot.CarLayer),
                "raycastMask", (LayerMask)(1 << Boot.GroundLayer), "movingObjectNames", new[] { "Car", "Human" },
                "spawners", new[] { Path() }, "dontSpawnIfCloserThen", 5);

            foreach (var (name, x, z) in new[] { ("Bench", 6f, 6f), ("TrashCan", -6f, 6f), ("Hydrant", 0f, -8f) })
            {
                // Each destructible stands at a fixed spot on the ground with a 1 by 1 by 1 box
                // and plays the registered "HitEffect" prefab by name.
                var thing = At(name, null, x, 0, z);
                Box(thing, 1, 1, 1);
                Add<Destructible>(thing, "fxName", "HitEffect");
            }

            // Start positions are indexed like the levels, eight of them.
            Add<StartLevelPositions>(game, "playerTransform", player.transform, "startPosition", Starts());
        }

        // A pressable on-screen control: its pointer events become the input button of the same name.
        static GameObject Input(Transform parent, string buttonName)
        {
            var button = Button(buttonName, parent).gameObject;
            // The object's own name becomes the button name, so "Jump" sets the input button
            // "Jump"; every press and release is logged to Host.Out before the input manager is
            // told.
            Add<EventTriggerCallbacks>(button).Pressed += (control, down) =>
            {
                Host.Out.WriteLine("pointer " + (down ? "down: " : "up: ") + control.name);
                if (down)
                {
                    CrossPlatformInputManager.SetButtonDown(control.name);
                }
                else
                {
                    CrossPlatformInputManager.SetButtonUp(control.name);
                }
            };
            return button;
        }

        // A looped road around the centre: eight points, each knowing the next and the previous one.
        static PathPointSpawner Path()
        {
            var path = Obj("Path");
            // A square 80 units across with a point at each corner and at each side's middle,
            // listed in walking order.
            var corners = new[] { (-40, -40), (0, -40), (40, -40), (40, 0), (40, 40), (0, 40), (-40, 40), (-40, 0) };
            var points = System.Array.ConvertAll(corners, c => Add<Point>(At("Point", path.transform, c.Item1, 0, c.Item2)));
            for (var i = 0; i < points.Length; i++)
            {
                // The modulo closes the loop: point 7 gets point 0 as next, and point 0 gets (0 +
                // 8 - 1) % 8 = 7 as previous, the point at (-40, 0).
                points[i].nextPoint = points[(i + 1) % points.Length];
                points[i].previousPoint = points[(i + points.Length - 1) % points.Length];
            }

            // The spawner receives the point transforms in loop order.
            return Add<PathPointSpawner>(path, "objects", new System.Collections.Generic.List<Transform>(System.Array.ConvertAll(points, p => p.transform)));
        }

        static Transform[] Starts()
        {
            var starts = Obj("Starts").transform;
            var list = new Transform[8];
            for (var i = 0; i < list.Length; i++)
            {
                // Starts 1 to 6 lie along x at 0, 5, 10, 15, 20 and 25; starts 7 and 8 sit at the
                // origin and carry the fly circles; every start begins inactive.
                list[i] = At("Start" + (i + 1), starts, i < 6 ? 5 * i : 0, 0, 0).transform;
                list[i].gameObject.SetActive(false);
                if (i >= 6)
                {
                    Circles(list[i]);
                }
            }

            return list;
        }

        // The fly levels' chain: each circle opens the next, the last one finishes the level.
        static void Circles(Transform start)
        {
            // Built from the last circle back, so each circle's next already exists: Circle3 is
            // last with no next, Circle2 points to Circle3, Circle1 to Circle2, and only Circle1
            // starts active.
            LevelCircle next = null;
            for (var i = 3; i >= 1; i--)
            {
                // Circle i is placed at world (0, 10i, 20i), so Circle2 is at (0, 20, 40).
                var circle = At("Circle" + i, start, 0, i * 10, i * 20);
                circle.SetActive(i == 1);
                // An 8 by 8 by 2 trigger that the player passes through.
                Add<BoxCollider>(circle, "size", new Vector3(8, 8, 2), "isTrigger", true);
                next = Add<LevelCircle>(circle, "lastCircle", i == 3, "nextCircle", next == null ? null : next.gameObject);
            }
        }
    }
}
