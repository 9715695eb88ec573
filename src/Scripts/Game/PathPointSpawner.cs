/*
 * Holds a list of transforms set in the inspector and has no behaviour of its own.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class PathPointSpawner : MonoBehaviour
    {
        public List<Transform> objects;
    }
}
