/*
 * Runs an hourly free-coin reward. A coroutine checks once a second how long ago the last claim
 * was, fills the two images and shows the time left. It enables the claim button only once a full
 * hour has passed. Claiming stores the current time in PlayerPrefs, adds a random amount to the
 * player's money and opens the reward panel. The timer reads that stored time on its next tick,
 * and because it is saved, the wait carries over between sessions.
 */
using System;
using System.Collections;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.FreePrize
{
    public class FreePrizeManager : MonoBehaviour
    {
        [Space]
        public Image imageBackground;
        public Image freePrizeIcon;
        public Text timeRewardText;
        public GameObject rewardObject;
        public Button getRewardButton;
        public Text prizeText;
        public Button closePrizeMenuButton;

        private const int REWARD_TIME_SECONDS = 3600; //60 * 60
        public int minPrize = 20;
        public int maxPrize = 60;

        /// <summary>
        /// The time is saved as text with DateTime.ToString and read back with DateTime.Parse. When
        /// nothing is saved yet, the default is one hour before the moment of reading.
        /// </summary>
        private DateTime LastReward
        {
            get
            {
                return DateTime.Parse(
                    PlayerPrefs.GetString("freePrize",
                        DateTime.Now.Subtract(TimeSpan.FromHours(1)).ToString()));
            }
            set => PlayerPrefs.SetString("freePrize", value.ToString());
        }

        private void Start()
        {
            getRewardButton.onClick.AddListener(() => { ShowPrize(); });
            closePrizeMenuButton.onClick.AddListener(() => { rewardObject.SetActive(false); });
            StartCoroutine(StartTimer());
        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }

        private IEnumerator StartTimer()
        {
            var wfs = new WaitForSeconds(1f);
            while (true)
            {
                var secondsPassed = (DateTime.Now - LastReward).TotalSeconds;
                // A saved time later than now resets the mark to now, which restarts the hour. The
                // value here stays negative, so the button check below disables the button.
                if (secondsPassed < 0)
                {
                    LastReward = DateTime.Now;
                }
                else
                {
                    // Clamping keeps the fill at most 1 and the remaining time at zero. For
                    // example, 5000 s passed becomes 3600, giving a fill of 1.0 and empty timer
                    // text.
                    if (secondsPassed > REWARD_TIME_SECONDS)
                    {
                        secondsPassed = REWARD_TIME_SECONDS;
                    }

                    // For example, 900 s passed leaves 2700 s on the timer and gives a fill of
                    // 0.25.
                    GameTime time = new GameTime(REWARD_TIME_SECONDS - (float) secondsPassed);
                    string remains = time.Minutes == 0 && time.Seconds == 0 ? string.Empty : time.ToString();
                    float secondsFromRewardTime = (float) secondsPassed / REWARD_TIME_SECONDS;
                    SetGUI(secondsFromRewardTime, remains);
                }

                // After clamping, any wait of an hour or more equals the limit exactly, so this
                // comparison uses >=.
                getRewardButton.interactable = secondsPassed >= REWARD_TIME_SECONDS;
                yield return wfs;
            }
        }

        private void SetGUI(float part, string textTime)
        {
            imageBackground.fillAmount = part;
            freePrizeIcon.fillAmount = part;
            timeRewardText.text = textTime;
        }

        private void ShowPrize()
        {
            rewardObject.SetActive(true);
            LastReward = DateTime.Now;
            // The int overload of Range excludes its upper bound, so the +1 makes maxPrize
            // winnable. With the defaults, the prize is 20 to 60 inclusive.
            var item = UnityEngine.Random.Range(minPrize, maxPrize + 1);
            Singleton<GameData>.Instance.moneyData.Money += item;
            prizeText.text = item.ToString();
        }
    }
}
