/*
 * Drives in-level play through GameHost. Each test saves progress with Save, then sends command
 * scripts with Run or with Play, and checks the echoed output, the last screen dump and named
 * texts. Play's iterators can read the screen between yields and use it to choose later commands.
 * Shared generators such as TwoCoins, TakeJetpack and HitCar start a level and then aim moves at
 * object positions read from the latest dump. Reads and asserts inside these iterators run only
 * when enumeration reaches them, so they rely on the commands yielded before them having been
 * played.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VallaTra.Game;
using Xunit;
using static PigTests.GameHost;

namespace PigTests
{
    public class GameTests
    {
        /// <summary>
        /// Appends literal commands to a generated script. For example, Then(StartLevel(2), "click
        /// PauseButton") yields the level-start commands and then that click.
        /// </summary>
        static IEnumerable<string> Then(IEnumerable<string> first, params string[] more) => first.Concat(more);

        [Fact]
        public void LevelStartsPausedWithItsMessagesAtItsStart()
        {
            using var game = new GameHost();
            // Save(2) opens level 2. Without a save, Level2 can't be clicked, as
            // LockedLevelCannotBeStarted shows.
            game.Save(2);
            // The first dump comes 0.1 s after the level is chosen, before either message is
            // closed. The last dump comes 0.5 s after the second message is closed.
            var output = game.Run("click PlayButton", "click Level2", "wait 0.1", "screen", "click CloseMessage", "screen",
                "click CloseMessage", "wait 0.5", "screen");
            Assert.Contains("ad: interstitial shown", output);
            // Takes the output from the first dump to the end, so the paused state and first
            // message are checked on the loaded level and not on earlier menu output.
            var first = output.Substring(output.IndexOf("> screen"));
            Assert.Contains("screen: paused", first);
            Assert.Contains("MessageText \"Make some noise in the city.\"", first);
            // The second message is checked on the whole output, since only the middle dump, taken
            // after the first close, can show it.
            Assert.Contains("MessageText \"Earn 100 scores.\"", output);
            Assert.Contains("screen: running", game.Screen);
            Assert.DoesNotContain("MessageText", game.Screen);
            // (5.0, 0.0, 0.0) is the start point that ItemsAppearAroundThePlayerAndGoWhenFar
            // measures item distances from.
            Assert.Contains("Player at (5.0, 0.0, 0.0)", game.Screen);
            Assert.Contains("PigBody skin SkinPink", game.Screen);
            Assert.Equal("Scores: 0/100", game.Text("LevelState"));
            Assert.Equal("0", game.Text("Coins"));
            Assert.Contains("Health fill 1.00", game.Screen);

            // The HUD turned off and on again still follows the level's scores.
            game.Play(g => TwoCoins(g).SelectMany(command => command == "wait 3" ? HudOffAndOn() : new[] { command })
                .Concat(new[] { "wait 0.1", "screen" }));
            // 15 is the two-coin score that QuickPointsBuildACombo checks, so the LevelState line
            // lost no points while the HUD was disabled.
            Assert.Equal("Scores: 15/100", game.Text("LevelState"));
        }

        /// <summary>
        /// Stands in for TwoCoins' "wait 3". It finds the HUD only when enumeration reaches it,
        /// after the level has started. It disables the HUD for a 0.1 s wait and re-enables it when
        /// the enumerator resumes after that wait. It then restores the 3 s wait that TwoCoins
        /// needs before it reads coin positions.
        /// </summary>
        static IEnumerable<string> HudOffAndOn()
        {
            var hud = Object.FindObjectOfType<HUDController>();
            hud.enabled = false;
            yield return "wait 0.1";
            hud.enabled = true;
            yield return "wait 3";
        }

        [Fact]
        public void PauseStopsTimeUntilContinuedAndOffersRestartAndMenu()
        {
            using var game = new GameHost();
            game.Save(2);
            // The first dump follows a 1 s wait while paused, yet it must still show 0.10 s, so
            // pausing stopped the level clock.
            var output = game.Run(Then(StartLevel(2), "click PauseButton", "wait 1", "screen", "click ContinueButton",
                "wait 1", "screen", "click PauseButton", "click PauseRestartButton", "wait 0.1", "screen").ToArray());
            // Cuts out only the paused dump, between the first "> screen" and the continue click,
            // so the "running" line that comes later can't satisfy these checks.
            var paused = output.Substring(output.IndexOf("> screen"), output.IndexOf("> click ContinueButton") - output.IndexOf("> screen"));
            Assert.Contains("screen: paused, level time 0.10 s", paused);
            Assert.Contains("PauseScreen", paused);
            // The 1 s wait after continuing moves the clock on from the frozen 0.10 s; the 1 s
            // spent paused adds nothing.
            Assert.Contains("screen: running, level time 1.12 s", output);
            // game.Screen is the dump taken after the restart, so seeing the level's first message
            // again proves the level started over.
            Assert.Contains("MessageText \"Make some noise in the city.\"", game.Screen);
            // A second run leaves through the pause menu, and the main menu's PlayButton must then
            // be showing.
            game.Run(Then(StartLevel(2), "click PauseButton", "click PauseMenuButton", "wait 0.1", "wait 1", "screen").ToArray());
            Assert.Contains("screen: running", game.Screen);
            Assert.Contains("PlayButton [button]", game.Screen);
        }

        [Fact]
        public void MapShowsItsCameraPausesAndItsMarkerFollowsThePlayer()
        {
            using var game = new GameHost();
            game.Save(2);
            game.Run(Then(StartLevel(2), "click MapButton", "screen").ToArray());
            Assert.Contains("screen: paused", game.Screen);
            Assert.Contains("MapCamera camera on", game.Screen);
            Assert.Contains("CloseMapButton [button]", game.Screen);
            // Closing the map resumes play. Moving to (12, 0, -7) must put the marker at the same
            // x and z, at height 50.
            game.Run(Then(StartLevel(2), "click MapButton", "click CloseMapButton", "move 12 0 -7", "wait 1.1", "screen").ToArray());
            Assert.Contains("screen: running", game.Screen);
            Assert.Contains("MapCamera camera off", game.Screen);
            Assert.Contains("PlayerMarker at (12.0, 50.0, -7.0)", game.Screen);
        }

        [Fact]
        public void FadingMessageFadesOut()
        {
            using var game = new GameHost();
            game.Save(2);
            game.Run(Then(StartLevel(2), "click PauseButton", "click ContinueButton", "wait 2", "screen").ToArray());
            // After 2 s the text must still show, with an alpha from 0.40 to 0.59. By 4.5 s it
            // must be gone.
            Assert.Matches(@"FadeText ""Go!"" \(alpha 0\.[45]\d\)", game.Screen);
            game.Run(Then(StartLevel(2), "click PauseButton", "click ContinueButton", "wait 4.5", "screen").ToArray());
            Assert.DoesNotContain("FadeText", game.Screen);
        }

        [Fact]
        public void CameraCullsByLayerAndOnScreenButtonsReportPointerDownAndUp()
        {
            using var game = new GameHost();
            game.Save(2);
            // The leading "screen" dumps the main menu before the level starts, and the menu
            // camera line is expected in that dump.
            var output = game.Run(Then(new[] { "screen" }, Then(StartLevel(2), "down Jump", "up Jump").ToArray()).ToArray());
            Assert.Contains("MenuCamera camera on, layer 9 culled past 150", output);
            // Carriage returns are removed so that, whatever the line endings, the pointer-down
            // line must be followed directly by the jump sound.
            Assert.Contains("pointer down: Jump\nsound: pigJump", output.Replace("\r", ""));
            Assert.Contains("pointer up: Jump", output);
        }

        // Starts level 2 and runs onto the first coin the screen shows, then onto a second one at once.
        static IEnumerable<string> TwoCoins(GameHost game)
        {
            foreach (var command in StartLevel(2))
            {
                yield return command;
            }

            yield return "wait 3";
            yield return "screen";
            // Read right after the "screen" above, so the list holds positions from that dump.
            // Indexing coins[1] needs at least two coins on screen.
            var coins = game.Where("Coin(Clone)");
            yield return Move(coins[0]);
            // A dump between the two moves lets CoinsGiveMoneyAndScoresWithAPopupAndASound see the
            // state after only the first coin.
            yield return "screen";
            yield return Move(coins[1]);
            yield return "screen";
        }

        [Fact]
        public void CoinsGiveMoneyAndScoresWithAPopupAndASound()
        {
            using var game = new GameHost();
            game.Save(2);
            var output = game.Play(TwoCoins);
            Assert.Contains("sound: coin", output);
            // LastIndexOf with a start index searches backwards. Starting from the last "> move"
            // (onto the second coin), it finds the dump taken after the first move: in "screen,
            // move, screen, move, screen" it picks the middle screen.
            var first = output.Substring(output.LastIndexOf("> screen", output.LastIndexOf("> move")));
            Assert.Contains("Coins \"1\"", first);
            Assert.Contains("PopupText \"+1\"", first);
            Assert.Equal("2", game.Text("Coins"));
        }

        [Fact]
        public void QuickPointsBuildACombo()
        {
            using var game = new GameHost();
            game.Save(2);
            game.Play(TwoCoins);
            // Two coins picked up in quick succession give 15 scores and a combo count of 2.
            Assert.Equal("15", game.Text("Scores"));
            Assert.Equal("2", game.Text("ComboCount"));
            game.Play(g => TwoCoins(g).Concat(new[] { "wait 1", "screen" }));
            // One second later the combo count still shows, with a fading alpha. By 2.5 s its
            // ComboHit element has gone.
            Assert.Matches(@"ComboCount ""2"" \(alpha 0\.\d\d\)", game.Screen);
            game.Play(g => TwoCoins(g).Concat(new[] { "wait 2.5", "screen" }));
            Assert.DoesNotContain("ComboHit", game.Screen);
        }

        [Fact]
        public void ItemsAppearAroundThePlayerAndGoWhenFar()
        {
            using var game = new GameHost();
            game.Save(2);
            game.Run(Then(StartLevel(2), "wait 5", "screen").ToArray());
            var items = game.Where("Coin(Clone)").Concat(game.Where("JetPack(Clone)")).ToList();
            // After 5 s, coins and jetpacks together must number from 2 to 8.
            Assert.InRange(items.Count, 2, 8);
            // Measures the horizontal distance from the player's start at (5, 0, 0). Each item
            // must lie 10 to 40 units away; for example, a coin at (20, 0, 5) is √(225 + 25) ≈
            // 15.8 away.
            Assert.All(items, p => Assert.InRange(System.Math.Sqrt((p.x - 5) * (p.x - 5) + p.z * p.z), 10, 40));
            // After the move to (900, 0, 900) and a 10 s wait, every item must lie within 40 units
            // in x of the new spot, so no item near the start may remain.
            game.Run(Then(StartLevel(2), "wait 5", "move 900 0 900", "wait 10", "screen").ToArray());
            Assert.All(game.Where("Coin(Clone)").Concat(game.Where("JetPack(Clone)")),
                p => Assert.InRange(System.Math.Abs(p.x - 900), 0, 40));
        }

        static IEnumerable<string> TakeJetpack(GameHost game)
        {
            foreach (var command in StartLevel(2))
            {
                yield return command;
            }

            yield return "screen";
            // Polls once a second for up to 20 s until a jetpack appears, and the loop condition
            // reads the dump just taken. If none ever shows, the [0] below throws and the test
            // fails.
            for (var i = 0; i < 20 && game.Where("JetPack(Clone)").Count == 0; i++)
            {
                yield return "wait 1";
                yield return "screen";
            }

            yield return Move(game.Where("JetPack(Clone)")[0]);
            yield return "screen";
        }

        [Fact]
        public void JetpackItemGivesTheJetpackForItsTime()
        {
            using var game = new GameHost();
            game.Save(2);
            game.Play(TakeJetpack);
            Assert.Contains("Flying [button]", game.Screen);
            // Taking the jetpack starts a 0:15 countdown and gives 15 scores. After 15.1 s the
            // Flying button is gone.
            Assert.Equal("0:15", game.Text("JetpackTimer"));
            Assert.Equal("15", game.Text("Scores"));
            game.Play(g => TakeJetpack(g).Concat(new[] { "wait 15.1", "screen" }));
            Assert.DoesNotContain("Flying", game.Screen);
        }

        [Fact]
        public void HoldingFlyingLiftsThePlayerWithFlameAndSound()
        {
            using var game = new GameHost();
            game.Save(7);
            // In level 7, Flying can be held right after the start, with no pickup taken first.
            var output = game.Run(Then(StartLevel(7), "down Flying", "wait 1", "screen").ToArray());
            Assert.Contains("sound: jetpack", output);
            Assert.Contains("JetFlame particles", game.Screen);
            // One second of holding Flying must lift the player to a height from 5 to 30.
            Assert.InRange(game.Where("Player")[0].y, 5, 30);
            game.Run(Then(StartLevel(7), "down Flying", "wait 1", "up Flying", "screen").ToArray());
            Assert.DoesNotContain("JetFlame", game.Screen);
            // Letting go stops the flame but keeps the Flying button.
            Assert.Contains("Flying [button]", game.Screen);

            // Let go while the game is paused: the flight ends when it goes on.
            game.Run(Then(StartLevel(7), "down Flying", "wait 1", "click PauseButton", "up Flying", "click ContinueButton", "wait 1", "screen").ToArray());
            Assert.DoesNotContain("JetFlame", game.Screen);
        }

        [Fact]
        public void CarsAndPeopleMoveAlongThePathAndGoWhenFar()
        {
            using var game = new GameHost();
            game.Save(2);
            game.Run(Then(StartLevel(2), "wait 8", "screen").ToArray());
            var before = game.Where("Car(Clone)").Concat(game.Where("Human(Clone)")).ToList();
            Assert.NotEmpty(game.Where("Car(Clone)"));
            Assert.NotEmpty(game.Where("Human(Clone)"));
            Assert.All(before, p => Assert.True(System.Math.Abs(System.Math.Abs(p.x) - 40) < 8 || System.Math.Abs(System.Math.Abs(p.z) - 40) < 8, p.ToString()));
            game.Run(Then(StartLevel(2), "wait 8", "wait 1", "screen").ToArray());
            Assert.NotEqual(before, game.Where("Car(Clone)").Concat(game.Where("Human(Clone)")).ToList());
            var moving = game.Where("Car(Clone)").Count + game.Where("Human(Clone)").Count;
            game.Run(Then(StartLevel(2), "wait 8", "screen", "move 900 0 900", "wait 1", "screen").ToArray());
            Assert.Equal(moving - 1, game.Where("Car(Clone)").Count + game.Where("Human(Clone)").Count);
        }

        static IEnumerable<string> HitCar(GameHost game)
        {
            foreach (var command in StartLevel(5))
            {
                yield return command;
            }

            yield return "wait 4";
            yield return "screen";
            // game.Where reads the dump above, so the move goes to where the first car was 4 s
            // into level 5.
            yield return Move(game.Where("Car(Clone)")[0]);
            yield return "wait 0.1";
            yield return "screen";
        }

        [Fact]
        public void CarsBreakAndAreThrownAndHurtThePlayer()
        {
            using var game = new GameHost();
            game.Save(5);
            var output = game.Play(HitCar);
            Assert.Contains("sound: carHit", output);
            Assert.Contains("sound: pigGetHit", output);
            // Hitting a car shows a popup of 3, lowers health to 0.85, gives 10 scores and counts
            // one of the level's two cars.
            Assert.Contains("PopupText \"3\"", game.Screen);
            Assert.Contains("Health fill 0.85", game.Screen);
            Assert.Equal("10", game.Text("Scores"));
            Assert.Equal("Cars destroyed: 1/2", game.Text("LevelState"));
            Assert.Contains("CarExplosion(Clone) particles", game.Screen);
            // At least one car must be above height 0.5, thrown by the hit.
            Assert.Contains(game.Where("Car(Clone)"), p => p.y > 0.5f);
        }

        [Fact]
        public void DestructiblesAreKnockedAwayWithAnEffect()
        {
            using var game = new GameHost();
            game.Save(2);
            // Running to (5.5, 0, 5.5) hits a destructible. The checks expect one of four hit
            // sounds, 5 scores, a hit effect and the Bench lifted above height 1.
            var output = game.Run(Then(StartLevel(2), "move 5.5 0 5.5", "wait 0.5", "screen").ToArray());
            Assert.Matches("sound: hit[1-4]", output);
            Assert.Equal("5", game.Text("Scores"));
            Assert.Contains("HitEffect(Clone) particles", game.Screen);
            Assert.True(game.Where("Bench")[0].y > 1);
        }

        static IEnumerable<string> BuySteelSnoutAndHit(GameHost game)
        {
            foreach (var command in StartLevel(4))
            {
                yield return command;
            }

            // Opens the shop and buys upgrade 5 with the 60 coins from Save(4, 60), dumping the
            // shop before and after. It then closes the shop and waits 5 s before reading a
            // human's position.
            foreach (var command in new[] { "click UpgradesButton", "screen", "click BuyButton#5", "wait 0.1", "screen", "click CloseUpgradesButton", "wait 5", "screen" })
            {
                yield return command;
            }

            yield return Move(game.Where("Human(Clone)")[0]);
            yield return "screen";
        }

        [Fact]
        public void UpgradesShopSellsLevelsThatChangeThePlayerAtOnce()
        {
            using var game = new GameHost();
            game.Save(4, 60);
            var output = game.Play(BuySteelSnoutAndHit);
            // Takes the output from the first dump after the shop opens.
            var shop = output.Substring(output.IndexOf("> screen", output.IndexOf("> click UpgradesButton")));
            Assert.Contains("screen: paused", shop);
            Assert.Contains("Name#5 \"Steel snout\"", shop);
            Assert.Contains("Description#5 \"Stronger blows\"", shop);
            Assert.Contains("Price#5 \"60\"", shop);
            // With 60 coins, upgrade 4's buy button is disabled while upgrade 5, priced 60, can be
            // bought.
            Assert.Contains("BuyButton#4 [button, can't be clicked]", shop);
            var bought = shop.Substring(shop.IndexOf("> click BuyButton#5"));
            // After the purchase, the price rises from 60 to 120 and all 60 coins are spent.
            Assert.Contains("Price#5 \"120\"", bought);
            Assert.Contains("UpgradeMoney \"0\"", bought);
            // Exactly one "Enabled" may appear between the purchase and the closing of the shop.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(bought.Substring(0, bought.IndexOf("> click CloseUpgradesButton")), "Enabled"));
            Assert.Contains("screen: running", game.Screen);
            // Hitting a human after the purchase shows a popup of 2.
            Assert.Contains("PopupText \"2\"", game.Screen);
            // A fresh run still shows the price at 120, so the purchase was kept. The reward
            // button then adds 40 to the 0 left.
            game.Run(Then(StartLevel(4), "click UpgradesButton", "click UpgradeRewardButton", "screen").ToArray());
            Assert.Contains("Price#5 \"120\"", game.Screen);
            Assert.Equal("40", game.Text("UpgradeMoney"));
        }
    }
}
