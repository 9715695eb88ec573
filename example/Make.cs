// Helpers the scene builders use to make objects and fill their serialized fields, as Unity's scene and prefab
// files would.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace PigExample
{
    /// <summary>
    /// Object and component helpers shared by the scene builders and Boot, setting private fields
    /// by name through reflection.
    /// </summary>
    static class Make
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            // Passing false keeps local values; a null parent makes a scene root.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static GameObject At(string name, Transform parent, float x, float y, float z)
        {
            var go = Obj(name, parent);
            // The world position is set after parenting, so x, y, z are world coordinates, not
            // offsets from the parent.
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        /// <summary>Adds a component and sets its fields: name, value, name, value...</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            // The list must hold name/value pairs; an odd count throws IndexOutOfRangeException on
            // the last name.
            Set(c, fields);
            return c;
        }

        public static void Set(object target, params object[] fields)
        {
            for (var i = 0; i < fields.Length; i += 2)
            {
                Field(target, (string)fields[i], fields[i + 1]);
            }
        }

        static void Field(object target, string name, object value)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            // Walks from the runtime type up through its bases; DeclaredOnly makes each step check
            // only its own members, which is how private fields of a base class are reached, and a
            // field wins over a property of the same name.
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, all);
                if (f != null)
                {
                    f.SetValue(target, Fit(value, f.FieldType));
                    return;
                }

                var p = t.GetProperty(name, all);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Fit(value, p.PropertyType));
                    return;
                }
            }

            // Reached when neither a field nor a writable property of that name exists at any
            // level.
            throw new MissingFieldException(target.GetType().Name, name);
        }

        /// <summary>
        /// Converts only IConvertible values that aren't already of the type and only to non-enum
        /// types: the int 8 for a float speed becomes 8f, while a float, a string or a ForceMode
        /// value passes unchanged.
        /// </summary>
        static object Fit(object value, Type type) =>
            value is IConvertible && !type.IsInstanceOfType(value) && !type.IsEnum ? Convert.ChangeType(value, type) : value;

        public static Text Text(string name, Transform parent, string text = "", bool active = true) =>
            Add<Text>(Obj(name, parent, active), "text", text);

        public static Image Image(string name, Transform parent, bool active = true) => Add<Image>(Obj(name, parent, active));

        public static Button Button(string name, Transform parent, bool active = true)
        {
            var go = Obj(name, parent, active);
            Add<Image>(go);
            // The Image is added before the Button on the same object.
            return Add<Button>(go);
        }

        /// <summary>
        /// The box is centred half its height up, so its bottom rests at the object's origin:
        /// Human's 1 by 2 by 1 box has centre (0, 1, 0).
        /// </summary>
        public static BoxCollider Box(GameObject go, float sx, float sy, float sz, bool trigger = false) =>
            Add<BoxCollider>(go, "size", new Vector3(sx, sy, sz), "center", new Vector3(0, sy / 2, 0), "isTrigger", trigger);
    }
}
