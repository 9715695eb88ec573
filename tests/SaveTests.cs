/*
 * Two xUnit tests drive a GameHost with scripted clicks and slides, then check the text it prints
 * for each screen. The first buys items, reads them back and then shortens the game's data tables
 * to see what a saved game still loads. The second overwrites the save file with junk and expects
 * default values.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using VallaTra.Data;
using Xunit;

namespace PigTests
{
    public class SaveTests
    {
        [Fact]
        public void RestartKeepsMoneyItemsChoicesPhenotypeAndLevels()
        {
            using var game = new GameHost();
            game.Save(3, 100);
            game.Run("click CustomizeButton", "click SkinRight", "click BuySkin", "click TuskRight", "click BuyTusk",
                "slide FatSlider 40", "click CustomizationBack");
            var output = game.Run("click CustomizeButton", "screen", "click CustomizationBack", "click PlayButton", "screen");
            // Cutting the output at the back click limits these asserts to the customization
            // screen; the level screen printed later is read through game.Screen.
            var custom = output.Substring(0, output.IndexOf("> click CustomizationBack"));
            Assert.Contains("Money \"10\"", custom);
            Assert.Contains("PigModel skin SkinSpotted, blend shapes 50 0 100 0 0 100 40 0 0\n", custom);
            Assert.Contains("FatSlider = 40", custom);
            Assert.Contains("Long material TuskIvory", custom);
            Assert.DoesNotContain("BuySkin", custom);
            Assert.DoesNotContain("BuyTusk", custom);
            Assert.Contains("Level3 [button]\n", game.Screen);
            Assert.Contains("Level4 [button, can't be clicked]", game.Screen);

            // A save from before the last level, upgrade, skin and tusk were added loads what it holds.
            var data = GameData.Instance;
            // Each pair names an object and the field that holds its array. The loop swaps each
            // array for a copy without its last element.
            foreach (var (holder, field) in new (object, string)[]
            {
                (data.levelData, "levels"), (data.upgradeData, "elements"), (data.customiztionData, "skins"), (data.customiztionData, "tusks")
            })
            {
                var f = holder.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var all = (System.Array)f.GetValue(holder);
                // The new array has the same element type and is one element shorter, and
                // Array.Copy fills it from the front. An empty array would give a length of -1 and
                // throw.
                var fewer = System.Array.CreateInstance(all.GetType().GetElementType(), all.Length - 1);
                System.Array.Copy(all, fewer, fewer.Length);
                f.SetValue(holder, fewer);
            }

            data.saveData.Save();
            // The shortened tables must not lose the money or the unlocked Level3.
            game.Run("click PlayButton", "screen");
            Assert.Equal("10", game.Text("Money"));
            Assert.Contains("Level3 [button]\n", game.Screen);
            Assert.Contains("Level8 [button, can't be clicked]", game.Screen);
        }

        [Fact]
        public void DamagedSaveGivesTheDefaults()
        {
            using var game = new GameHost();
            game.Save(3, 100);
            game.Run("click CustomizeButton", "click SkinRight", "click BuySkin");
            // The save file becomes 300 bytes of (i*37+11) truncated to a byte, so i=7 gives 270,
            // stored as 14. No readable save is left.
            File.WriteAllBytes(Path.Combine(game.Folder, "Pig_S_game.dat"),
                Enumerable.Range(0, 300).Select(i => (byte)(i * 37 + 11)).ToArray());
            var output = game.Run("click PlayButton", "screen", "click LevelsBack", "click CustomizeButton", "screen");
            // Only the level screen is checked here; the last screen call leaves the customization
            // view in game.Screen.
            var levels = output.Substring(0, output.IndexOf("> click LevelsBack"));
            Assert.Contains("Level1 [button]\n", levels);
            Assert.Contains("Level2 [button, can't be clicked]", levels);
            Assert.Equal("0", game.Text("Money"));
            Assert.Contains("skin SkinPink", game.Screen);
        }
    }
}
