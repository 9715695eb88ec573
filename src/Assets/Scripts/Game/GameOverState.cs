/*
 * Shows the game-over screen when GameState raises Lose, freezing time first. Its menu and restart
 * buttons resume time, then load the menu scene or the current level's scene.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using PathologicalGames;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    public class GameOverState : MonoBehaviour
    {
        [SerializeField]
        GameState game;
        [SerializeField]
        Button menuButton;
        [SerializeField]
        Button restartButton;
        [SerializeField]
        SceneLoader sceneLoader;
        [SerializeField]
        GameObject gameOverScreen;
        [SerializeField]
        GameTimeController gameTime;

        private bool active;
        private LevelData levelData;

        private void Awake()
        {
            // Restart reads CurrentLevel at click time, so it reloads whatever level is current
            // then.
            levelData = GameData.Instance.levelData;

            active = false;
            gameOverScreen.SetActive(false);

            menuButton.onClick.AddListener(() => { gameTime.Resume(); sceneLoader.Load("menu"); });
            restartButton.onClick.AddListener(() => { gameTime.Resume(); sceneLoader.Load(levelData.CurrentLevel.sceneName); });

            game.Lose += Game_Lose;
        }

        private void OnDisable()
        {
            game.Lose -= Game_Lose;
        }

        private void Game_Lose()
        {
            gameTime.Pause();
            Activate();
        }

        internal void Activate()
        {
            // The flag is never reset, so repeated Lose events within this scene show the screen
            // only once.
            if (active)
                return;

            gameOverScreen.SetActive(true);
            active = true;
        }
    }
}
