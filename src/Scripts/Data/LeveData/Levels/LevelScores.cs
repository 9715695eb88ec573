/*
 * Tracks a score goal by following the score reported by the game state and finishing the level
 * when it reaches the target. The state passed to Listen is kept so that the handler can signal
 * completion and Unlisten can remove the same handler.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Data", menuName = "Data/Level Data/ Level Scores ", order = 2)]
    public class LevelScores : Level
    {
        [SerializeField] private int needScores;
        [ReadOnly, SerializeField] private int currentScores;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }

        private void OnScoresChanged(int newScores)
        {
            // The event carries the total score, so it replaces the stored value rather than
            // adding to it; with needScores 50, updates of 40 and then 55 finish the level on 55.
            currentScores = newScores;
            if (newScores >= needScores)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("scores") + ": " + currentScores + "/" + needScores;
    }
}
