/*
 * Coin pickup. It shows a yellow "+1" popup, adds 1 money, adds 5 score, reports the coin to
 * GameState and plays the coin sound.
 */
using VallaTra.Data;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game {
    public class CoinItem : InterractibleItem {
        /// <summary>
        /// Built from the constant, so it reads "+1".
        /// </summary>
        private readonly string MONEY_STR = "+" + MONEY;
        const int MONEY = 1;

        protected override void Interract() {
            itemController.popup.Show(transform.position, MONEY_STR, Color.yellow, 2, 0);
            Singleton<GameData>.Instance.moneyData.Money += MONEY;
            GameState.instance.AddScores(5);
            GameState.instance.GotCoin();
            Singleton<SoundController>.Instance.Play("coin", Random.Range(0.8f, 1.2f), Random.Range(0.8f, 1.2f));
        }
    }
}
