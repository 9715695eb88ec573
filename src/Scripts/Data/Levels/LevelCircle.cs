/*
 * Checkpoint ring. When an object whose tag contains "Player" enters its trigger, it reveals the
 * next ring and hides itself. If it is marked as the last ring, it first reports the level as
 * finished to GameState.
 */
using VallaTra.Game;
using UnityEngine;

namespace VallaTra.Data.Levels
{
    public class LevelCircle : MonoBehaviour
    {
        [SerializeField] private bool lastCircle;
        [SerializeField] private GameObject nextCircle;

        private const string TAG = "Player";

        private void OnTriggerEnter(Collider other)
        {
            // Contains means any tag that includes "Player" also matches.
            if (other.tag.Contains(TAG))
            {
                if (lastCircle)
                {
                    GameState.instance.LevelFinished();
                }

                // An unassigned next ring is skipped; the last ring usually has none.
                if (nextCircle)
                {
                    nextCircle.SetActive(true);
                }
                
                gameObject.SetActive(false);
            }
        }
    }
}
