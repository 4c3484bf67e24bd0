// Stand-in for Unity's Object (UnityEngine): names, Unity's null, Instantiate, Destroy, DontDestroyOnLoad, FindObjectsOfType; also ExecuteInEditMode and SendMessageOptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Unity's null: a destroyed object compares equal to null and is false as a bool
        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals uses the same null rules as ==.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return instanceId; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        // as in Unity, only a root object (or a component on one) is kept
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent == null) go.keepOnLoad = true;
            else Console.WriteLine("Warning: DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            // Only components are searched, so asking for GameObject finds nothing here, though
            // Unity's FindObjectsOfType returns active GameObjects too.
            foreach (Component c in Engine.components)
                if (c is T t && c.gameObject.Live) found.Add(t);
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, Quaternion.identity); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, position, rotation); }

        // Clones the whole GameObject tree of `original`, re-pointing references inside the tree to the copies.
        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> pairs = new List<Component>();
            GameObject root = CloneTree(srcRoot, null, map, pairs);
            root.name = srcRoot.name + "(Clone)";
            if (position.HasValue) { root.transform.localPosition = position.Value; root.transform.localRotation = rotation; }
            else { root.transform.localPosition = srcRoot.transform.position; root.transform.localRotation = srcRoot.transform.rotation; }
            foreach (Component src in pairs) CopyFields(src, map[src], map);
            Engine.Activated(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.tag = src.tag;
            go.activeSelfFlag = src.activeSelf;
            Transform t = go.transform, st = src.transform;
            map[src] = go;
            map[st] = t;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) t.Attach(parent);
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
                go.Attach(copy);
                map[c] = copy;
                pairs.Add(c);
            }
            for (int i = 0; i < st.childCount; i++) CloneTree(st.GetChild(i).gameObject, t, map, pairs);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> cloneFields = new Dictionary<Type, FieldInfo[]>();
        static FieldInfo[] FieldsToCopy(Type type)
        {
            if (cloneFields.TryGetValue(type, out FieldInfo[] fields)) return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private script fields marked SerializeField are skipped here, though Unity
                    // copies them on Instantiate.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    // stand-ins keep their settings in private fields; scripts' serialized fields are public
                    if (t.Assembly == stubs || f.IsPublic) list.Add(f);
                }
            fields = list.ToArray();
            cloneFields[type] = fields;
            return fields;
        }

        static void CopyFields(Component src, Object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsToCopy(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array a)
            {
                Array copy = (Array)a.Clone();
                if (a.Rank == 1 && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map));
                return copy;
            }
            // Any other reference value, such as a nested class instance, is shared by the copy
            // and the original, whereas Unity deep-copies serializable nested classes.
            return v;
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ExecuteInEditMode : Attribute { }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
