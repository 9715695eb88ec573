/*
 * Toggles an in-game map. The map object and its render camera are always shown or hidden
 * together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Game
{
    public class MapController : MonoBehaviour
    {
        [SerializeField]
        private Camera renderCamera;
        [Header("Open-Close refs")]
        [SerializeField] GameObject mapGameobject;
        [SerializeField] Button openButton;
        [SerializeField] Button closeButton;
        [SerializeField]
        GameTimeController time;
        // Start is called before the first frame update
        void Start()
        {
            // Hides the map at start, so the camera renders nothing until the open button is
            // pressed.
            EnableMap(false);
            // Opening pauses game time and closing resumes it, so both buttons must stay wired as
            // a pair.
            openButton.onClick.AddListener(()=>{EnableMap(true); time.Pause();});
            closeButton.onClick.AddListener(()=>{EnableMap(false); time.Resume();});
        }

        private void EnableMap(bool enable)
        {
            mapGameobject.SetActive(enable);
            // Disabling the camera stops it rendering while the map is closed.
            renderCamera.enabled = enable;
        }
    }
}
