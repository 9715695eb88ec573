/*
 * Lets the player step through the project's quality levels with left and right buttons, wrapping
 * at both ends. The chosen index is saved in PlayerPrefs under "indQual" and defaults to the
 * current quality level. The label shows the level's name, localized by using the name as the text
 * key.
 */
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;

namespace VallaTra.Menu.Settings
{
    public class GraphicSettingsController : MonoBehaviour
    {
        [SerializeField] private Button moveRightButton;
        [SerializeField] private Button moveLeftButton;
        [SerializeField] private Text textCurrentQuailty;

        private string[] namesQualitySettings;

        public int IndexCurrentQuality
        {
            get { return PlayerPrefs.GetInt("indQual", QualitySettings.GetQualityLevel()); }
            set { PlayerPrefs.SetInt("indQual", value); }
        }

        void Start()
        {
            namesQualitySettings = QualitySettings.names;
            // Re-applies the saved index on startup and stores the wrapped result in case the
            // level count changed.
            IndexCurrentQuality = SetQualityLevel(IndexCurrentQuality);
            SetCurrentQualityText(IndexCurrentQuality);

            moveRightButton.onClick.AddListener(() =>
            {
                int incrementedIndex;
                // The unwrapped value is saved briefly, then overwritten with the wrapped one.
                // With six levels, pressing right at 5 gives 6, which wraps to 0.
                IndexCurrentQuality = incrementedIndex = IndexCurrentQuality + 1;
                IndexCurrentQuality = SetQualityLevel(incrementedIndex);
            });

            moveLeftButton.onClick.AddListener(() =>
            {
                int incrementedIndex;
                IndexCurrentQuality = incrementedIndex = IndexCurrentQuality - 1;
                IndexCurrentQuality = SetQualityLevel(incrementedIndex);
            });
        }

        /// <summary>
        /// Wraps one step out of range to the other end; for example, -1 becomes Length - 1.
        /// </summary>
        private int SetQualityLevel(int index)
        {
            if (index >= namesQualitySettings.Length)
            {
                index = 0;
            }
            else if (index < 0)
            {
                index = namesQualitySettings.Length - 1;
            }
            QualitySettings.SetQualityLevel(index);
            SetCurrentQualityText(index);

            return index;
        }

        private void SetCurrentQualityText(int index)
        {
            textCurrentQuailty.text = Singleton<LocalizationService>.Instance.GetTextByKey(namesQualitySettings[index]);
        }
    }
}
