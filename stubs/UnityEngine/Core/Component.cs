// Stand-in for Unity's Component, Behaviour and MonoBehaviour (engine stand-in, written for this
// project; not Unity's code). Messages (Awake, OnEnable, Start, Update...) are called by the
// player loop in Engine.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        /// <summary>
        /// Unity reports an error for a tag that is not defined, but this version only compares the
        /// text.
        /// </summary>
        public bool CompareTag(string t) { return owner.tag == t; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        public void SendMessage(string method) { owner.SendMessage(method); }

        internal virtual bool Runs { get { return true; } }

        internal void Wake()
        {
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); }
            if (Runs && !destroyed && owner.activeInHierarchy) Engine.Call(this, "OnEnable");
        }

        internal void Sleep()
        {
            if (awoken && Runs) Engine.Call(this, "OnDisable");
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (value == enabledValue) return;
                enabledValue = value;
                if (!awoken || !owner.activeInHierarchy) return;
                Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        internal override bool Runs { get { return enabledValue; } }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Unity refuses to start a coroutine on an inactive GameObject and logs an error, but here
        /// it is created and its first Step marks it done.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void Invoke(string method, float time) { StartCoroutine(InvokeLater(method, time)); }
        IEnumerator InvokeLater(string method, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, method);
        }
        public static void print(object message) { Debug.Log(message); }
    }
}
