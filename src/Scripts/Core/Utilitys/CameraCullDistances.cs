/*
 * Copies the inspector array into the attached camera's per-layer cull distances when it starts.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class CameraCullDistances : MonoBehaviour
    {
        [SerializeField] private float[] distances;
        void Start()
        {
            GetComponent<Camera>().layerCullDistances = distances;
        }
    }
}
