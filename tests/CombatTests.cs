using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace PigTests
{
    public class CombatTests
    {
        [Fact]
        public void BlowsKillPeopleWhoStrikeBackAndChase()
        {
            using var game = new GameHost();
            game.Save(4);
            game.Play(Kill);
            Assert.Contains("sound: humanHit", game.Output);
            Assert.Contains("sound: humanDie", game.Output);
            Assert.Contains("sound: pigGetHit", game.Output);
            Assert.Equal("Killed: 1/2", game.Text("LevelState"));
        }

        static IEnumerable<string> Kill(GameHost game)
        {
            foreach (var command in GameHost.StartLevel(4))
            {
                yield return command;
            }

            yield return "wait 5";
            yield return "screen";
            var human = game.Where("Human(Clone)").First();
            for (var i = 0; i < 3; i++)
            {
                yield return GameHost.Move(human);
                yield return GameHost.Move((human.x + 10, 0, human.z));
            }

            yield return "wait 0.1";
            yield return "screen";
        }
    }
}
