// The engine stand-in's player loop (written for this project; not Unity's code). The host calls
// Engine.RunFrame() to run one frame: Start, Update, coroutines, LateUpdate, then the objects
// destroyed during the frame go, and the input's edges are cleared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Set by Application.Quit: the host's loop ends.</summary>
        public static bool QuitRequested;

        /// <summary>True while a coroutine waits or an object waits to be destroyed.</summary>
        public static bool Busy { get { return coroutines.Any(c => !c.done) || doomed.Count > 0; } }

        internal static void Register(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }
        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed).ToList(); }
        public static IEnumerable<GameObject> RootObjects() { return SceneObjects().Where(g => g.transform.parent == null); }

        public static void RunFrame()
        {
            Time.Advance();
            var live = Behaviours();
            foreach (Component c in live) if (!c.started && Alive(c)) { c.started = true; Call(c, "Start"); }
            foreach (Component c in live) if (c.started && Alive(c)) Call(c, "Update");
            foreach (Coroutine co in coroutines.ToList()) co.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (Component c in live) if (c.started && Alive(c)) Call(c, "LateUpdate");
            EndFrame();
            Input.EndFrame();
        }

        internal static List<Component> Behaviours()
        {
            return SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .Where(c => c is MonoBehaviour).ToList();
        }
        static bool Alive(Component c) { return !c.destroyed && c.Runs && c.gameObject.activeInHierarchy; }

        static void EndFrame()
        {
            for (int i = 0; i < doomed.Count; i++)
                doomed[i] = new KeyValuePair<Object, float>(doomed[i].Key, doomed[i].Value - Time.deltaTime);
            foreach (var pair in doomed.Where(p => p.Value <= 0).ToList())
            {
                doomed.Remove(pair);
                DestroyNow(pair.Key);
            }
        }

        internal static void ScheduleDestroy(Object o, float t) { doomed.Add(new KeyValuePair<Object, float>(o, t)); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            // Unity refuses to destroy a Transform and logs an error, but here the whole
            // GameObject is destroyed instead.
            if (o is Transform tr) o = tr.gameObject;
            if (o is GameObject go)
            {
                foreach (GameObject g in go.SelfAndDescendants().Reverse().ToList())
                {
                    bool wasActive = g.activeInHierarchy;
                    foreach (Component c in g.components.ToList())
                    {
                        if (wasActive) c.Sleep();
                        if (c.awoken) Call(c, "OnDestroy");
                        c.destroyed = true;
                    }
                    g.destroyed = true;
                }
                go.transform.parentValue?.children.Remove(go.transform);
                go.transform.parentValue = null;
                objects.RemoveAll(g => g.destroyed);
            }
            else if (o is Component c)
            {
                if (c.gameObject.activeInHierarchy) c.Sleep();
                if (c.awoken) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        /// <summary>Calls a message (public or not) on a component; an exception is logged, as Unity does.</summary>
        public static object Call(Component c, string method, params object[] args)
        {
            MethodInfo m = Find(c.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        static MethodInfo Find(Type type, string method, int count)
        {
            string key = type.FullName + "." + method + "/" + count;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(mi => mi.Name == method && mi.GetParameters().Length == count);
            return methods[key] = found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in coroutines)
                if (co.owner == owner && co.routine == routine) co.done = true;
        }

        /// <summary>Destroys every object and forgets every coroutine: a new, empty scene (tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in RootObjects().ToList()) DestroyNow(go);
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            QuitRequested = false;
            Input.Reset();
            Time.Reset();
            Screen.SetResolution(1280, 720, false);
            RenderSettings.skybox = null;
            RenderSettings.sun = null;
            Resources.UnloadUnusedAssets();
        }
    }
}
