/*
 * Builds the level-select menu from the shared level list. Each button gets its enabled state and
 * tint from the level at the same slot. A click stores that slot in the shared level data and
 * loads the level's scene, and later scenes read the slot back through CurrentLevelIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;

namespace VallaTra.Data.Levels
{
    public class LevelController : MonoBehaviour
    {
        [SerializeField] private Button[] startLevelButtons;
        [SerializeField] private SceneLoader sceneLoader;
        private LevelData levelData;

        private void Start()
        {
            levelData = Singleton<GameData>.Instance.levelData;

            for (int i = 0; i < startLevelButtons.Length; i++)
            {
                // Buttons past the end of the level list stay disabled and are drawn at half
                // alpha.
                if (i < levelData.Count)
                {
                    startLevelButtons[i].interactable = levelData[i].opened;

                    startLevelButtons[i].gameObject.GetComponent<Image>().color = Color.white;
                    startLevelButtons[i].gameObject.GetComponentInChildren<Text>().color = Color.white;
                }
                else
                {
                    startLevelButtons[i].interactable = false;

                    startLevelButtons[i].gameObject.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
                    startLevelButtons[i].gameObject.GetComponentInChildren<Text>().color = new Color(1, 1, 1, 0.5f);
                }

                // Clearing first drops any listeners already on the button, so a click runs only
                // this handler.
                startLevelButtons[i].onClick.RemoveAllListeners();
                // This is a per-iteration copy. A lambda capturing the for-loop variable would see
                // its final value on every button.
                var index = i;
                startLevelButtons[i].onClick.AddListener(() =>
                {
                    levelData.CurrentLevelIndex = index;
                    sceneLoader.Load(levelData.CurrentLevel.sceneName);
                });
            }
        }
    }
}
