/*
 * Handles the win screen when a level is won. Start reads the shared level data, wires the menu,
 * restart and next-level buttons, and subscribes to the game's Win event. On a win, LevelFinished
 * pauses time and shows reward, score and XP. It credits the money once, unlocks the next level
 * and saves. The double-reward button's callback credits the same amount a second time.
 */
using Vallatra.Ad;
using VallaTra.Data;
using VallaTra.Data.Levels;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GameStateFinish : MonoBehaviour
    {
        [SerializeField]
        GameState game;
        [SerializeField]
        GameObject winMenu;
        [SerializeField]
        GameTimeController time;
        [Header("Money")]
        [SerializeField]
        Text moneyText;
        [Header("Scores")]
        [SerializeField]
        Text scoresText;
        [Header("XP")]
        [SerializeField]
        Text xpText;
        
        [SerializeField]
        AudioSource winAudioSource;
        [Header("Buttons")]
        [SerializeField]
        Button menuButton;
        [SerializeField]
        Button restartButton;
        [SerializeField]
        Button nextLevelButton;
        [SerializeField]
        RewardVideoButton doubleRewardButton;
        [SerializeField]
        SceneLoader sceneLoader;

        private LevelData levelData;
        private int currentReward;

        private void Start()
        {
            levelData = GameData.Instance.levelData;

            menuButton.onClick.AddListener(() => { time.Resume(); sceneLoader.Load("menu"); });
            // Each button resumes time before loading, because LevelFinished paused it and the
            // paused state would otherwise carry into the loaded scene.
            restartButton.onClick.AddListener(() => { time.Resume(); sceneLoader.Load(levelData.CurrentLevel.sceneName); });
            nextLevelButton.onClick.AddListener(() =>
            {
                if(levelData.NextLevel != null)
                {
                    time.Resume();
                    // Advancing the index first makes the restart handler load the next level's
                    // scene, since it reads CurrentLevel when it is invoked.
                    levelData.CurrentLevelIndex++;
                    restartButton.onClick.Invoke();
                }
            });

            game.Win += Game_Win;
        }

        private void OnDisable()
        {
            game.Win -= Game_Win;
        }

        private void Game_Win()
        {
            LevelFinished(levelData.CurrentLevel.reward, GetScoresForLevel(levelData.CurrentLevel, time), levelData.CurrentLevel.xpReward);
        }

        /// <summary>
        /// Both parameters are ignored; the result is the global GameState score.
        /// </summary>
        private int GetScoresForLevel(Level currentLevel, GameTimeController time)
        {
            return GameState.instance.Scores;
        }

        /// <summary>
        /// Stores the reward so a later Reward call knows how much to add again.
        /// </summary>
        internal void LevelFinished(int reward = 0, int scores = 0, int xp = 0)
        {
            winMenu.SetActive(true);
            currentReward = reward;

            time.Pause();

            moneyText.text = reward.ToString();
            scoresText.text = scores.ToString();
            if (xpText != null)
                xpText.text = xp.ToString();

            doubleRewardButton.SetReward(Reward);
            // Money is credited here once, so Reward only needs to add the same amount a second
            // time to double it.
            GameData.Instance.moneyData.Money += currentReward;

            winAudioSource.Play();

            nextLevelButton.gameObject.SetActive(levelData.NextLevel != null);

            // The next level is unlocked only when one exists, and the progress is then written
            // through the scene's SaveData.
            levelData.CurrentLevel.opened = true;
            levelData.CurrentLevel.completed = true;
            if(levelData.NextLevel != null)
            {
                levelData.NextLevel.opened = true;
            }

            FindObjectOfType<SaveData>().Save();
        }

        /// <summary>
        /// Called by the rewarded-video button. With a reward of 50 the player gets 50 more, for
        /// 100 in total, the text shows 100, and the button is hidden so it can't be claimed twice.
        /// </summary>
        void Reward()
        {
            GameData.Instance.moneyData.Money += currentReward;
            moneyText.text = (currentReward * 2).ToString();

            doubleRewardButton.gameObject.SetActive(false);
        }
    }
}
