/*
 * Turns each score event into a combo. Hits that arrive within comboCooldown seconds of the
 * previous one raise a multiplier, and the points are multiplied by it before being added to the
 * game total. Every hit refreshes the total with a green flash tween and shows the combo count. It
 * also restarts a coroutine that fades the combo display and hides it once the cooldown has
 * elapsed. The handler is attached to GameState.ScoresChanged in Start and removed in OnDestroy.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game {
    public class GUIComboCounter : MonoBehaviour {
        [SerializeField]
        private Text totalScores;
        [SerializeField]
        private Text comboTextStatic;
        [SerializeField]
        private float comboCooldown;

        [SerializeField]
        private Text comboText;
        [SerializeField]
        private GameObject comboHitGameobject;
        [SerializeField]
        private Image comboHitImage;

        /// <summary>
        /// Holds the Time.time of the previous hit. Start sets it, so the first hit is timed from
        /// scene start.
        /// </summary>
        float lastTimeScoresAdded;
        int comboCount;
        /// <summary>
        /// Set on each hit and cleared when a fade begins. The fade loop ends early if it finds the
        /// flag set.
        /// </summary>
        bool newScoreAdding;
        private Color totalScoresStartColor;

        public int ComboCount {
            get { return comboCount; }
        }

        private void Start() {
            newScoreAdding = false;
            comboCount = 0;
            totalScoresStartColor = totalScores.color;
            ChangeScores();
            comboText.text = string.Empty;
            comboHitGameobject.SetActive(false);
            lastTimeScoresAdded = Time.time;
            GameState.instance.ScoresChanged += ChangeComboCounter;
        }

        private void ChangeScores() {
            totalScores.text = GameState.instance.Scores.ToString();
            totalScores.DOColor(Color.green, 0.4f).OnComplete(() => { totalScores.DOColor(totalScoresStartColor, 0.2f); });
        }

        private void OnDestroy() {
            GameState.instance.ScoresChanged -= ChangeComboCounter;
        }

        private void ChangeComboCounter(int scores) {
            newScoreAdding = true;
            float time = Time.time;
            var timeBetweenItems = time - lastTimeScoresAdded;
            lastTimeScoresAdded = Time.time;
            // With a 2 s cooldown, hits at 0.0, 1.5 and 3.0 s give counts 1, 2 and 3, and a fourth
            // hit at 6.0 s resets the count to 1.
            if (timeBetweenItems > comboCooldown) {
                comboCount = 1;
            }
            else {
                comboCount++;
            }

            // The event carries the base points, and the total receives base times combo. For
            // example, 10 points at combo 3 adds 30.
            GameState.instance.Scores += comboCount * scores;

            ChangeScores();
            comboHitGameobject.SetActive(true);
            comboText.text = comboCount.ToString();
            // Stopping the running fade first leaves at most one fade active, so every hit brings
            // the display back to full opacity.
            StopAllCoroutines();
            StartCoroutine(FadeOutComboInfo());
        }

        private IEnumerator FadeOutComboInfo() {
            newScoreAdding = false;
            comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1);
            comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1);
            comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1);

            float timeForStep = 0.05f;
            var wfs = new WaitForSeconds(timeForStep);
            // Alpha is 1 minus the elapsed seconds, so it reaches zero after about one second.
            // With a 0.5 s cooldown, the loop ends near half opacity and the object is then simply
            // deactivated.
            for (float step = 0; step < comboCooldown; step += timeForStep) {
                comboHitImage.color = new Color(comboHitImage.color.r, comboHitImage.color.g, comboHitImage.color.b, 1f - step);
                comboText.color = new Color(comboText.color.r, comboText.color.g, comboText.color.b, 1f - step);
                comboTextStatic.color = new Color(comboTextStatic.color.r, comboTextStatic.color.g, comboTextStatic.color.b, 1f - step);
                if (newScoreAdding) {
                    break;
                }

                yield return wfs;
            }

            comboHitGameobject.SetActive(false);
        }
    }
}
