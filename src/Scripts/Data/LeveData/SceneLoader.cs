/*
 * Shows a loading object and loads a scene asynchronously, copying the load progress into a fill
 * image every frame. Load starts the operation and a coroutine that polls it until it is done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace VallaTra.Data.Levels
{
    public class SceneLoader : MonoBehaviour
    {
        [Header("Loading refs")]
        [SerializeField] private GameObject loading;
        [SerializeField] private Image loadingProgress;
        [SerializeField] private Image image;

        private AsyncOperation asyncLevelLoad;

        public void Load(string sceneName)
        {
            loading.SetActive(true);
            asyncLevelLoad = SceneManager.LoadSceneAsync(sceneName);
            StartCoroutine(LoadingProcess(asyncLevelLoad));
        }

        IEnumerator LoadingProcess(AsyncOperation asyncLevelLoad)
        {
            while (!asyncLevelLoad.isDone)
            {
                // When isDone turns true the loop exits without a final update, so the bar keeps
                // the last value it read.
                loadingProgress.fillAmount = asyncLevelLoad.progress;
                yield return null;
            }
        }
    }
}
