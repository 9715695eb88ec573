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
            yield return GameHost.Move(human);
            // Away across the road (the path runs along x = ±40 and z = ±40), so only a chase closes the gap.
            var across = System.Math.Abs(System.Math.Abs(human.x) - 40) < System.Math.Abs(System.Math.Abs(human.z) - 40);
            var away = across ? (x: human.x + 10, y: 0f, z: human.z) : (x: human.x, y: 0f, z: human.z + 10);
            yield return GameHost.Move(away);
            yield return "wait 3";
            yield return "screen";
            human = game.Where("Human(Clone)").OrderBy(p => (p.x - away.x) * (p.x - away.x) + (p.z - away.z) * (p.z - away.z)).First();
            Assert.InRange(across ? away.x - human.x : away.z - human.z, 0, 7);
            for (var i = 0; i < 2; i++)
            {
                yield return GameHost.Move(human);
                yield return GameHost.Move(away);
            }

            yield return "wait 0.1";
            yield return "screen";
        }
    }
}
