/*
 * Reuses game objects instantiated from Resources prefabs. Acquire pops an idle object stacked
 * under the same path, or instantiates a new one and records its path, then places and activates
 * it. Release deactivates an object the pool made and pushes it onto the stack for its path. The
 * two dictionaries are the shared state: prefabPaths marks which objects came from the pool, and
 * released holds the idle ones per path.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VallaTra.Game
{
    public class ObjectPoolManager : MonoBehaviour
    {
        private static ObjectPoolManager instance;

        private readonly Dictionary<string, Stack<GameObject>> released = new Dictionary<string, Stack<GameObject>>();
        private readonly Dictionary<GameObject, string> prefabPaths = new Dictionary<GameObject, string>();

        /// <summary>
        /// Searches the scene first and creates a new manager object only when none is found. The
        /// result is cached for later calls.
        /// </summary>
        public static ObjectPoolManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<ObjectPoolManager>();
                }

                if (instance == null)
                {
                    instance = new GameObject("ObjectPoolManager").AddComponent<ObjectPoolManager>();
                }

                return instance;
            }
        }

        public GameObject Acquire(string goPrefabPath, Vector3 position = default(Vector3), Quaternion? rotation = null)
        {
            GameObject go = null;
            Stack<GameObject> stack;
            if (released.TryGetValue(goPrefabPath, out stack))
            {
                // Stacked entries that compare equal to null, as destroyed objects do, are dropped
                // until a live one turns up or the stack is empty.
                while (go == null && stack.Count > 0)
                {
                    go = stack.Pop();
                }
            }

            if (go == null)
            {
                go = Instantiate(Resources.Load<GameObject>(goPrefabPath));
                // Only objects created here get an entry, and the entry is kept when the object is
                // reused, so each later Release can find its path.
                prefabPaths[go] = goPrefabPath;
            }

            go.transform.position = position;
            // A null rotation becomes identity and position defaults to the origin, so a reused
            // object never keeps its old placement.
            go.transform.rotation = rotation ?? Quaternion.identity;
            go.SetActive(true);
            return go;
        }

        public void Release(GameObject go)
        {
            string path;
            // An inactive object counts as already released, so releasing it twice does not push
            // it twice. An object the pool did not create is ignored.
            if (!go.activeSelf || !prefabPaths.TryGetValue(go, out path))
            {
                return;
            }

            go.SetActive(false);
            if (!released.ContainsKey(path))
            {
                released[path] = new Stack<GameObject>();
            }

            released[path].Push(go);
        }
    }
}
