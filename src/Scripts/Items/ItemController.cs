/*
 * Keeps a population of pooled pickups around the player. One coroutine spawns a random key from
 * bots every spawnTime seconds while fewer than maxCount are live. Another returns objects that
 * stray beyond spawnDestroyRadius to ObjectPoolManager. Spawn points are random positions in a
 * ring around the player, found by casting rays down onto the mask layers. Both coroutines and
 * ReturnInPull edit spawnedObjects. Each spawned item gets a reference back to this controller,
 * and ObjectSpawned lets other code react to new spawns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game {
    public class ItemController : MonoBehaviour {
        public string[] bots;
        [SerializeField] private int maxCount;
        [Range(0.01f, 50f)] public float spawnTime;
        [Range(10, 300)] public float spawnMinRadius;
        [Range(10, 1000)] public float spawnMaxRadius;
        [Range(10, 1000)] public float spawnDestroyRadius;
        [SerializeField] LayerMask mask;

        public Action<GameObject> ObjectSpawned;
        Transform playerTr;
        [ReadOnly]
        public Player player;
        public PopupController popup;
        List<GameObject> spawnedObjects;

        float heightOfSpawnRaycast;
        float spawnDestroyRadiusSquare;

        public void Start() {
            spawnedObjects = new List<GameObject>();
            playerTr = GameObject.FindGameObjectWithTag("Player").transform;
            if (player == null) {
                player = playerTr.gameObject.GetComponent<Player>();
            }
            // Rays start 1000 units above the player's height at Start, which stays fixed
            // afterward. Since rays reach 1500 units down, ground more than 500 units below that
            // starting height is never hit.
            heightOfSpawnRaycast = playerTr.position.y + 1000;
            // Comparing squared distances avoids a square root on each check. For example, a 200
            // radius is compared against 40000.
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        /// <summary>
        /// Only objects this controller tracks are released, so a second call for the same object
        /// does nothing.
        /// </summary>
        public void ReturnInPull(GameObject objToDelete) {
            if (spawnedObjects.Contains(objToDelete)) {
                spawnedObjects.Remove(objToDelete);
                ObjectPoolManager.Instance.Release(objToDelete);
            }
        }

        private IEnumerator ReturnInPullIfFarFromPlayer() {
            var waitForTime = new WaitForSeconds(spawnTime);
            GameObject objToDelete = null;
            while (true) {
                yield return waitForTime;
                // At most one distant object is released per interval, the first one found in list
                // order. Several distant objects are cleared over successive ticks.
                for (int i = 0; i < spawnedObjects.Count; i++) {
                    if (Vector3.SqrMagnitude(spawnedObjects[i].transform.position - playerTr.position) > spawnDestroyRadiusSquare) {
                        objToDelete = spawnedObjects[i];
                        break;
                    }
                }
                if (objToDelete != null) {
                    spawnedObjects.Remove(objToDelete);
                    ObjectPoolManager.Instance.Release(objToDelete);
                    objToDelete = null;
                }
            }
        }

        private IEnumerator SpawnOneByOne() {
            var waitForTime = new WaitForSeconds(spawnTime);
            while (true) {
                yield return waitForTime;
                // bots needs at least one entry. Range(0, Length) excludes Length, so every key is
                // equally likely.
                string randomKey = bots[UnityEngine.Random.Range(0, bots.Length)];
                if (spawnedObjects.Count < maxCount) {
                    Spawn(randomKey);
                }
            }
        }

        private void Spawn(string key) {
            var pointNullable = FindPositionForSpawn();
            if (!pointNullable.HasValue) {
                return;
            }
            GameObject objSpawned = ObjectPoolManager.Instance.Acquire(key, pointNullable.Value, Quaternion.identity);
            objSpawned.GetComponent<InterractibleItem>().itemController = this;
            // This check keeps each instance listed only once, even if the pool hands back one
            // that is already tracked.
            if (!spawnedObjects.Contains(objSpawned)) {
                spawnedObjects.Add(objSpawned);
            }

            ObjectSpawned?.Invoke(objSpawned);
        }

        /// <summary>
        /// Makes up to 50 tries. Each picks a random point in a disc of spawnMaxRadius around the
        /// player and rejects it if it lies within spawnMinRadius horizontally. Otherwise a ray is
        /// cast straight down, and its hit point is returned. Null means every try failed, and
        /// Spawn then skips this tick.
        /// </summary>
        private Vector3? FindPositionForSpawn() {
            float iCount = 50;
            for (int i = 0; i < iCount; i++) {
                var r2 = UnityEngine.Random.insideUnitCircle * spawnMaxRadius;
                var randomPosition = new Vector3(r2.x + playerTr.position.x, heightOfSpawnRaycast, r2.y + playerTr.position.z);
                // With a min radius of 10 and a max of 100, a sample landing 8 units from the
                // player is discarded and another is tried.
                if (Vector3.Distance(new Vector3(randomPosition.x, 0, randomPosition.z), new Vector3(playerTr.transform.position.x, 0, playerTr.transform.position.z)) < spawnMinRadius) {
                    continue;
                }

                RaycastHit hit = new RaycastHit();
                Physics.Raycast(new Ray(randomPosition, -Vector3.up), out hit, 1500, mask);
                if (hit.collider != null) {
                    return hit.point;
                }
            }
            return null;
        }

        /// <summary>
        /// The gizmos appear only after Start has found the player, which means only in play mode.
        /// </summary>
        private void OnDrawGizmosSelected() {
            if (playerTr == null) {
                return;
            }
            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawSphere(playerTr.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(playerTr.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(playerTr.transform.position, spawnDestroyRadius);
        }
    }
}
