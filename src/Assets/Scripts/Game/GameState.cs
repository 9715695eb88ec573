/*
 * Per-scene hub for a level. It holds the score and multiplier and relays gameplay happenings
 * (coins, bot kills, destroyed cars, win, lose) as events. On Start it shows the current level's
 * description pages as a paused message sequence. It then lets the current Level subscribe itself
 * via Listen and requests an interstitial ad. OnDisable calls Unlisten. Other scripts reach it
 * through the static instance.
 */
using VallaTra.Data.Levels;
using System;
using System.Collections;
using System.Collections.Generic;
using VallaTra.Utils;
using UnityEngine;
using Vallatra.Ad;
using VallaTra.Data;

namespace VallaTra.Game
{
    public class GameState : MonoBehaviour
    {
        [SerializeField]
        GameMessage gameMessage;
        [SerializeField]
        HUDController hud;
        [SerializeField]
        Player player;
        [SerializeField]
        ItemController itemController;
        [SerializeField]
        Tutorial tutorial;

        /// <summary>
        /// Set in Awake; if several GameState objects exist, the last one to wake wins.
        /// </summary>
        public static GameState instance;

        public event Action Win;
        public event Action Lose;

        public event Action CarDestroyed;
        public event Action CoinPicked;
        public event Action<int> ScoresChanged;
        public event Action<int> LevelScoresChanged;
        public event Action BotKill;

        private int scores;

        /// <summary>
        /// Every assignment raises LevelScoresChanged with the new total, including the reset to 0
        /// in Awake.
        /// </summary>
        public int Scores
        {
            get
            {
                return scores;
            }
            set
            {
                scores = value;

                LevelScoresChanged?.Invoke(scores);
            }
        }

        /// <summary>
        /// Applied only in AddScores; the product is truncated, so 3 points with a multiplier of
        /// 1.5 report 4.
        /// </summary>
        public float scoresMultilplier;

        public void StartTimer(float time)
        {
            hud.StartTimer(time);
        }

        Level currentLevel;
        [HideInInspector]
        public bool levelWithTimer;

        void Awake()
        {
            instance = this;
            Scores = 0;
            levelWithTimer = false;
        }

        private void Start()
        {
            // The description pages appear, and time is paused, before the level starts listening.
            gameMessage.ShowSequenceWithPause(GameData.Instance.levelData.CurrentLevel.description, string.Empty);
            currentLevel = GameData.Instance.levelData.CurrentLevel;
            currentLevel.Listen(this);
        

            HeyzapAd.Instance.ShowInterstitial();
        }

        void OnDisable()
        {
            // Relies on Start having run; otherwise currentLevel is still unset here.
            currentLevel.Unlisten();
        }

        public void StartTutorial()
        {
            tutorial.StartTutorial();
        }

        /// <summary>
        /// Running out of time and the character dying both raise the same Lose event.
        /// </summary>
        public void TimeIsUp()
        {
            Lose?.Invoke();
        }

        internal void ActivateJetpack()
        {
            StartCoroutine(EnableFlyAfterOneFrame());
        }

        IEnumerator EnableFlyAfterOneFrame()
        {
            // Enabling the jetpack is deferred by one frame after the request.
            yield return null;

            player.TimeJetpackEnabled = 600;
            itemController.player.EnableJetpack();
        }

        public void GotCoin()
        {
            CoinPicked?.Invoke();
        }
        
        public void AddScores(int scores)
        {
            // Only raises the event with the scaled amount; the Scores total is left unchanged
            // here.
            ScoresChanged?.Invoke((int) (scores * scoresMultilplier));
        }

        public void AddBotKilled()
        {
            BotKill?.Invoke();
        }
        
        public void CharDied()
        {
            Lose?.Invoke();
        }

        public void AddCarDestroyed()
        {
            CarDestroyed?.Invoke();
        }

        public void LevelFinished()
        {
            Win?.Invoke();
        }
    }
}
