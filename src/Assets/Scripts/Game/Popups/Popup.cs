/*
 * Floating text popup handed out and returned by a PopupController. Show places it, sets its
 * colour and text, and starts a coroutine. The popup faces the controller's camera every frame and
 * holds still for freezeTime. It then rises at speed while fading over time, and finally returns
 * its GameObject through controller.Release.
 */
using UnityEngine;
using System.Collections;

namespace VallaTra.Game
{
    public class Popup : MonoBehaviour
    {
        public float speed;

        GameObject popup;
        public TextMesh textMesh;

        Transform mainCameraTransform;

        private PopupController controller;

        void OnEnable()
        {
            // Falls back to a TextMesh in the children when none is assigned in the inspector.
            if(textMesh == null)
                textMesh = gameObject.GetComponentInChildren<TextMesh>();
        }

        public void Show(PopupController controller, Vector3 position, string text, Color color, float time = 2f, float freezeTime = 0)
        {
            this.controller = controller;
            gameObject.SetActive(true);

            transform.position = position;
            textMesh.color = color;
            textMesh.text = text;

            StartCoroutine(FadeOutSmoothly(time, freezeTime, color));
        }

        IEnumerator FadeOutSmoothly(float time, float freezeTime, Color color)
        {
            float currentTime = 0f;
            var currentColor = color;

            while (currentTime < time + freezeTime)
            {
                transform.LookAt(controller.gameCamera.transform);
                currentTime += Time.deltaTime;
                if(currentTime > freezeTime)
                {
                    transform.Translate(Vector3.up * Time.deltaTime * speed);
                    // Alpha goes linearly from 1 to 0 after the freeze. For example, with time 2
                    // and freezeTime 0.5, at currentTime 1.5 the alpha is 1 − (1.0 / 2) = 0.5.
                    currentColor.a = 1f - Mathf.Clamp01((currentTime - freezeTime) / time);
                    textMesh.color = currentColor;
                }
                yield return null;
            }

            controller.Release(gameObject);
        }
    }
}
