// Scene "menu" as Unity's scene file would hold it: every menu script placed and wired.
using UnityEngine;
using UnityEngine.UI;
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Menu;
using VallaTra.Menu.Customization;
using VallaTra.Menu.FreePrize;
using VallaTra.Menu.Settings;
using VallaTra.Rewards;
using VallaTra.Utils;
using static PigExample.Make;

namespace PigExample
{
    /// <summary>
    /// Builds every object of scene "menu" and wires the menu scripts through named fields.
    /// </summary>
    static class MenuScene
    {
        /// <summary>
        /// The order matters: index 0 to 8 are wired to CustomizationPhenotype's sliders in this
        /// order, and Shell prints nine blend shape weights to match.
        /// </summary>
        public static readonly string[] Sliders =
        {
            "EyesSlider", "EyesDistanceSlider", "EarsSlider", "Face1Slider", "Face2Slider", "WithersSlider", "LegsSlider",
            "FatSlider", "SkinnySlider"
        };

        public static void Build()
        {
            var camera = Obj("MenuCamera");
            Add<Camera>(camera);
            // Only the car layer gets a cull distance, 150, as in the game camera.
            var cull = new float[32];
            cull[Boot.CarLayer] = 150;
            Add<CameraCullDistances>(camera, "distances", cull);

            var canvas = Obj("MenuCanvas").transform;
            // MoneyTextRefresh is placed on the canvas root, so its text shows beside every menu.
            Add<MoneyTextRefresh>(canvas.gameObject, "moneyText", Text("Money", canvas));

            var main = Obj("MainMenu", canvas).transform;
            var play = Button("PlayButton", main);
            var customize = Button("CustomizeButton", main);
            var settings = Button("SettingsButton", main);
            var promo = Button("MoreGamesButton", main);
            Add<CrossPromoRef>(promo.gameObject, "playMarketBundle", "com.vallatra.pigcity", "button", promo);
            var video = Button("RewardVideoButton", main);
            // The RewardVideoButton sits on the same object as the RewardController that receives
            // it.
            Add<RewardController>(video.gameObject, "button", Add<RewardVideoButton>(video.gameObject));
            var prizeWindow = Obj("PrizeWindow", canvas, false).transform;
            // The prize timer parts sit in MainMenu, while the prize window starts inactive and
            // holds the prize text and its close button.
            Add<FreePrizeManager>(canvas.gameObject, "imageBackground", Image("PrizeTimerBackground", main),
                "freePrizeIcon", Image("PrizeIcon", main), "timeRewardText", Text("PrizeTimer", main),
                "getRewardButton", Button("FreePrizeButton", main), "rewardObject", prizeWindow.gameObject,
                "prizeText", Text("PrizeText", prizeWindow), "closePrizeMenuButton", Button("ClosePrize", prizeWindow));

            var levels = Obj("LevelsMenu", canvas).transform;
            var loading = Obj("Loading", canvas, false).transform;
            var loader = Add<SceneLoader>(Obj("SceneLoader", canvas), "loading", loading.gameObject,
                "loadingProgress", Image("LoadingProgress", loading), "image", Image("LoadingBackground", loading));
            Text("LoadingText", loading, "Loading...");
            // Eight buttons, Level1 to Level8, one for each level in LevelData and in the same
            // order; each has a child text "1" to "8", all named Label, so Shell lists them as
            // Label, Label#2 and so on.
            var levelButtons = new Button[8];
            for (var i = 0; i < levelButtons.Length; i++)
            {
                levelButtons[i] = Button("Level" + (i + 1), levels);
                Text("Label", levelButtons[i].transform, (i + 1).ToString());
            }

            Add<LevelController>(levels.gameObject, "startLevelButtons", levelButtons, "sceneLoader", loader);
            var levelsBack = Button("LevelsBack", levels);

            var custom = Obj("CustomizationMenu", canvas).transform;
            var model = Obj("PigModel", custom);
            // The customization model reuses the "PigSkin" material name and the same three tusk
            // children as the game's player.
            var skin = Add<SkinnedMeshRenderer>(model);
            skin.material = new Material { name = "PigSkin" };
            var husks = Obj("Husks", model.transform).transform;
            foreach (var tusk in new[] { "Small", "Long", "Golden" })
            {
                Add<MeshRenderer>(Obj(tusk, husks));
            }

            var customBack = Button("CustomizationBack", custom);
            var sliders = System.Array.ConvertAll(Sliders, name => Add<Slider>(Obj(name, custom)));

            var settingsMenu = Obj("SettingsMenu", canvas).transform;
            Add<GraphicSettingsController>(canvas.gameObject, "moveLeftButton", Button("QualityLeft", settingsMenu),
                "moveRightButton", Button("QualityRight", settingsMenu), "textCurrentQuailty", Text("QualityText", settingsMenu));
            Add<SoundSettings>(canvas.gameObject, "moveLeftButton", Button("SoundLeft", settingsMenu),
                "moveRightButton", Button("SoundRight", settingsMenu), "textCurrentState", Text("SoundText", settingsMenu));
            var settingsBack = Button("SettingsBack", settingsMenu);

            var nav = Obj("Navigation", canvas).transform;
            // Main has no open buttons and opens nothing else; NavigationController starts on it.
            var mainNav = Add<NavigationElement>(Obj("MainNav", nav), "element", main.gameObject,
                "otherNavigationElementsToOpen", new NavigationElement[0], "openButtons", new Button[0], "closeAllOtherWindows", true);
            // Each of the three windows opens from its main menu button and closes with its own
            // back button.
            Back("LevelsNav", nav, levels, play, levelsBack);
            var customNav = Back("CustomizationNav", nav, custom, customize, customBack);
            Back("SettingsNav", nav, settingsMenu, settings, settingsBack);
            Add<NavigationController>(nav.gameObject, "startElement", mainNav);

            // Both controllers get the same model transform and the same navigation element,
            // customNav.
            Add<CustomizationSkinController>(custom.gameObject, "playerModelTransform", model.transform,
                "customizationElement", customNav, "leftButtonChangeSkin", Button("SkinLeft", custom),
                "rightButtonChangeSkin", Button("SkinRight", custom), "buySkinButton", Button("BuySkin", custom),
                "priceText", Text("SkinPrice", custom));
            Add<CustomizationHatController>(custom.gameObject, "dressTransform", model.transform,
                "customizationElement", customNav, "leftButtonChangeDress", Button("TuskLeft", custom),
                "rightButtonChangeDress", Button("TuskRight", custom), "buyDressButton", Button("BuyTusk", custom),
                "dressPriceText", Text("TuskPrice", custom));
            Add<CustomizationPhenotype>(custom.gameObject, "eyesSlider", sliders[0], "eyesDistSlider", sliders[1],
                "earsSlider", sliders[2], "face1Slider", sliders[3], "face2Slider", sliders[4], "withersSlider", sliders[5],
                "legsSlider", sliders[6], "fatSlider", sliders[7], "skinnySlider", sliders[8], "customizationSMR", skin);
        }

        /// <summary>
        /// One open button and one back button for each window; opening closes every other window.
        /// </summary>
        static BackButtonNavigationElement Back(string name, Transform nav, Transform element, Button open, Button back) =>
            Add<BackButtonNavigationElement>(Obj(name, nav), "element", element.gameObject,
                "otherNavigationElementsToOpen", new NavigationElement[0], "openButtons", new[] { open },
                "closeAllOtherWindows", true, "backButton", back);
    }
}
