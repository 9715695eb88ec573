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
            var settings = output.Substring(0, output.IndexOf("> click SettingsBack"));
            Assert.Contains("SettingsMenu", settings);
            Assert.DoesNotContain("PlayButton", settings);
            Assert.Contains("PlayButton [button]", game.Screen);
            Assert.DoesNotContain("SettingsMenu", game.Screen);
        }
    }
}
