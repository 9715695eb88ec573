/*
 * Plays levels to their end through GameHost and checks each way a level can finish: scores,
 * kills, cars, coins, circles flown through in order, the tutorial, health running out and a timer
 * running out. Most scripts are built from Start, which opens a level and waits 3 s, and RunInto.
 * RunInto dumps the screen repeatedly and stops when its condition holds or a WinMenu or
 * GameOverScreen shows; otherwise it runs the player onto ground-level objects read from that
 * dump. Fly yields the moves through the three circles of the fly levels. Checks inside the
 * iterators run only when enumeration reaches them, after the commands yielded before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PigTests
{
    public class LevelTests
    {
        /// <summary>
        /// The pickups that RunInto aims at for score goals.
        /// </summary>
        static readonly string[] Items = { "Coin(Clone)", "JetPack(Clone)" };

        // Each goal finishes its level with the WinMenu.

        [Theory]
        [InlineData(2, 100)]
        [InlineData(6, 150)]
        public void ScoresGoalsFinishTheLevel(int level, int scores)
        {
            using var game = new GameHost();
            game.Save(level);
            // RunInto stops once Scores reaches the goal, for example 100 on level 2. A WinMenu
            // also stops it.
            game.Play(g => Start(level).Concat(RunInto(g, () => Number(g.Text("Scores")) >= scores, 1, Items)));
            Assert.Contains("WinMenu", game.Screen);
            Assert.True(Number(game.Text("Scores")) >= scores);
            if (level == 6)
            {
                // Level 6 is also timed, and its timer must still read from 0:10 to 0:59 when the
                // level is won.
                Assert.Matches("^0:[1-5]", game.Text("LevelTimer"));
            }
        }

        [Fact]
        public void KillGoalFinishesTheLevel()
        {
            using var game = new GameHost();
            game.Save(4);
            // Each human is hit three times per round, and the rounds end when LevelState reads
            // "Killed: 2/2".
            game.Play(g => Start(4).Concat(RunInto(g, () => g.Text("LevelState") == "Killed: 2/2", 3, "Human(Clone)")));
            Assert.Contains("WinMenu", game.Screen);
            // Count tallies the die sounds over the whole output, and there must be exactly two.
            Assert.Equal(2, Count(game.Output, "sound: humanDie"));
        }

        [Fact]
        public void CarGoalFinishesTheLevel()
        {
            using var game = new GameHost();
            game.Save(5);
            // With done always false, only a WinMenu, a GameOverScreen or the 60-round limit stops
            // RunInto.
            game.Play(g => Start(5).Concat(RunInto(g, () => false, 1, "Car(Clone)")));
            Assert.Contains("WinMenu", game.Screen);
            Assert.Contains("Cars destroyed: 2/2", game.Output);
            // The win screen's ScoresText must equal the level's Scores.
            Assert.Equal(game.Text("Scores"), game.Text("ScoresText"));
        }

        [Fact]
        public void CoinGoalFinishesTheLevel()
        {
            using var game = new GameHost();
            game.Save(3);
            game.Play(g => Start(3).Concat(RunInto(g, () => false, 1, "Coin(Clone)")));
            Assert.Contains("WinMenu", game.Screen);
            // Five coin sounds mean the win came after exactly five coins.
            Assert.Equal(5, Count(game.Output, "sound: coin"));
        }

        [Fact]
        public void FlyGoalNeedsTheCirclesInOrder()
        {
            using var game = new GameHost();
            game.Save(7);
            // Visits the third circle first, then the first two, then the third again. Splitting
            // on "> screen" puts the output before the first dump in screens[0]. So screens[1]
            // follows the out-of-order move (Circle1 still shown), screens[2] follows circles 1
            // and 2 (Circle3 shown) and screens[3] follows the last circle (won).
            var screens = game.Run(Start(7).Concat(new[] { "move 0 30 60", "wait 0.1", "screen", "move 0 10 20", "move 0 20 40", "wait 0.1", "screen" })
                .Concat(Fly().Skip(2)).ToArray()).Split("> screen");
            Assert.DoesNotContain("WinMenu", screens[1]);
            Assert.Contains("Circle1 at", screens[1]);
            Assert.DoesNotContain("WinMenu", screens[2]);
            Assert.Contains("Circle3 at", screens[2]);
            Assert.Contains("WinMenu", screens[3]);
        }

        [Fact]
        public void FlyTimeGoalFinishesTheLevelInTime()
        {
            using var game = new GameHost();
            game.Save(8);
            // Level 8 is flown after a further 2 s wait, and the timer must read 1:25 at the win.
            game.Play(g => Start(8).Concat(new[] { "wait 2", "screen" }).Concat(Fly()));
            Assert.Contains("WinMenu", game.Screen);
            Assert.Equal("1:25", game.Text("LevelTimer"));
        }

        [Fact]
        public void TutorialStepsFinishTheLevel()
        {
            using var game = new GameHost();
            // With no Save, level 1 is played from an empty save. The tutorial's reward is 20.
            game.Play(Tutorial);
            Assert.Contains("WinMenu", game.Screen);
            Assert.Equal("20", game.Text("RewardText"));
        }

        // Each step's message comes only after the previous step's action (step 1: the joystick moved 25 units).
        static IEnumerable<string> Tutorial(GameHost game)
        {
            var steps = new[]
            {
                ("Drag the joystick to run.", "move 26 0 0"), ("Press the attack button.", "down Fire1"), ("Press the jump button.", "down Jump"),
                ("This is your health. Don't let it run out.", "click NextStep"), ("These are your coins. Pick up more on the streets.", "click NextStep"),
                ("Spend coins on upgrades here.", "click NextStep"), ("Open the map to find your way.", "click NextStep"),
            };
            foreach (var command in GameHost.StartLevel(1))
            {
                yield return command;
            }

            // For each step: the step's message must show 1.1 s after the previous action. It is
            // then closed, no message may remain 1.1 s later, and then the step's action is taken.
            foreach (var (message, action) in steps)
            {
                yield return "wait 1.1";
                yield return "screen";
                Assert.Equal(message, game.Text("MessageText"));
                yield return "click CloseMessage";
                yield return "wait 1.1";
                yield return "screen";
                Assert.Null(game.Text("MessageText"));
                yield return action;
            }

            yield return "wait 1.1";
            yield return "screen";
            Assert.Equal("Earn scores to finish the tutorial.", game.Text("MessageText"));
            // The scores reached during the steps are the base for the final goal.
            var scores = Number(game.Text("Scores"));
            yield return "click CloseMessage";
            yield return "wait 1.5";
            yield return "screen";
            Assert.DoesNotContain("WinMenu", game.Screen);
            // RunInto stops once more than 150 scores above that base have been earned. The assert
            // after the loop fails if the 60 rounds ran out first.
            foreach (var command in RunInto(game, () => Number(game.Text("Scores")) > scores + 150, 1, Items))
            {
                yield return command;
            }

            Assert.True(Number(game.Text("Scores")) > scores + 150);
            yield return "wait 1.1";
            // This last dump must show the WinMenu that TutorialStepsFinishTheLevel checks.
            yield return "screen";
        }

        // A win adds the reward, shows the scores, opens and saves the next level; the video doubles the reward.
        [Fact]
        public void WinRewardsAndOpensTheNextLevel()
        {
            using var game = new GameHost();
            game.Save(7);
            game.Play(WinWithScores);
            game.Run("click PlayButton", "screen");
            // Level 8 shows as a plain "[button]", with no "can't be clicked", so winning level 7
            // opened it. The menu's Money must equal the coins before the win plus the doubled
            // reward of 100.
            Assert.Contains("Level8 [button]\n", game.Screen);
            Assert.Equal(money + 100, Number(game.Text("Money")));
        }

        /// <summary>
        /// The coin count before the win, set inside WinWithScores. It is an instance field because
        /// the iterator and the test body both use it, and the test reads it only after Play has
        /// finished the script.
        /// </summary>
        int money;

        IEnumerable<string> WinWithScores(GameHost game)
        {
            // Earns some scores first, so the win screen has scores to compare with ScoresText.
            foreach (var command in Start(7).Concat(RunInto(game, () => Number(game.Text("Scores")) > 0, 1, Items)))
            {
                yield return command;
            }

            money = Number(game.Text("Coins"));
            var scores = game.Text("Scores");
            foreach (var command in Fly())
            {
                yield return command;
            }

            // Level 7 rewards 50 coins, and they are added to the coin count at once.
            Assert.Equal("50", game.Text("RewardText"));
            Assert.Equal(scores, game.Text("ScoresText"));
            Assert.Contains("NextLevelButton [button]", game.Screen);
            Assert.Equal(money + 50, Number(game.Text("Coins")));
            // The double button plays a rewarded video, raises the reward to 100 and then
            // disappears.
            yield return "click DoubleRewardButton";
            yield return "screen";
            Assert.Contains("ad: rewarded video played", game.Output);
            Assert.Equal("100", game.Text("RewardText"));
            Assert.Equal(money + 100, Number(game.Text("Coins")));
            Assert.DoesNotContain("DoubleRewardButton", game.Screen);
        }

        [Fact]
        public void WinButtonsStartTheNextLevelRestartAndGoToTheMenu()
        {
            using var game = new GameHost();
            game.Save(7);
            game.Play(WinButtons);
            Assert.Contains("PlayButton [button]", game.Screen);
            Assert.DoesNotContain("GameCanvas", game.Screen);
        }

        static IEnumerable<string> WinButtons(GameHost game)
        {
            // Each pair is a win-screen button and the message of the level it starts: restart
            // brings level 7's first message, and next brings level 8's.
            var steps = new[] { ("WinRestartButton", "Put on the jetpack."), ("NextLevelButton", "The jetpack again, and the clock is running.") };
            foreach (var command in GameHost.StartLevel(7))
            {
                yield return command;
            }

            foreach (var (button, message) in steps)
            {
                // Flies through the circles to win, presses the button, and checks the screen 0.1
                // s later.
                foreach (var command in Fly().Concat(new[] { "click " + button, "wait 0.1", "screen" }))
                {
                    yield return command;
                }

                Assert.Equal(message, game.Text("MessageText"));
                Assert.DoesNotContain("WinMenu", game.Screen);
                foreach (var command in GameHost.StartLevel(7).Skip(3)) // close its two messages
                {
                    yield return command;
                }
            }

            // Wins level 8, whose WinMenu has no NextLevelButton. The menu button then leaves the
            // game canvas.
            foreach (var command in Fly())
            {
                yield return command;
            }

            Assert.Contains("WinMenu", game.Screen);
            Assert.DoesNotContain("NextLevelButton", game.Screen);
            yield return "click WinMenuButton";
            yield return "wait 0.1";
            yield return "screen";
        }

        // Health at 0 shows the game over screen, whose restart button starts the level again.
        [Fact]
        public void HealthAtZeroShowsGameOverAndRestartRestarts()
        {
            using var game = new GameHost();
            game.Save(4);
            // Runs into humans until one is hit, waits 5 s and dumps the screen. Lose then goes on
            // from that point.
            game.Play(g => Start(4).Concat(RunInto(g, () => g.Output.Contains("humanHit"), 1, "Human(Clone)"))
                .Concat(new[] { "wait 5", "screen" }).Concat(Lose(g)));
        }

        static IEnumerable<string> Lose(GameHost game)
        {
            // Read when Lose's enumeration starts, which is after the "wait 5" and "screen" before
            // it, so health holds that dump. It must show health already below 0.90.
            var health = game.Screen;
            // 25 more seconds bring health to 0.00 and show the game over screen.
            yield return "wait 25";
            yield return "screen";
            Assert.Matches(@"Health fill 0\.[0-8]", health);
            Assert.Contains("GameOverScreen", game.Screen);
            Assert.Contains("Health fill 0.00", game.Screen);
            Assert.DoesNotContain("WinMenu", game.Screen);
            yield return "click GameOverRestartButton";
            yield return "wait 0.1";
            yield return "screen";
            // The restart brings level 4's first message back, with full health.
            Assert.Equal("The people don't like pigs.", game.Text("MessageText"));
            Assert.DoesNotContain("GameOverScreen", game.Screen);
            Assert.Contains("Health fill 1.00", game.Screen);
        }

        // In a timed level the timer counts down from 1:00 and, run out, ends the level as lost; the menu button leaves.
        [Fact]
        public void TimerRunningOutLosesTheTimedLevel()
        {
            using var game = new GameHost();
            game.Save(6);
            // Splitting on "> screen" gives screens[1] at the start (1:00), [2] after 30 s (0:30),
            // [3] after 59.5 s (0:01, still playing), [4] after 60.5 s (0:00, game over, not won)
            // and [5] back at the main menu.
            var screens = game.Run(GameHost.StartLevel(6).Concat(new[] { "screen", "wait 30", "screen", "wait 29.5", "screen",
                "wait 1", "screen", "click GameOverMenuButton", "wait 0.1", "screen" }).ToArray()).Split("> screen");
            Assert.Contains("LevelTimer \"1:00\"", screens[1]);
            Assert.Contains("LevelTimer \"0:30\"", screens[2]);
            Assert.Contains("LevelTimer \"0:01\"", screens[3]);
            Assert.DoesNotContain("GameOverScreen", screens[3]);
            Assert.Contains("GameOverScreen", screens[4]);
            Assert.Contains("LevelTimer \"0:00\"", screens[4]);
            Assert.DoesNotContain("WinMenu", screens[4]);
            Assert.Contains("PlayButton [button]", screens[5]);
        }

        // The three circles of the fly levels, in order.
        static IEnumerable<string> Fly() => new[] { "move 0 10 20", "move 0 20 40", "move 0 30 60", "wait 0.1", "screen" };

        /// <summary>
        /// Opens a level and gives it 3 s before the scripts look at the screen.
        /// </summary>
        static IEnumerable<string> Start(int level) => GameHost.StartLevel(level).Concat(new[] { "wait 3" });

        // Runs the player into the named objects on the ground, each `hits` times, every second, until done or won (at most 60 rounds).
        static IEnumerable<string> RunInto(GameHost game, Func<bool> done, int hits, params string[] names)
        {
            // Each round dumps the screen, checks whether to stop, runs into every ground object
            // in that dump and then waits 1 s.
            for (var round = 0; round < 60; round++)
            {
                yield return "screen";
                if (done() || game.Screen.Contains("WinMenu") || game.Screen.Contains("GameOverScreen"))
                {
                    yield break;
                }

                // Only objects within 0.1 of the ground are targets, so thrown or raised objects
                // are skipped. ToList fixes the targets from this dump before the moves are
                // yielded.
                foreach (var p in names.SelectMany(game.Where).Where(p => Math.Abs(p.y) < 0.1f).ToList())
                {
                    for (var i = 0; i < hits; i++)
                    {
                        yield return GameHost.Move(p);
                        // Steps 10 units along x, off the object, between moves, so each of the
                        // hits is a fresh arrival onto it.
                        yield return GameHost.Move((p.x + 10, 0, p.z));
                    }
                }

                yield return "wait 1";
            }
        }

        /// <summary>
        /// int.Parse throws on a missing (null) or non-numeric text, which fails the test.
        /// </summary>
        static int Number(string text) => int.Parse(text);

        /// <summary>
        /// Counts occurrences by the length removed. For example, five "sound: coin" (11 characters
        /// each) remove 55 characters, giving 5.
        /// </summary>
        static int Count(string text, string part) => (text.Length - text.Replace(part, "").Length) / part.Length;
    }
}
