// Stand-in for the Unity engine, written for this project: objects, game objects, components and their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// This stub defines only None and HideAndDontSave, while Unity's HideFlags also has single
    /// flags such as HideInHierarchy and DontSave that combine into HideAndDontSave.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum Space { World, Self }

    public class Object
    {
        static int sNextId;
        readonly int mId = ++sNextId;
        internal bool mDestroyed;
        string mName = "";

        public virtual string name { get => mName; set => mName = value; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => mId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && mDestroyed;
        public override int GetHashCode() => mId;
        public override string ToString() => mDestroyed ? "null" : name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = (original as GameObject) ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                Cloner.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) Cloner.CopyFields(pair.Key, pair.Value, map);
            World.Activate(clone);
            return (T)(original is GameObject ? clone : map[original]);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj == null) return;
            if (t > 0f) World.DelayedDestroy(obj, Time.time + t);
            else World.PendingDestroy(obj);
        }
        /// <summary>
        /// In this stub, allowDestroyingAssets is ignored and assets are destroyed like anything
        /// else, unlike Unity, which refuses to destroy an asset unless that argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => World.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            Transform tr = (target as GameObject)?.transform ?? (target as Component)?.transform;
            if (tr != null) tr.root.mDontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (var go in World.sObjects.ToList())
            {
                if (go.mDestroyed || !go.activeInHierarchy || go.transform.IsAsset) continue;
                if (type.IsInstanceOfType(go)) list.Add(go);
                foreach (var c in go.mComponents)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }
    }

    static class Cloner
    {
        internal static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true);
            go.mActiveSelf = src.mActiveSelf;
            go.layer = src.layer;
            map[src] = go;
            Transform st = src.transform, dt = go.transform;
            if (st is RectTransform srt) ((RectTransform)dt.SwapToRect()).CopyRect(srt);
            dt = go.transform;
            dt.mLocalPosition = st.mLocalPosition; dt.mLocalRotation = st.mLocalRotation; dt.mLocalScale = st.mLocalScale;
            map[st] = dt;
            foreach (var c in src.mComponents)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.mGameObject = go;
                go.mComponents.Add(nc);
                map[c] = nc;
            }
            foreach (var child in st.mChildren)
            {
                var cc = CloneTree(child.gameObject, map);
                cc.transform.mParent = dt;
                dt.mChildren.Add(cc.transform);
            }
            return go;
        }

        static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializedType(f.FieldType);

        /// <summary>Whether Unity serializes a field of this type; a clone keeps its own value of any other (a plain class, a delegate, a system collection).</summary>
        static bool SerializedType(Type t) =>
            t.IsArray ? SerializedType(t.GetElementType())
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? SerializedType(t.GetGenericArguments()[0])
            : t.IsPrimitive || t.IsEnum || t == typeof(string) || t.Assembly == typeof(Object).Assembly || typeof(Object).IsAssignableFrom(t)
              || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == typeof(Object).Assembly ? !f.IsStatic : Serialized(f)) f.SetValue(dst, CloneValue(f.GetValue(src), map));
            if (src is Behaviour sb) ((Behaviour)dst).mEnabled = sb.mEnabled;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            Type t = v.GetType();
            // Listeners added at run time are not copied: the clone gets an event of its own.
            if (v is Events.UnityEventBase) return Activator.CreateInstance(t, true);
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CloneValue(arr.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) f.SetValue(copy, CloneValue(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type mType;
        /// <summary>
        /// This stub only takes one required type per attribute, while Unity's RequireComponent
        /// also has constructors for two and three types.
        /// </summary>
        public RequireComponent(Type requiredComponent) { mType = requiredComponent; }
    }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)]
    public class PropertyAttribute : Attribute { }
    /// <summary>
    /// In this stub, min and max are discarded, unlike Unity's RangeAttribute, which keeps them in
    /// public min and max fields.
    /// </summary>
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethod : Attribute { }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false)
        {
            World.Activate(this);
        }
        internal GameObject(string name, bool noActivate)
        {
            this.name = name;
            var tr = new Transform { mGameObject = this };
            mComponents.Add(tr);
            World.sObjects.Add(this);
        }

        public Transform transform => (Transform)mComponents[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy => !mDestroyed && mActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            if (!was && activeInHierarchy) World.Activate(this);
            else if (was && !activeInHierarchy) World.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.mType) == null) AddComponent(req.mType);
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? transform.SwapToRect();
            var c = (Component)Activator.CreateInstance(type, true);
            c.mGameObject = this;
            mComponents.Add(c);
            if (activeInHierarchy && !transform.IsAsset) World.Wake(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => mComponents.Where(c => !c.mDestroyed && c is T).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(this, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(GameObject go, Type type, bool includeInactive, List<Component> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents(type));
            foreach (var child in go.transform.mChildren.ToList()) Collect(child.gameObject, type, includeInactive, list);
        }
        public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.GetComponents<T>());
            return list.ToArray();
        }

    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.transform;
        public override string name { get => mGameObject.name; set => mGameObject.name = value; }

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => mGameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => mGameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool mEnabled = true;
        public bool enabled
        {
            get => mEnabled;
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                if (mGameObject == null || !mGameObject.activeInHierarchy || transform.IsAsset) return;
                if (value) World.Wake(this);
                else World.Call(this, "OnDisable");
            }
        }
        public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            World.sCoroutines.Add(co);
            co.MoveNext();
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.mDone = true; }
        public void StopAllCoroutines()
        {
            foreach (var co in World.sCoroutines) if (co.mOwner == this) co.mDone = true;
        }
    }
}
