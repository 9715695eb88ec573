/*
 * Wires the in-game pause menu. The open button shows the pause screen and stops time, and either
 * continue button hides the screen and resumes. The menu button resumes time before loading the
 * menu scene, and restart loads the current level's scene. All listeners are added once in Awake.
 */
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Data;
using PathologicalGames;
using VallaTra.Data.Levels;

namespace VallaTra.Game
{
    public class PauseState : MonoBehaviour
    {
        [SerializeField]
        Button openPauseMenuButton;
        [SerializeField]
        Button menuButton;
        [SerializeField]
        Button restartButton;
        [SerializeField]
        Button continueButton;
        [SerializeField]
        Button continueButton2;
        [SerializeField]
        SceneLoader sceneLoader;
        [SerializeField]
        GameObject gamePauseScreen;
        [SerializeField]
        GameTimeController timeController;

        private bool active;
        private LevelData levelData;

        private void Awake()
        {
            // levelData is cached here, but restart reads CurrentLevel only when clicked.
            levelData = GameData.Instance.levelData;

            active = false;
            gamePauseScreen.SetActive(false);

            // Pause and resume go through the shared GameTimeController, which sets the global
            // time scale.
            openPauseMenuButton.onClick.AddListener(() => { gamePauseScreen.SetActive(true); timeController.Pause(); });
            continueButton.onClick.AddListener(() => { gamePauseScreen.SetActive(false); timeController.Resume(); });
            continueButton2.onClick.AddListener(() => { gamePauseScreen.SetActive(false); timeController.Resume(); });
            menuButton.onClick.AddListener(() => { timeController.Resume(); sceneLoader.Load("menu"); });
            // Restart loads the scene without calling Resume, unlike the menu button.
            restartButton.onClick.AddListener(() => { sceneLoader.Load(levelData.CurrentLevel.sceneName); });
        }
    }
}
