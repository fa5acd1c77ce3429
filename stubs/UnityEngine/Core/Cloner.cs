// Part of the engine stand-in (written for this project): Instantiate's copy of a hierarchy with
// Unity's copy rules. Each component is a new instance whose public and [SerializeField] fields
// are copied; [Serializable] values deeply; references inside the copy point at the copy;
// dictionaries and other unserialised fields stay as the class initialises them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> pose)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyObjects(source, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, pair.Value, map);
            copy.name = source.name + "(Clone)";
            Transform t = copy.transform;
            if (pose != null)
            {
                t.SetParent(parent, false);
                t.position = pose.Item1;
                t.rotation = pose.Item2;
            }
            else if (parent != null && worldSpace)
            {
                t.SetParent(parent, false);
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            else
            {
                t.SetParent(parent, false);
            }
            foreach (GameObject g in copy.SelfAndDescendants()) Engine.Register(g);
            copy.Activate();
            return copy;
        }

        static GameObject CopyObjects(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform is RectTransform, true);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            Transform from = source.transform, to = go.transform;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
            map[from] = to;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component nc = go.CreateComponent(c.GetType());
                if (c is Behaviour b) ((Behaviour)nc).enabledValue = b.enabledValue;
                map[c] = nc;
            }
            foreach (Transform child in from.children)
                CopyObjects(child.gameObject, map).transform.SetParent(to, false);
            return go;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                 && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                if (!Serializable(f.FieldType)) continue;
                // Unity's serialisation has no null string: a copy gets "" instead.
                f.SetValue(to, CopyValue(f.GetValue(from), map) ?? (f.FieldType == typeof(string) ? "" : null));
            }
        }

        static bool Serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return Serializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
            // Any struct counts here, but Unity's serialisation carries only its built-in structs
            // and ones marked [Serializable], so a field of another struct would keep its default
            // in a Unity copy.
            if (type.IsValueType) return true;
            return type.IsSerializable && !typeof(IDictionary).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            // A null array, list or [Serializable] object stays null in this copy, where Unity's
            // serialisation gives an empty array or list or a default instance.
            if (value == null) return null;
            if (value is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            object result = Activator.CreateInstance(type, true);
            CopyFields(value, result, map);
            return result;
        }
    }
}
