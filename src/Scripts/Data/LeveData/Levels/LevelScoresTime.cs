/*
 * Runs a timed score goal. Listen resets the score, subscribes to score changes and asks the game
 * state to start a timer with the configured duration. Reaching the target score finishes the
 * level, and nothing here reacts to the timer running out.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Scores Time Data", menuName = "Data/Level Data/ Level Time ", order = 4)]
    public class LevelScoresTime : Level
    {
        [SerializeField] private float time;
        [SerializeField] private int needScores;
        [ReadOnly,SerializeField] private int currentScores;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentScores = 0;
            state.LevelScoresChanged += OnScoresChanged;
            state.StartTimer(time);
        }

        public override void Unlisten()
        {
            state.LevelScoresChanged -= OnScoresChanged;
        }
        private void OnScoresChanged(int newScores)
        {
            currentScores = newScores;
            if (newScores >= needScores)
            {
                state.LevelFinished();
            }
        }
        public override bool RefreshGameInfo => true;
        /// <summary>
        /// The info text shows score progress only and leaves out the remaining time.
        /// </summary>
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("scores")+": "+currentScores+"/"+needScores;
    }
}
