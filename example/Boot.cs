// The boot: what Unity's first scene and asset files hold. GameData with its four data assets and SaveData,
// LocalizationService and SoundController are made once and kept across scenes; the prefabs are registered as
// Resources; then scene "menu" is loaded. Art and sounds are blank placeholders with names.
using MalbersAnimations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Game;
using VallaTra.Menu.Customization;
using VallaTra.Menu.Upgrades;
using VallaTra.Sound;
using VallaTra.Utils;
using static PigExample.Make;

namespace PigExample
{
    /// <summary>
    /// Start is the only public entry besides Clip; it registers the two scene builders, fills the
    /// objects that outlive scenes, and leaves scene "menu" loading, so Shell.Run calls it once
    /// before reading any command.
    /// </summary>
    static class Boot
    {
        /// <summary>
        /// Layer indices used as bit positions elsewhere: 1 &lt;&lt; GroundLayer is 256 and selects
        /// only the ground for item and traffic raycasts, 1 &lt;&lt; CarLayer is 512 for the car
        /// mask, and CarLayer also indexes the 32-entry cull distance arrays.
        /// </summary>
        public const int GroundLayer = 8, CarLayer = 9;

        /// <summary>
        /// Each name becomes one clip for SoundController, in this order; the Human prefab's hit
        /// and die sounds refer to "humanHit" and "humanDie" by these same strings.
        /// </summary>
        public static readonly string[] Sounds =
        {
            "pigGetHit", "pigJump", "hit1", "hit2", "hit3", "hit4", "carHit", "coin", "humanHit", "humanDie"
        };

        /// <summary>
        /// Stays null until MakePrefabs has run inside Start; GameScene.Build hands it to
        /// UpgradeController, so the game scene must not be built before Start.
        /// </summary>
        public static GameObject UpgradeElementPrefab;

        public static void Start()
        {
            // Both builders are registered by name before Host.Build and before "menu" is
            // requested, so a scene load by name can find its builder.
            Host.RegisterScene("menu", MenuScene.Build);
            Host.RegisterScene("game", GameScene.Build);
            Host.Build(() =>
            {
                // Prefabs are made and registered as resources before GameData and the services
                // are created.
                MakePrefabs();
                var data = Obj("GameData");
                // The string names must match declared field or property names exactly, including
                // "customiztionData"; Set throws MissingFieldException for any name it can't find
                // on GameData or its base types.
                var gameData = Add<GameData>(data, "upgradeData", Upgrades(), "customiztionData", Customization(),
                    "moneyData", new MoneyData { name = "Money Data" }, "levelData", Levels());
                // SaveData sits on the same GameData object and is assigned directly, outside the
                // name/value list.
                gameData.saveData = Add<SaveData>(data);
                Add<LocalizationService>(Obj("LocalizationService"));
                var sound = Obj("SoundController");
                var sources = new AudioSource[3];
                for (var i = 0; i < sources.Length; i++)
                {
                    // Three child sources named Source1 to Source3 under SoundController, passed
                    // to it as one array.
                    sources[i] = Add<AudioSource>(Obj("Source" + (i + 1), sound.transform));
                }

                // ConvertAll keeps the order of Sounds, so clip i carries the name Sounds[i].
                Add<SoundController>(sound, "sources", sources, "sounds", System.Array.ConvertAll(Sounds, Clip));
            });
            // The two frames after the load request run before Start returns, so the first typed
            // command is read only after them.
            SceneManager.LoadSceneAsync("menu");
            Host.Frame();
            Host.Frame();
        }

        /// <summary>
        /// A clip that holds nothing but its name.
        /// </summary>
        public static AudioClip Clip(string name) => new AudioClip { name = name };

        static UpgradeData Upgrades()
        {
            var upgrades = new UpgradeData { name = "Upgrade Data" };
            Set(upgrades, "elements", new[]
            {
                Upgrade("greenBottleUpgrName", "greenBottleUpgrDesc", 5, 30),
                Upgrade("lifeUpgradeName", "lifeUpgradeDesc", 5, 40),
                Upgrade("timeUpgrName", "timeUpgrDesc", 5, 50),
                Upgrade("yellowBottleUpgrName", "yellowBottleUpgrDesc", 3, 100),
                Upgrade("steelSnoutUpgrName", "steelSnoutUpgrDesc", 5, 60),
            });
            return upgrades;
        }

        /// <summary>
        /// Fills one upgrade entry by reflection; the icon sprite takes the name plus "Icon", so
        /// "lifeUpgradeName" gets "lifeUpgradeNameIcon".
        /// </summary>
        static UpgradeData.UpgradeInfo Upgrade(string name, string description, int maxLevel, int startPrice)
        {
            var info = new UpgradeData.UpgradeInfo();
            Set(info, "name", name, "description", description, "maxUpgradeLevel", maxLevel, "startPrice", startPrice,
                "elementSprite", new Sprite { name = name + "Icon" });
            return info;
        }

