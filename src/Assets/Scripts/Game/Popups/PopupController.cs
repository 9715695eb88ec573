/*
 * Spawns floating text popups from the object pool at world positions. It keeps track of them
 * until each one is released back to the pool.
 */
using PathologicalGames;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class PopupController : MonoBehaviour
    {
        List<GameObject> popups;
        public Camera gameCamera;

        void Start()
        {
            // The list is created in Start, so Show or Release before Start finds it null.
            popups = new List<GameObject>();
        }

        public void Show(Vector3 position, string text, Color color, float time = 2f, float freezeTime = 0f)
        {
            var clone = ObjectPoolManager.Instance.Acquire(goPrefabPath:"Popup");
            // Passes itself so the popup can hand itself back through Release.
            clone.GetComponent<Popup>().Show(this, position, text, color, time, freezeTime);
            popups.Add(clone);
        }

        public void Release(GameObject gameobj)
        {
            // An untracked object is still returned to the pool.
            if (popups.Contains(gameobj))
            {
                popups.Remove(gameobj);
            }

            ObjectPoolManager.Instance.Release(gameobj);
        }
    }
}
