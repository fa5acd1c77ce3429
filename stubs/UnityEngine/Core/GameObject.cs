// Stand-in for Unity's GameObject (engine stand-in, written for this project; not Unity's code).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool keepOnLoad;
        internal bool isAsset;
        Transform transformValue;

        /// <summary>
        /// Any string is taken as a tag here, and FindGameObjectsWithTag with it gives an empty
        /// array; Unity reports an error for a tag the project does not define.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity only accepts layers 0 to 31.
        /// </summary>
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { Engine.Register(this); }
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0, false)
        {
            Engine.Register(this);
            foreach (Type t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool unregistered)
        {
            this.name = name;
            transformValue = (Transform)CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
        }

        public Transform transform { get { return transformValue; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset) return false;
                for (Transform t = transformValue; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }
        public bool CompareTag(string t) { return tag == t; }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            if (value) { activeSelfValue = true; Activate(); }
            else { Deactivate(); activeSelfValue = false; }
        }

        // Awake and OnEnable for every component that has just become active, children included.
        internal void Activate()
        {
            if (!activeInHierarchy) return;
            foreach (GameObject go in SelfAndDescendants().ToList())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToList()) c.Wake();
            }
        }

        void Deactivate()
        {
            if (!activeInHierarchy) return;
            foreach (GameObject go in SelfAndDescendants().ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components.ToList()) c.Sleep();
        }

        internal IEnumerable<GameObject> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform child in transformValue.children.ToList())
                foreach (GameObject go in child.gameObject.SelfAndDescendants()) yield return go;
        }

        internal Component CreateComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transformValue is RectTransform))
            {
                var rect = (RectTransform)CreateComponent(type);
                components.Remove(rect);
                rect.CopyFrom(transformValue);
                components[components.IndexOf(transformValue)] = rect;
                transformValue = rect;
                return rect;
            }
            Component c = CreateComponent(type);
            if (activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return SelfAndDescendants().Where(g => includeInactive || g.activeInHierarchy || isAsset)
                .SelectMany(g => g.components.OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transformValue; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        /// <summary>
        /// A message no component has is ignored here; Unity logs an error that it has no receiver.
        /// </summary>
        public void SendMessage(string method) { foreach (Component c in components.ToList()) Engine.Call(c, method); }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == path[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }
}