        /// <summary>
        /// Only the first skin and the first tusk start bought, at price 0; the dressName values
        /// match the "Small", "Long" and "Golden" children made under Husks in both scenes.
        /// </summary>
        static CustomizationData Customization() => new CustomizationData
        {
            name = "Customization Data",
            skins = new[]
            {
                new Skin { bought = true, price = 0, playerSkin = new Texture2D { name = "SkinPink" } },
                new Skin { price = 50, playerSkin = new Texture2D { name = "SkinSpotted" } },
                new Skin { price = 150, playerSkin = new Texture2D { name = "SkinGolden" } },
            },
            tusks = new[]
            {
                new Dress { bought = true, price = 0, dressName = "Small", material = new Material { name = "TuskWhite" } },
                new Dress { price = 40, dressName = "Long", material = new Material { name = "TuskIvory" } },
                new Dress { price = 120, dressName = "Golden", material = new Material { name = "TuskGold" } },
            },
        };

        /// <summary>
        /// Eight levels, in the same order as the eight level buttons of MenuScene and the eight
        /// starts of GameScene.
        /// </summary>
        static LevelData Levels()
        {
            var levels = new Level[]
            {
                Level<LevelTutorial>(1, 20),
                Level<LevelScores>(2, 30, "needScores", 100),
                Level<LevelCollectCoins>(3, 30, "needCoins", 5),
                Level<LevelKill>(4, 40, "needKills", 2),
                Level<LevelCarDestruction>(5, 40, "needDestroyedCars", 2),
                Level<LevelScoresTime>(6, 50, "needScores", 150, "time", 60f),
                Level<LevelFly>(7, 50),
                Level<LevelFlyTime>(8, 60, "time", 90f),
            };
            var data = new LevelData { name = "Level Data" };
            Set(data, "levels", levels);
            return data;
        }

        /// <summary>
        /// Every level loads scene "game" and earns xp of twice its reward, so Level 4 with reward
        /// 40 gives xpReward 80 and descriptions "level4Desc1" and "level4Desc2"; goal is a
        /// name/value list handed to Set, such as "needKills", 2.
        /// </summary>
        static T Level<T>(int number, int reward, params object[] goal) where T : Level, new()
        {
            var level = new T
            {
                name = "Level " + number, sceneName = "game", reward = reward, xpReward = reward * 2,
                description = new[] { "level" + number + "Desc1", "level" + number + "Desc2" },
            };
            Set(level, goal);
            return level;
        }

        static GameObject Prefab(string path)
        {
            // The asset is registered under the same path it was created with, so the scripts'
            // string names "Coin", "JetPack", "Car", "Human", "Popup", "HitEffect" and
            // "CarExplosion" each load the prefab built here.
            var prefab = Host.CreateAsset(path);
            Host.RegisterResource(path, prefab);
            return prefab;
        }

        static void MakePrefabs()
        {
            var coin = Prefab("Coin");
            Add<CoinItem>(coin);
            // A trigger box, so the coin takes overlaps instead of blocking.
            Box(coin, 1, 1, 1, true);

            var jetpack = Prefab("JetPack");
            Add<JetPackItem>(jetpack);
            Box(jetpack, 1, 1, 1, true);

            var car = Prefab("Car");
            car.layer = CarLayer;
            Box(car, 2, 1.5f, 4);
            Add<Rigidbody>(car, "mass", 100f);
            // The int values such as speed 8 go through Fit, which converts them to the field's
            // type when it differs; "CarExplosion" names the particle prefab registered below.
            Add<Car>(car, "speed", 8, "destructionForce", 1500, "accidentForce", 200, "onDestroyFx", "CarExplosion", "damping", 2);

            var human = Prefab("Human");
            Box(human, 1, 2, 1);
            Add<NavMeshAgent>(human);
            Add<Animator>(human);
            Add<Timer>(human);
            Add<Human>(human, "soundOnGetHit", new[] { "humanHit" }, "soundOnDie", new[] { "humanDie" }, "damage", 2,
                "health", 3, "attackRangeDist", 2.5f, "pursueRangeDist", 25, "speed", 2);

            var popup = Prefab("Popup");
            Add<Popup>(popup, "speed", 1);
            Add<TextMesh>(Obj("PopupText", popup.transform));

            foreach (var fx in new[] { "HitEffect", "CarExplosion" })
            {
                // Each effect prefab is a registered resource whose particle system is already
                // playing.
                Add<ParticleSystem>(Prefab(fx)).Play();
            }

            // Indicator is created as an asset but not registered; UpgradeElement gets it directly
            // as indicatorPrefab.
            var indicator = Host.CreateAsset("Indicator");
            Image("Enabled", indicator.transform);

            UpgradeElementPrefab = Host.CreateAsset("UpgradeElement");
            var t = UpgradeElementPrefab.transform;
            var indicators = Obj("Indicators", t);
            Add<HorizontalLayoutGroup>(indicators);
            // All the UpgradeElement's UI parts are children of the prefab itself, with the
            // indicators laid out horizontally under Indicators.
            Add<UpgradeElement>(UpgradeElementPrefab, "avatar", Image("Avatar", t), "nameText", Text("Name", t),
                "descriptionText", Text("Description", t), "priceText", Text("Price", t), "buyButton", Button("BuyButton", t),
                "indicatorContainer", indicators.transform, "indicatorPrefab", indicator);
        }
    }
}
