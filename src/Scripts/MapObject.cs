/*
 * Keeps a map marker over its target. Once per real-time second it moves 50 units above the target
 * and copies only the target's yaw.
 */
using System.Collections;
using UnityEngine;

namespace VallaTra.Game
{
    public class MapObject : MonoBehaviour
    {
        public Transform target;

        private void Start()
        {
            StartCoroutine(FollowCr());
        }

        private IEnumerator FollowCr()
        {
            // Allocated once and reused each loop. Real-time waiting keeps the marker moving even
            // when the time scale is zero.
            var wfsr = new WaitForSecondsRealtime(1f);
            while (true)
            {
                transform.position = target.position + Vector3.up * 50f;
                transform.rotation = Quaternion.Euler(0, target.rotation.eulerAngles.y, 0);
                yield return wfsr;
            }
        }
    }
}
