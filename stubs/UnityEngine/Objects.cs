// Stand-in for Unity's object model (UnityEngine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// ScriptableObject): destroyed objects compare equal to null, components are found by class or interface, and the
// lifecycle messages are sent by the Host (Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        /// <summary>
        /// Gives the bare name. Unity's Object.ToString adds the type in brackets after the name.
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Host.ScheduleDestroy(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // A child marks its whole root object here. Unity only accepts root objects and
                // logs a warning for any other.
                go.transform.root.gameObject.keptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var c in Host.FindAll<T>())
            {
                return c;
            }

            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => new List<T>(Host.FindAll<T>()).ToArray();

        public static T Instantiate<T>(T original) where T : Object => Host.Instantiate(original, null, true);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            Host.Instantiate(original, parent, worldPositionStays);
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keptOnLoad, self = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Host.Register(this);
            var t = new Transform();
            Attach(t);
            transform = t;
        }

        public Transform transform { get; }
        /// <summary>
        /// Any string is accepted here. Unity throws when code sets a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public GameObject gameObject => this;
        public bool activeSelf => self;

        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal bool InScene => !destroyed && !transform.root.gameObject.isAsset;

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (self == value)
            {
                return;
            }

            var was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy && InScene && !Host.building)
            {
                if (value)
                {
                    Host.Activate(this);
                }
                else
                {
                    Host.Deactivate(this);
                }
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), true);
            Attach(c);
            Host.Added(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T found && !c.destroyed)
                {
                    return found;
                }
            }

            return default;
        }

        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            if (found != null)
            {
                return found;
            }

            foreach (var child in transform.children)
            {
                if (child.gameObject.activeSelf && (found = child.gameObject.GetComponentInChildren<T>()) != null)
                {
                    return found;
                }
            }

            return default;
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return default;
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Host.LiveObjects())
            {
                if (go.tag == tag)
                {
                    return go;
                }
            }

            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started, enableSent;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag => owner.tag;

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;
                Host.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => isEnabled && owner.activeInHierarchy && !destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);

        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 position
        {
            // Parent scale is left out. A child at local (1, 0, 0) under a parent scaled 2 sits 1
            // unit from the parent here, where Unity puts it 2 units away.
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null
                ? value
                : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var pos = position;
            var rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            // Only world position and rotation are restored, and localScale is left as it was.
            // Unity also adjusts the local scale to keep the world scale.
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
        }

        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                t = t.children.Find(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }

            return t;
        }

        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Rotate(Vector3 axis, float angle, Space relativeTo) =>
            rotation = relativeTo == Space.World
                ? Quaternion.AngleAxis(angle, axis) * rotation
                : rotation * Quaternion.AngleAxis(angle, axis);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}
