/*
 * Shows a message on a UI text and fades it out over about four seconds. The text is reset to full
 * opacity, its alpha drops by 0.01 every 0.04 seconds, and then the container object is hidden.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class GUITextFadeOut : MonoBehaviour
    {
        [SerializeField] private Text textUI;
        [SerializeField] private GameObject objectToFade;
        
        public void Write(string text)
        {
            objectToFade.SetActive(true);
            textUI.text = text;
            // Stops a fade that is still running, so a new message restarts from full opacity and
            // no earlier coroutine hides it part way through.
            StopAllCoroutines();
            StartCoroutine(FadeOutText());
        }

        private IEnumerator FadeOutText()
        {
            textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1);
            float fadeStep = 0.01f;
            float timeStep = 0.04f;
            // One cached wait is reused on every iteration, so the loop does not allocate each
            // step.
            WaitForSeconds wfs = new WaitForSeconds(timeStep);
            for (float step = 0; step < 1; step+=fadeStep)
            {
                textUI.color = new Color(textUI.color.r, textUI.color.g, textUI.color.b, 1 - step);
                yield return wfs;
            }
            objectToFade.SetActive(false);
        }
    }
}
