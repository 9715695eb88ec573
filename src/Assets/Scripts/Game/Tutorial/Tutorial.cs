/*
 * Runs a scripted in-game tutorial as one coroutine. After a one-second delay it shows eight steps
 * in order. Each step shows a message through GameMessage, highlights the matching gesture object
 * and waits for a condition. The conditions are joystick movement, Fire1, Jump, four presses of
 * the next-step button, and finally a gain in score, after which the level is finished through
 * GameState.
 */
using System.Collections;
using VallaTra.Game;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace VallaTra.Game
{
    public class Tutorial : MonoBehaviour
    {
        public GameMessage message;

        [Header("message texts")]
        public string moveJoystickStr;
        public string moveJoystickStrShort;

        public string attackStr;
        public string attackStrShort;

        public string jumpStr;
        public string jumpStrShort;

        public string lifeStr;
        public string lifeStrShort;

        public string moneyStr;
        public string moneyStrShort;

        public string upgradeStr;
        public string upgradeStrShort;

        public string mapStr;
        public string mapStrShort;

        public string scoreStr;
        public string scoreStrShort;

        public GameObject[] setActiveGestures;

        public Transform joystickDragGesture;

        public Button nextStepButton;

        public void StartTutorial()
        {
            StartCoroutine(StartTutorial(1f));
        }
        
        IEnumerator StartTutorial(float delay)
        {
            yield return new WaitForSeconds(delay);
            
            // Step 1 waits until the joystick's drag gesture has moved a total distance of 25
            // units.
            message.ShowWithPause(moveJoystickStr, moveJoystickStrShort);
            SetActiveAndInactiveElements(1);

            float joystickDistanceCovered = 0;
            float joystickDistanceToCover = 25f;

            var joycurrentPos = joystickDragGesture.position;
            var joyLastPos = joystickDragGesture.position;

            while (joystickDistanceCovered < joystickDistanceToCover)
            {
                joycurrentPos = joystickDragGesture.position;

                // Distance is summed frame by frame, so back-and-forth motion counts too, not only
                // the net displacement.
                joystickDistanceCovered += Vector3.Distance(joycurrentPos,joyLastPos);
                joyLastPos = joycurrentPos;

                yield return null;
            }



            yield return new WaitForSeconds(1f);

            message.ShowWithPause(attackStr, attackStrShort);
            SetActiveAndInactiveElements(2);

            // GetButtonDown is true only in the frame of the press, so the check runs every frame
            // to catch it.
            while (!CrossPlatformInputManager.GetButtonDown("Fire1"))
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            message.ShowWithPause(jumpStr, jumpStrShort);
            SetActiveAndInactiveElements(3);

            while (!CrossPlatformInputManager.GetButtonDown("Jump"))
            {
                yield return null;
            }

            yield return new WaitForSeconds(1f);

            message.ShowWithPause(lifeStr, lifeStrShort);
            SetActiveAndInactiveElements(4);
            
            // This local is captured by the button listener. Steps 4 to 7 reset it to false before
            // each wait, so the single listener registered here serves all four steps.
            bool clicked = false;
            
            nextStepButton.gameObject.SetActive(true);
            // Clears earlier listeners so a single press can't fire several stacked handlers.
            nextStepButton.onClick.RemoveAllListeners();
            nextStepButton.onClick.AddListener(() => 
            { 
                clicked = true; 
                nextStepButton.gameObject.SetActive(false);
            });

            yield return new WaitUntil(() => clicked == true);

            yield return new WaitForSeconds(1f);

            message.ShowWithPause(moneyStr, moneyStrShort);
            SetActiveAndInactiveElements(5);

            clicked = false;

            nextStepButton.gameObject.SetActive(true);

            yield return new WaitUntil(() => clicked == true);

            yield return new WaitForSeconds(1f);
            
            message.ShowWithPause(upgradeStr, upgradeStrShort);
            SetActiveAndInactiveElements(6);

            clicked = false;

            nextStepButton.gameObject.SetActive(true);

            yield return new WaitUntil(() => clicked == true);
            
            yield return new WaitForSeconds(1f);

            message.ShowWithPause(mapStr, mapStrShort);
            SetActiveAndInactiveElements(7);

            clicked = false;

            nextStepButton.gameObject.SetActive(true);

            yield return new WaitUntil(() => clicked == true);
            
            yield return new WaitForSeconds(1f);

            message.ShowWithPause(scoreStr, scoreStrShort);
            // The final highlight is flagged to hide itself once its pulse tween ends, instead of
            // staying on screen.
            SetActiveAndInactiveElements(8, true);

            var curScore = GameState.instance.Scores;
            
            // The baseline score is captured when the step starts, and the player must gain more
            // than 150 points. Starting at 40 needs 191.
            yield return new WaitUntil(() => GameState.instance.Scores > curScore + 150);

            yield return new WaitForSeconds(1f);

            GameState.instance.LevelFinished();
        }


        /// <summary>
        /// Hides every non-null gesture object and then shows only the one for this step. stepNum
        /// is 1-based, so step 1 uses index 0 and must be between 1 and the array length. It pulses
        /// that object's scale to 1.1 with five elastic loops.
        /// </summary>
        void SetActiveAndInactiveElements(int stepNum, bool disableAfterTween = false)
        {
            for (int i = 0; i < setActiveGestures.Length; i++)
            {
                if (setActiveGestures[i] != null)
                    setActiveGestures[i].SetActive(false);
            }

            var stepGO = setActiveGestures[stepNum - 1];
            // A null slot in the array is skipped here, so a step can have no highlight.
            if(stepGO)
            {
                stepGO.SetActive(true);

                if (disableAfterTween == false)
                {
                    var setter = new TweenParams().SetLoops(5).SetEase(Ease.OutElastic);
                    stepGO.transform.DOScaleX(1.1f, 1f).SetAs(setter);
                    stepGO.transform.DOScaleY(1.1f, 1f).SetAs(setter);
                }
                else
                {
                    var setter = new TweenParams().SetLoops(5).SetEase(Ease.OutElastic);
                    stepGO.transform.DOScaleX(1.1f, 1f).SetAs(setter);
                    // The hide is attached to the Y tween only; both tweens share the same
                    // duration and loops, so they end together.
                    stepGO.transform.DOScaleY(1.1f, 1f).SetAs(setter).OnComplete(() => stepGO.SetActive(false));
                }
            }

        }
    }
}
