// Stand-in for the Unity engine, written for this project: the player loop (messages, coroutines, frames, destruction).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class World
    {
        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> sOperations = new List<AsyncOperation>();
        static readonly HashSet<Component> sAwoken = new HashSet<Component>();
        static readonly List<Behaviour> sToStart = new List<Behaviour>();
        static readonly HashSet<Behaviour> sStarted = new HashSet<Behaviour>();
        static readonly List<Object> sPendingDestroy = new List<Object>();
        static readonly List<(Object obj, float time)> sDelayed = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();

        internal static void Reset()
        {
            foreach (var go in sObjects.ToList()) if (go.transform.parent == null) DestroyNow(go);
            sObjects.Clear(); sCoroutines.Clear(); sOperations.Clear(); sAwoken.Clear();
            sToStart.Clear(); sPendingDestroy.Clear(); sDelayed.Clear(); sStarted.Clear();
        }

        /// <summary>The most derived parameterless declaration of a message, any visibility, as Unity finds it.</summary>
        static MethodInfo Find(Type type, string name)
        {
            if (sMessages.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return sMessages[(type, name)] = m;
        }

        /// <summary>Calls a message by name as Unity does; an exception is logged, not thrown.</summary>
        internal static void Call(Component c, string name)
        {
            MethodInfo m = c is MonoBehaviour ? Find(c.GetType(), name) : null;
            if (m == null) return;
            try { m.Invoke(c, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Wake(Component c)
        {
            if (sAwoken.Add(c)) Call(c, "Awake");
            if (c.mDestroyed || !(c is Behaviour b) || !b.enabled || !c.gameObject.activeInHierarchy) return;
            Call(c, "OnEnable");
            if (!sToStart.Contains(b) && !sStarted.Contains(b) && Find(c.GetType(), "Start") != null) sToStart.Add(b);
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy || go.transform.IsAsset) return;
            foreach (var c in go.mComponents.ToList()) if (!c.mDestroyed) Wake(c);
            foreach (var child in go.transform.mChildren.ToList()) if (child.gameObject.mActiveSelf) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            if (go.transform.IsAsset) return;
            foreach (var child in go.transform.mChildren.ToList()) if (child.gameObject.mActiveSelf) Deactivate(child.gameObject);
            foreach (var c in go.mComponents.ToList())
                if (c is Behaviour b && b.enabled && sAwoken.Contains(c)) Call(c, "OnDisable");
            foreach (var co in sCoroutines) if (co.mOwner.gameObject == go) co.mDone = true;
        }

        internal static void PendingDestroy(Object o) { if (!sPendingDestroy.Contains(o)) sPendingDestroy.Add(o); }
        internal static void DelayedDestroy(Object o, float time) => sDelayed.Add((o, time));

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject go)
            {
                foreach (var child in go.transform.mChildren.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy && !go.transform.IsAsset;
                foreach (var c in go.mComponents.ToList()) DestroyComponent(c, active);
                go.transform.mParent?.mChildren.Remove(go.transform);
                go.mDestroyed = true;
                sObjects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c, c.gameObject.activeInHierarchy && !c.transform.IsAsset);
                c.gameObject.mComponents.Remove(c);
            }
            else o.mDestroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.mDestroyed) return;
            if (active && c is Behaviour b && b.enabled && sAwoken.Contains(c)) Call(c, "OnDisable");
            if (sAwoken.Contains(c)) Call(c, "OnDestroy");
            foreach (var co in sCoroutines) if (co.mOwner == c) co.mDone = true;
            c.mDestroyed = true;
            sAwoken.Remove(c);
        }

        static IEnumerable<MonoBehaviour> Live() =>
            sObjects.ToList().Where(go => !go.mDestroyed && go.activeInHierarchy && !go.transform.IsAsset)
                .SelectMany(go => go.mComponents.ToList()).OfType<MonoBehaviour>().Where(b => !b.mDestroyed && b.enabled);

        static void Send(string message)
        {
            foreach (var b in Live().ToList()) if (!b.mDestroyed && b.enabled && b.gameObject.activeInHierarchy) Call(b, message);
        }

        static void Resume(Func<object, bool> ready)
        {
            foreach (var co in sCoroutines.ToList())
                if (!co.mDone && ready(co.mCurrent)) co.MoveNext();
            sCoroutines.RemoveAll(c => c.mDone);
        }

        /// <summary>One frame of the player loop, dt seconds of unscaled time.</summary>
        internal static void Step(float dt)
        {
            // Advances by the stepped dt, not by wall-clock time as Unity's realtimeSinceStartup
            // does, so code that measures real time sees only the simulated frames.
            Time.realtimeSinceStartup += dt;
            // Unlike Unity, deltaTime is not capped by a maximum delta time, so a large dt reaches
            // Time.time in full.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (var op in sOperations.ToList()) op.Tick();
            sOperations.RemoveAll(o => o.isDone);

            if (Time.deltaTime > 0)
            {
                while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
                {
                    Time.fixedTime += Time.fixedDeltaTime;
                    Send("FixedUpdate");
                    Resume(y => y is WaitForFixedUpdate);
                }
            }

            foreach (var b in sToStart.ToList())
            {
                if (b.mDestroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                sToStart.Remove(b);
                sStarted.Add(b);
                Call(b, "Start");
            }
            Send("Update");
            Resume(y => !(y is WaitForFixedUpdate) && !(y is WaitForEndOfFrame) && Coroutine.Ready(y));
            Send("LateUpdate");
            Resume(y => y is WaitForEndOfFrame);

            foreach (var d in sDelayed.Where(d => d.time <= Time.time).ToList()) { sDelayed.Remove(d); PendingDestroy(d.obj); }
            foreach (var o in sPendingDestroy.ToList()) DestroyNow(o);
            sPendingDestroy.Clear();
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        internal float mUntil = -1;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> mPredicate;
        public WaitUntil(Func<bool> predicate) { mPredicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal object mCurrent;
        internal bool mDone;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }

        internal void MoveNext()
        {
            try
            {
                if (!mRoutine.MoveNext()) { mDone = true; return; }
            }
            catch (Exception e) { mDone = true; Debug.LogException(e); return; }
            mCurrent = mRoutine.Current;
            if (mCurrent is WaitForSeconds w) w.mUntil = Time.time + w.mSeconds;
        }

        internal static bool Ready(object y)
        {
            switch (y)
            {
                case WaitForSeconds w: return Time.time >= w.mUntil - 1e-5f;
                case WaitUntil u: return u.mPredicate();
                case AsyncOperation op: return op.isDone;
                case Coroutine co: return co.mDone;
                default: return true;
            }
        }
    }

    /// <summary>An operation that the player completes on a later frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> mCompleted;
        internal Func<bool> mWork;
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal AsyncOperation(Func<bool> work = null)
        {
            mWork = work;
            World.sOperations.Add(this);
        }

        internal void Tick()
        {
            if (isDone || (mWork != null && !mWork())) return;
            isDone = true;
            // As Unity does, a handler's exception is logged and the frame goes on.
            try { mCompleted?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value(this); else mCompleted += value; }
            remove { mCompleted -= value; }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// Only the stub itself can read fixedTime, whereas Unity's Time.fixedTime is public.
        /// </summary>
        internal static float fixedTime { get; set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            time = deltaTime = fixedTime = realtimeSinceStartup = 0;
            fixedDeltaTime = 0.02f; timeScale = 1f;
        }
    }
}
