/*
 * Tracks a coin-collecting goal by counting pickups reported by the game state and finishing the
 * level once the required number is reached. Listen stores the state, resets the count and
 * subscribes, so it must run before Unlisten, which uses that stored state.
 */
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    [CreateAssetMenu(fileName = "Level Coin Data", menuName = "Data/Level Data/ Level Coin ", order = 2)]
    public class LevelCollectCoins : Level
    {
        [SerializeField] private int needCoins;
        [ReadOnly, SerializeField] private int currentCoins;
        private GameState state;

        public override void Listen(GameState state)
        {
            this.state = state;
            currentCoins = 0;
            state.CoinPicked += OnCoinPicked;
        }

        public override void Unlisten()
        {
            state.CoinPicked -= OnCoinPicked;
        }

        private void OnCoinPicked()
        {
            currentCoins++;
            // The check uses >=, so if needCoins is 0 or below, the first pickup finishes the
            // level.
            if (currentCoins >= needCoins)
            {
                state.LevelFinished();
            }
        }

        public override bool RefreshGameInfo => true;
        public override string GetLevelInfo() => Singleton<LocalizationService>.Instance.GetTextByKey("coins") + ": " + currentCoins + "/" + needCoins;
    }
}
