// Stand-in for Unity's GameObject (UnityEngine): components, active state, tags, SendMessage, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true, keepOnLoad, prefab;
        readonly Transform trans;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
            trans = new Transform();
            Attach(trans);
        }

        public Transform transform { get { return trans; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, whereas Unity throws when the tag is not defined
        /// in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get { return activeSelfFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }
        // in the scene (not a prefab asset), not destroyed, active in hierarchy: receives messages
        internal bool Live { get { return !destroyed && activeInHierarchy && !trans.root.gameObject.prefab; } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = Live;
            activeSelfFlag = value;
            Engine.LiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.owner = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && Live) Engine.Activate(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        // itself then descendants, depth first; inactive objects skipped unless includeInactive
        void Collect<T>(List<T> list, bool includeInactive, bool first)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (c is T t && !c.destroyed) { list.Add(t); if (first) return; }
            for (int i = 0; i < trans.childCount; i++)
            {
                if (first && list.Count > 0) return;
                trans.GetChild(i).gameObject.Collect(list, includeInactive, first);
            }
        }
        public T GetComponentInChildren<T>()
        {
            List<T> list = new List<T>();
            Collect(list, false, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive, false);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = trans; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            // The object's active state is never checked, so an inactive object still gets the
            // message here, whereas Unity sends no messages to inactive objects.
            if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Console.WriteLine("Error: SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // The name is compared whole, so a name containing '/' matches no hierarchy path here,
            // unlike Unity's Find, which walks such a path through parents and children.
            foreach (GameObject go in Engine.objects) if (go.name == name && go.Live) return go;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(go => go.tag == tag && go.Live).ToArray();
        }
    }
}
