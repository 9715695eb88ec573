/*
 * Base class for pooled pickups. The first Player-tagged trigger contact runs the subclass's
 * Interract and hands the object back to itemController's pool.
 */
using UnityEngine;

namespace VallaTra.Game {
    public abstract class InterractibleItem : MonoBehaviour {
        [ReadOnly]
        public ItemController itemController;

        const string TAG = "Player";

        /// <summary>
        /// Cleared on each enable, so a pooled object can be picked up again after reuse.
        /// </summary>
        bool used = false;

        private void OnEnable() {
            used = false;
        }

        private void OnTriggerEnter(Collider other) {
            // Contains matches any tag that includes "Player", not only an exact match.
            if (other.tag.Contains(TAG) && !used) {
                used = true;
                Interract();
                itemController.ReturnInPull(gameObject);
            }
        }

        protected abstract void Interract();
    }
}
