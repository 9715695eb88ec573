/*
 * Keeps a population of pooled moving objects around the player, using two endless coroutines
 * started in Awake that share the spawnedObjects list. SpawnOneByOne adds an object on each tick
 * while the list is below maxObjectCount. Each new object is placed on the path point nearest to a
 * random ground hit. ReturnInPullIfFarFromPlayer sends objects beyond spawnDestroyRadius back to
 * the pool. Spawned objects keep a reference to this controller and can return themselves through
 * ReturnInPull; subscribers to Spawned get each new object right after it is registered.
 */
using VallaTra.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace VallaTra.Game
{
    public class TrafficController : MonoBehaviour
    {
        /// <summary>
        /// Compared against spawnedObjects.Count on each spawn tick; objects already spawned are
        /// not removed when this is lowered.
        /// </summary>
        public int maxObjectCount;

        /// <summary>
        /// Interval for both coroutines; it is read once when each coroutine starts, so later
        /// changes have no effect.
        /// </summary>
        [SerializeField, Range(0.01f, 50)]
        public float spawnTime;

        [SerializeField, Range(10, 300)]
        public float spawnMinRadius;

        [SerializeField, Range(10, 1000)]
        public float spawnMaxRadius;

        /// <summary>
        /// Only its square, cached in Awake, is used at runtime.
        /// </summary>
        [SerializeField, Range(10, 1000)]
        public float spawnDestroyRadius;

        public PopupController popup;
        public LayerMask carLayerMask;
        public LayerMask raycastMask;



        [SerializeField]
        private string[] movingObjectNames;
        public PathPointSpawner[] spawners;
        private ObjectPoolManager pool;
        private Transform player;

        public event Action<MovingObject> Spawned;

        private List<MovingObject> spawnedObjects;
        private float spawnDestroyRadiusSquare;
        private int layerMaskCached;

        /// <summary>
        /// Radius of the overlap check on carLayerMask around the chosen path point; any
        /// overlapping collider there skips that spawn.
        /// </summary>
        public float dontSpawnIfCloserThen = 20;

        private void Awake()
        {
            pool = ObjectPoolManager.Instance;
            // An object tagged Player must exist when Awake runs, or reading transform throws.
            player = GameObject.FindGameObjectWithTag("Player").transform;
            spawnDestroyRadiusSquare = spawnDestroyRadius * spawnDestroyRadius;
            spawnedObjects = new List<MovingObject>();
            layerMaskCached = carLayerMask.value;

            StartCoroutine(SpawnOneByOne());
            StartCoroutine(ReturnInPullIfFarFromPlayer());
        }

        /// <summary>
        /// Releases at most one far object per tick (the first found in list order), so a large
        /// group leaving range drains one per spawnTime.
        /// </summary>
        private IEnumerator ReturnInPullIfFarFromPlayer()
        {
            WaitForSeconds waitForTime = new WaitForSeconds(spawnTime);
            MovingObject objToDelete = null;

            while (true)
            {
                yield return waitForTime;
                for (int i = 0; i < spawnedObjects.Count; i++)
                {
                    // Squared distances avoid a square root; for example, a 300 radius gives a
                    // 90000 threshold.
                    if (Vector3.SqrMagnitude(spawnedObjects[i].transform.position - player.position) > spawnDestroyRadiusSquare)
                    {
                        objToDelete = spawnedObjects[i];
                        break;
                    }
                }

                if (objToDelete != null)
                {
                    ReturnInPull(objToDelete);
                    objToDelete = null;
                }
            }
        }

        /// <summary>
        /// The object is released to the pool even if it is not in the list, so callers should pass
        /// only pooled objects.
        /// </summary>
        public void ReturnInPull(MovingObject obj)
        {
            if (spawnedObjects.Contains(obj))
            {
                spawnedObjects.Remove(obj);
            }
            ObjectPoolManager.Instance.Release(obj.gameObject);
        }

        private IEnumerator SpawnOneByOne()
        {
            WaitForSeconds waitForTime = new WaitForSeconds(spawnTime);
            while (true)
            {
                yield return waitForTime;

                if (maxObjectCount > spawnedObjects.Count)
                {
                    // Picks a pool key uniformly; every name must match a pool key known to
                    // ObjectPoolManager.
                    string key = movingObjectNames[UnityEngine.Random.Range(0, movingObjectNames.Length)];
                    Spawn(key);
                }
            }
        }


        /// <summary>
        /// A spawn attempt can end without an object if no ground is hit or the target point is
        /// occupied; it is then simply retried on the next tick.
        /// </summary>
        private void Spawn(string movingObjName)
        {
            Vector3? pos = FindPositionForSpawn(movingObjName);
            if (pos == null)
            {
                return;
            }
            Transform transformToSet = GetStartTransformForMovingObj(spawners, pos.Value);
            // The check is at the snapped path point, not the raw ground hit, because that is
            // where the object ends up.
            if (Physics.CheckSphere(transformToSet.position, dontSpawnIfCloserThen, layerMaskCached))
            {
                return;
            }
            
            // The object is acquired at the ground hit, then moved to the path point; a
            // NavMeshAgent is warped so it does not keep its old navmesh position.
            var obj = ObjectPoolManager.Instance.Acquire(movingObjName, (Vector3)pos,Quaternion.identity).GetComponent<MovingObject>();
            spawnedObjects.Add(obj);
            Spawned?.Invoke(obj);

            obj.transform.position = transformToSet.transform.position;
            obj.transform.rotation = transformToSet.transform.rotation;
            if (obj.GetComponent<NavMeshAgent>() != null)
            {
                obj.GetComponent<NavMeshAgent>().Warp(transformToSet.transform.position);
            }

            obj.controller = this;
            // The starting path point becomes the first target; a Point component is looked up on
            // it.
            obj.target = transformToSet.GetComponent<Point>();
        }

        /// <summary>
        /// Needs at least one spawner, and the chosen spawner needs at least one point, since index
        /// 0 seeds both searches.
        /// </summary>
        private Transform GetStartTransformForMovingObj(PathPointSpawner[] spawners, Vector3 objTransformPos)
        {
            PathPointSpawner closiestSpawner = spawners[0];
            float closiestSpawnerDistance = Vector3.Distance(spawners[0].transform.position, objTransformPos);

            for (int j = 0; j < spawners.Length; j++)
            {
                float dist = Vector3.Distance(spawners[j].transform.position, objTransformPos);
                if (dist < closiestSpawnerDistance)
                {
                    closiestSpawner = spawners[j];
                    closiestSpawnerDistance = dist;
                }
            }
            return GetClosiestPoint(closiestSpawner, objTransformPos);
        }

        private Transform GetClosiestPoint(PathPointSpawner closiestSpawner, Vector3 objTransformPos)
        {
            Transform closiestPoint = closiestSpawner.objects[0];
            float smallestDistance = Vector3.Distance(closiestSpawner.objects[0].position, objTransformPos);

            for (int j = 0; j < closiestSpawner.objects.Count; j++)
            {
                float dist = Vector3.Distance(closiestSpawner.objects[j].position, objTransformPos);
                if (dist < smallestDistance)
                {
                    closiestPoint = closiestSpawner.objects[j];
                    smallestDistance = dist;
                }
            }

            return closiestPoint;
        }

        /// <summary>
        /// Tries up to 50 random spots and returns null if none works.
        /// </summary>
        private Vector3? FindPositionForSpawn(string movingObjName)
        {
            int iterationsMax = 50;
            for (int i = 0; i < iterationsMax; i++)
            {
                // Sample in a disk of radius spawnMaxRadius, cast from 500 units above the player.
                // With spawnMaxRadius 200 and spawnMinRadius 50, a sample of (30, 40) lies exactly
                // 50 away horizontally and is kept.
                Vector2 point = UnityEngine.Random.insideUnitCircle * spawnMaxRadius;
                Vector3 spawnPos = new Vector3(point.x, 500, point.y) + player.position;

                if (Vector3.Distance(new Vector3(spawnPos.x,0,spawnPos.z), new Vector3(player.position.x, 0, player.position.z)) < spawnMinRadius)
                {
                    continue;
                }

                RaycastHit rch = new RaycastHit();
                // The ray covers 500 above to 1000 below the player's height and hits only
                // raycastMask layers.
                Physics.Raycast(new Ray(spawnPos, -Vector3.up), out rch, 1500, raycastMask);
                if (rch.collider != null)
                {
                    return rch.point;
                }
            }
            return null;
        }

        /// <summary>
        /// player is set only in Awake, so the spheres appear only in play mode.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (player == null)
            {
                return;
            }
            Gizmos.color = new Color(1, 0, 0, 0.3f);
            Gizmos.DrawSphere(player.transform.position, spawnMaxRadius);
            Gizmos.DrawSphere(player.transform.position, spawnMinRadius);
            Gizmos.DrawSphere(player.transform.position, spawnDestroyRadius);
        }
    }
}
