/*
 * Handles a prop that the player knocks around. Interract makes sure a Rigidbody exists and pushes
 * the prop away from the hitter with an impulse. It awards score and spawns a pooled effect only
 * on the first hit. Each hit starts a ResetObject coroutine that, five seconds later, releases the
 * effect and removes the Rigidbody again.
 */
using System.Collections;
using VallaTra.Sound;
using VallaTra.Utils;
using UnityEngine;

namespace VallaTra.Game {
    public class Destructible : MonoBehaviour {
        [SerializeField]
        private string fxName;
        Rigidbody rb;
        /// <summary>
        /// Set on the first hit and never cleared, so score and effect happen once per instance.
        /// </summary>
        bool destroyed;
        static string[] Sounds = {"hit1", "hit2", "hit3", "hit4"};

        public void Interract(Vector3 destroyerPosition, float force) {
            if (rb == null) {
                rb = gameObject.GetComponent<Rigidbody>();
            }

            // The Rigidbody gets a mass of 50 only when this component has to add it.
            if (rb == null) {
                rb = gameObject.AddComponent<Rigidbody>();
                rb.mass = 50;
            }

            if (!destroyed) {
                destroyed = true;
                GameState.instance.AddScores(5);

                // An effect is spawned only when fxName differs from the empty string.
                if (fxName != string.Empty) {
                    var fx = ObjectPoolManager.Instance.Acquire(fxName, transform.position, Quaternion.identity);
                    StartCoroutine(ResetObject(5, fx));
                }
            }
            else {
                StartCoroutine(ResetObject(5, null));
            }

            Singleton<SoundController>.Instance.Play(Sounds[UnityEngine.Random.Range(0, Sounds.Length)],
                UnityEngine.Random.Range(0.8f, 1.2f), UnityEngine.Random.Range(0.8f, 1.2f));
            // The push points from the hitter toward a spot 2 units above the prop. With the prop
            // at (0,0,0) and the hitter at (0,2,-2), the direction is (0,0,2), normalized to
            // (0,0,1), so the prop slides straight away.
            rb.AddForce((transform.position + Vector3.up * 2 - destroyerPosition).normalized * force,
                ForceMode.Impulse);
        }

        /// <summary>
        /// Removes only the Rigidbody component, not the prop, so a later hit takes the add path
        /// again.
        /// </summary>
        private IEnumerator ResetObject(float time, GameObject fx) {
            yield return new WaitForSeconds(time);
            if (fx != null) {
                ObjectPoolManager.Instance.Release(fx);
            }

            if (rb != null) {
                Destroy(rb);
            }
        }
    }
}
