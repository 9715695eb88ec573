/*
 * Keeps the in-game HUD in step with game state. The coin text follows money changes, and the
 * health bar follows the player's health and reports death to GameState. The level info text is
 * rebuilt after kill, car-destroyed and level-score events. An optional countdown, started from
 * outside through StartTimer, calls GameState.TimeIsUp when it runs out. Handlers are attached in
 * OnEnable and Start and all removed in OnDisable, which also stops the countdown and any pending
 * refresh.
 */
using System.Collections;
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {
    public class HUDController : MonoBehaviour {
        [SerializeField]
        private Text levelStateText;
        [SerializeField]
        private Text levelTimerText;
        [SerializeField]
        private Text coinsText;
        [SerializeField]
        private Image healthImage;

        [SerializeField]
        private Player player;

        private Data.Levels.Level level;

        // Start is called before the first frame update
        private void Start() {
            level = Singleton<GameData>.Instance.levelData.CurrentLevel;
            ChangeCoinsText();
            ChangeHealthBar();
            levelTimerText.gameObject.SetActive(false);
            GameState.instance.BotKill += ChangeLevelTextState;
            GameState.instance.CarDestroyed += ChangeLevelTextState;
            GameState.instance.LevelScoresChanged += Instance_LevelScoresChanged;
            ChangeLevelTextState();
        }

        private void Instance_LevelScoresChanged(int obj) {
            ChangeLevelTextState();
        }

        private void ChangeLevelTextState() {
            StartCoroutine(RefreshOnNextFrame());
        }

        /// <summary>
        /// The info string is read one frame later, after every other handler of the triggering
        /// event has run in this frame.
        /// </summary>
        private IEnumerator RefreshOnNextFrame() {
            yield return null;
            levelStateText.text = level.GetLevelInfo();
        }

        private void OnEnable() {
            Singleton<GameData>.Instance.moneyData.MoneyChanged += ChangeCoinsText;
            player.HealthChanged += ChangeHealthBar;
            if (level != null) {
                GameState.instance.BotKill += ChangeLevelTextState;
                GameState.instance.CarDestroyed += ChangeLevelTextState;
                GameState.instance.LevelScoresChanged += Instance_LevelScoresChanged;
            }
        }

        internal void StartTimer(float time) {
            StartCoroutine(CountDown(time));
        }

        /// <summary>
        /// The start value is shown, then the timer ticks once per second: a start of 3 shows 3, 2,
        /// 1 and 0 and then ends the level. Disabling the HUD stops this coroutine before TimeIsUp
        /// is reached.
        /// </summary>
        private IEnumerator CountDown(float time) {
            var wfs = new WaitForSeconds(1);
            yield return null;
            levelTimerText.gameObject.SetActive(true);
            levelTimerText.text = new GameTime(time).ToString();
            while (time > 0) {
                yield return wfs;
                time--;
                levelTimerText.text = new GameTime(time).ToString();
            }

            GameState.instance.TimeIsUp();
        }

        private void OnDisable() {
            Singleton<GameData>.Instance.moneyData.MoneyChanged -= ChangeCoinsText;
            player.HealthChanged -= ChangeHealthBar;
            StopAllCoroutines();
            GameState.instance.BotKill -= ChangeLevelTextState;
            GameState.instance.CarDestroyed -= ChangeLevelTextState;
            GameState.instance.LevelScoresChanged -= Instance_LevelScoresChanged;
        }

        private void ChangeHealthBar() {
            // Death is reported on every health change at or below zero, not only the first one.
            if (player.Health <= 0) {
                GameState.instance.CharDied();
            }

            // The bar fill is current health as a fraction of maximum health.
            healthImage.fillAmount = player.Health / player.MaxHealth;
        }

        private void ChangeCoinsText() {
            coinsText.text = Singleton<GameData>.Instance.moneyData.Money.ToString();
        }
    }
}
