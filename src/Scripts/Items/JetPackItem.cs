/*
 * Jetpack pickup that turns on the player's timed jetpack and adds 15 score.
 */
namespace VallaTra.Game {
    public class JetPackItem : InterractibleItem {
        protected override void Interract() {
            itemController.player.EnableJetpack();
            GameState.instance.AddScores(15);
        }
    }
}
