/*
 * Hands control to the game state's tutorial when Listen is called and tracks no goal of its own.
 * It returns empty info text, and Unlisten has nothing to remove.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Tutorial Data", menuName = "Data/Level Data/ Level Tutorial ", order = 1)]
    public class LevelTutorial : Level
    {
        private GameState state;

        public override void Listen(GameState state)
        {
            state.StartTutorial();
        }

        private void OnTutorialFinished()
        {
        }

        public override void Unlisten()
        {
        }

        public override string GetLevelInfo() => string.Empty;
        public override bool RefreshGameInfo => false;
    }
}
