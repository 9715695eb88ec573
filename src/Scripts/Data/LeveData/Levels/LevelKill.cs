/*
 * Kill-count goal. While listening, it counts bot-kill events from the GameState and reports the
 * level finished to that state once kills reach needKills.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Kill Data", menuName = "Data/Level Data/ Level Kill ", order = 1)]
    public class LevelKill : Level
    {
        [SerializeField] private int needKills;
        [ReadOnly, SerializeField] private int kills;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            kills = 0;
            state.BotKill += OnBotKilled;
        }

        public override void Unlisten()
        {
            state.BotKill -= OnBotKilled;
        }
        private void OnBotKilled()
        {
            kills++;
            // With needKills 3, kills go 1, 2, 3, and the third kill finishes the level.
            if (kills >= needKills)
            {
                state.LevelFinished();
            }

        }
        public override bool RefreshGameInfo => true;
        /// <summary>
        /// The text ends in progress, for example 2/3 after two of three kills.
        /// </summary>
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("killed") + ": " + kills + "/" + needKills;
    }
}
