/*
 * Links to the next and previous points, so points can form a chain walked in either direction.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class Point : MonoBehaviour
    {
        public Point nextPoint;
        public Point previousPoint;
    }
}
