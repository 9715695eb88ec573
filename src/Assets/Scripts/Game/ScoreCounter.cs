/*
 * Returns a score of zero on every call and keeps no state.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class ScoreCounter : MonoBehaviour
    {
        public int GetCurrentScores()
        {
            return 0;
        }
    }
}
