/*
 * Shows a modal panel with localized message text and the info character, and pauses game time
 * while it is open. ShowWithPause wires both close buttons straight to closing.
 * ShowSequenceWithPause treats an array of text keys as pages: each click re-wires the buttons to
 * show the next page, and only the last page's buttons close the panel. Closing waits a frame,
 * resumes time, hides the panel and character, then raises MessageShown. Listeners are cleared
 * before every re-wiring, so each button has one active handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms.Impl;
using VallaTra.Utils;
using VallaTra.Data;

namespace VallaTra.Game
{
    public class GameMessage : MonoBehaviour
    {
        public Action MessageShown;
        
        public GameObject messageObject;
        public Text messageText, shortDescriptionText;
        public Button closeButton, closeButton2;
        [SerializeField] private GameTimeController timeController;
        [SerializeField] private GameObject infoChar;

        private void Awake()
        {
        }
        
        

        private void CloseButtonLogic()
        {
            StartCoroutine(Closing());
        }

        IEnumerator Closing()
        {
            // Waits one frame before resuming; yield return null counts frames, so it still
            // finishes while timeScale is 0.
            yield return null;

            timeController.Resume();

            messageObject.SetActive(false);
            infoChar.SetActive(false);

            // Raised only after time has resumed and the panel is hidden, so subscribers react to
            // a running game.
            MessageShown?.Invoke();
        }

        internal void ShowWithPause(string v, string shortDescripton)
        {
            shortDescriptionText.gameObject.SetActive(true);
            
            // Clearing first drops any page-advance lambdas left by an earlier sequence, so a
            // click can only close.
            closeButton.onClick.RemoveAllListeners();
            closeButton2.onClick.RemoveAllListeners();
            closeButton.onClick.AddListener(CloseButtonLogic);
            closeButton2.onClick.AddListener(CloseButtonLogic);
            
            messageText.text = LocalizationService.Instance.GetTextByKey(v);
            // A null or empty key clears the short description instead of looking it up.
            if (!string.IsNullOrEmpty(shortDescripton))
            {
                shortDescriptionText.text = LocalizationService.Instance.GetTextByKey(shortDescripton);
            }
            else
            {
                shortDescriptionText.text = string.Empty;
            }

            messageObject.SetActive(true);
            
            infoChar.SetActive(true);
            
            timeController.Pause();
        }

        

        /// <summary>
        /// The description entries are localization keys, and startWithIndex must be a valid index;
        /// an empty array throws on the first lookup.
        /// </summary>
        internal void ShowSequenceWithPause(string[] description, string shortDescription, int startWithIndex = 0)
        {
            messageText.text = LocalizationService.Instance.GetTextByKey(description[startWithIndex]);
            
            if (!string.IsNullOrEmpty(shortDescription))
            {
                // Unlike ShowWithPause, the short description is shown as given rather than looked
                // up as a key.
                shortDescriptionText.text = shortDescription;
            }
            else
            {
                shortDescriptionText.text = string.Empty;
            }
            
            messageObject.SetActive(true);
            infoChar.SetActive(true);

            // With three pages, indices 0 and 1 wire the buttons to show the next page, and index
            // 2 wires them to close.
            if(startWithIndex < description.Length - 1)
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton2.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(()=>ShowSequenceWithPause(description, shortDescription, ++startWithIndex));
                closeButton2.onClick.AddListener(()=>ShowSequenceWithPause(description, shortDescription, ++startWithIndex));
            }
            else
            {
                closeButton.onClick.RemoveAllListeners();
                closeButton2.onClick.RemoveAllListeners();
                closeButton.onClick.AddListener(CloseButtonLogic);
                closeButton2.onClick.AddListener(CloseButtonLogic);
            }
            
            // Called again on every page; setting timeScale to 0 repeatedly has no further effect.
            timeController.Pause();
        }
    }
}
