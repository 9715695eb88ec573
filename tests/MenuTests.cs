/*
 * Checks the main menu through GameHost: moving between screens, opening a level, buying skins and
 * tusks, the customization slider, the quality and sound settings, the free prize, the reward
 * video, the store link, and what locked levels and too little money prevent. Many tests run a
 * script and then run a second one, to see that the change was kept from one run to the next. One
 * test builds an extra navigation screen at runtime and drives it through Play.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PigExample;
using UnityEngine;
using VallaTra.Menu;
using Xunit;

namespace PigTests
{
    public class MenuTests
    {
        [Fact]
        public void NavigationOpensEachScreenAndBackReturns()
        {
            using var game = new GameHost();
            var output = game.Run("click SettingsButton", "screen", "click SettingsBack", "screen");
            // Output up to the back click, which holds only the settings dump.
            var settings = output.Substring(0, output.IndexOf("> click SettingsBack"));
            Assert.Contains("SettingsMenu", settings);
            Assert.DoesNotContain("PlayButton", settings);
            Assert.Contains("PlayButton [button]", game.Screen);
            Assert.DoesNotContain("SettingsMenu", game.Screen);

            // A third level under the settings: back from it, then back again, reaches the main menu.
            game.Play(_ => SettingsSubMenu());
            Assert.Contains("PlayButton [button]", game.Screen);
            Assert.DoesNotContain("SettingsMenu", game.Screen);
        }

        static IEnumerable<string> SettingsSubMenu()
        {
            // Looked up when Play starts enumerating, while the main menu is loaded. The
            // navigation controller's parent is the menu canvas.
            var canvas = Object.FindObjectOfType<NavigationController>().transform.parent;
            var settings = canvas.Find("SettingsMenu");
            // Built inactive, so all of the component's fields are set before its start-up code
            // runs on SetActive(true).
            var nav = Make.Obj("SubNav", null, false);
            var sub = Make.Obj("SubMenu", canvas, false);
            // Sets the element's fields by name. SubMenu is its window, SubButton on the settings
            // screen opens it while closing other windows, and SubBack inside it goes back.
            Make.Add<BackButtonNavigationElement>(nav, "element", sub, "otherNavigationElementsToOpen", new NavigationElement[0],
                "openButtons", new[] { Make.Button("SubButton", settings) }, "closeAllOtherWindows", true,
                "backButton", Make.Button("SubBack", sub.transform));
            nav.SetActive(true);
            // Back from the sub-screen must return to settings, whose own back button then reaches
            // the main menu.
            foreach (var command in new[] { "click SettingsButton", "click SubButton", "click SubBack", "click SettingsBack", "screen" })
            {
                yield return command;
            }
        }

        [Fact]
        public void OpenLevelShowsLoadingThenStartsThatLevel()
        {
            using var game = new GameHost();
            game.Save(2);
            var output = game.Run("click PlayButton", "click Level2", "screen", "wait 0.1", "screen");
            // The loading text must show before the 0.1 s wait. After it, the level's first
            // message and goal show.
            Assert.Contains("LoadingText \"Loading...\"", output.Substring(0, output.IndexOf("> wait 0.1")));
            Assert.Equal("Make some noise in the city.", game.Text("MessageText"));
            Assert.Equal("Scores: 0/100", game.Text("LevelState"));
        }

        [Fact]
        public void BuyingASkinTakesItsPriceSelectsAndKeepsIt()
        {
            using var game = new GameHost();
            // Save(1, 100) opens level 1 with 100 coins.
            game.Save(1, 100);
            game.Play(Buy);
            game.Run("click CustomizeButton", "screen");
            // A new run still shows the spotted skin, so the purchase and the selection were
            // saved.
            Assert.Contains("skin SkinSpotted", game.Screen);

            static IEnumerable<string> Buy(GameHost g)
            {
                yield return "click CustomizeButton";
                yield return "click SkinRight";
                yield return "screen";
                // The next skin costs 50. Buying it leaves 50 coins and hides the buy button.
                Assert.Equal("50", g.Text("SkinPrice"));
                Assert.Contains("skin SkinSpotted", g.Screen);
                Assert.Contains("BuySkin [button]", g.Screen);
                yield return "click BuySkin";
                yield return "screen";
                Assert.Equal("50", g.Text("Money"));
                Assert.DoesNotContain("BuySkin", g.Screen);
            }
        }

        [Fact]
        public void BuyingATuskShowsItUnderHusksAndKeepsIt()
        {
            using var game = new GameHost();
            game.Save(1, 100);
            game.Play(Buy);
            game.Run("click CustomizeButton", "screen");
            // The bought tusk shows under Husks with its ivory material, and no Small tusk shows.
            Assert.Matches(@"Husks\n +Long material TuskIvory\n", game.Screen);
            Assert.DoesNotContain("Small material", game.Screen);

            static IEnumerable<string> Buy(GameHost g)
            {
                yield return "click CustomizeButton";
                yield return "click TuskRight";
                yield return "screen";
                // Paying 40 from 100 leaves 60.
                Assert.Equal("40", g.Text("TuskPrice"));
                Assert.Matches(@"Husks\n +Long material TuskIvory\n", g.Screen);
                yield return "click BuyTusk";
                yield return "screen";
                Assert.Equal("60", g.Text("Money"));
                Assert.DoesNotContain("BuyTusk", g.Screen);
            }
        }

        [Fact]
        public void PhenotypeSliderShowsOnThePlayerInTheGame()
        {
            using var game = new GameHost();
            // Sets the ears slider to 70 in the menu, then starts level 1. The 70 must appear
            // among the pig body's blend-shape values.
            game.Run(new[] { "click CustomizeButton", "slide EarsSlider 70", "click CustomizationBack" }
                .Concat(GameHost.StartLevel(1)).Append("screen").ToArray());
            Assert.Matches(@"PigBody skin SkinPink, blend shapes 50 70 100 0 0 100 0 0 0\n", game.Screen);
        }

        [Fact]
        public void QualityRightChangesTheLevelAndIsRemembered()
        {
            using var game = new GameHost();
            var output = game.Run("click SettingsButton", "screen", "click QualityRight", "screen");
            // Quality starts at High. One step right makes it Very high, and a second run still
            // shows Very high.
            Assert.Contains("QualityText \"High\"", output.Substring(0, output.IndexOf("> click QualityRight")));
            Assert.Equal("Very high", game.Text("QualityText"));
            game.Run("click SettingsButton", "screen");
            Assert.Equal("Very high", game.Text("QualityText"));
        }

        [Fact]
        public void SoundOffSilencesTheGameAndIsRemembered()
        {
            using var game = new GameHost();
            // A lazy sequence, enumerated again by both runs, that starts level 1 and jumps.
            var jump = GameHost.StartLevel(1).Append("down Jump").Append("wait 0.1");
            var output = game.Run(new[] { "click SettingsButton", "click SoundRight", "screen", "click SettingsBack" }.Concat(jump).ToArray());
            Assert.Contains("SoundText \"Off\"", output);
            // With sound off there is no "sound:" line at all, not even for the jump.
            Assert.DoesNotContain("sound:", output);
            game.Run("click SettingsButton", "screen");
            Assert.Equal("Off", game.Text("SoundText"));
            // The next run turns sound back on, and the jump sound plays.
            output = game.Run(new[] { "click SettingsButton", "click SoundRight", "screen", "click SettingsBack" }.Concat(jump).ToArray());
            Assert.Contains("SoundText \"On\"", output);
            Assert.Contains("sound: pigJump", output);
        }

        [Fact]
        public void FreePrizeGivesCoinsThenCountsDown()
        {
            using var game = new GameHost();
            var output = game.Run("click FreePrizeButton", "screen", "wait 1.1", "screen");
            var prize = int.Parse(game.Text("PrizeText"));
            // The prize is from 20 to 59 coins and, from an empty save, equals the money.
            Assert.InRange(prize, 20, 59);
            Assert.Equal(game.Text("PrizeText"), game.Text("Money"));
            // The button is clickable before the wait and disabled after it, with the countdown
            // reading 59:5x after 1.1 s.
            Assert.Contains("FreePrizeButton [button]\n", output.Substring(0, output.IndexOf("> wait")));
            Assert.Contains("FreePrizeButton [button, can't be clicked]", game.Screen);
            Assert.Matches("^59:5\\d$", game.Text("PrizeTimer"));
        }

        [Fact]
        public void RewardVideoAddsFortySavedAndShown()
        {
            using var game = new GameHost();
            var output = game.Run("click RewardVideoButton", "screen");
            // The rewarded video must be followed directly by a file-save log line. The 40 coins
            // still show in a later run.
            Assert.Matches("ad: rewarded video played\nlog: <b>File saved at", output);
            Assert.Equal("40", game.Text("Money"));
            game.Run("screen");
            Assert.Equal("40", game.Text("Money"));
        }

        [Fact]
        public void MoreGamesOpensTheStore()
        {
            using var game = new GameHost();
            // The click must write an open url line for the store page.
            Assert.Contains("open url: https://play.google.com/store/apps/details?id=com.vallatra.pigcity\n",
                game.Run("click MoreGamesButton"));
        }

        [Fact]
        public void PurchaseWithoutEnoughMoneyChangesNothing()
        {
            using var game = new GameHost();
            game.Save(1, 10);
            // With 10 coins the buy click is refused and logged, and the money stays at 10.
            var output = game.Run("click CustomizeButton", "click SkinRight", "click BuySkin", "screen");
            Assert.Contains("BuySkin can't be clicked", output);
            Assert.Contains("BuySkin [button, can't be clicked]", game.Screen);
            Assert.Equal("10", game.Text("Money"));
            game.Run("click CustomizeButton", "click SkinRight", "screen");
            Assert.Equal("10", game.Text("Money"));
            // On reopening, the spotted skin can still be previewed and its buy button is still
            // there, so it was not bought.
            Assert.Contains("skin SkinSpotted", game.Screen);
            Assert.Contains("BuySkin [button", game.Screen);
        }

        [Fact]
        public void LockedLevelCannotBeStarted()
        {
            using var game = new GameHost();
            var output = game.Run("click PlayButton", "click Level2", "wait 0.1", "screen");
            // With no Save, the Level2 click is refused and the levels menu stays open.
            Assert.Contains("Level2 can't be clicked", output);
            Assert.Contains("LevelsMenu", game.Screen);
            Assert.DoesNotContain("GameCanvas", game.Screen);
        }
    }
}
