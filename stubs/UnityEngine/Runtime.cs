// Stand-in for the Unity engine's player loop: Awake/OnEnable/Start/Update/LateUpdate in the
// engine's order, coroutines, Invoke, destruction at the end of the frame, and Time. The host
// calls EngineLoop.Step once a frame; nothing here draws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> pendingAwake = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int building;
        internal static int buildingAssets;

        /// <summary>Runs after Update each frame (the tween library hooks in here).</summary>
        public static event Action onUpdate;

        sealed class Scope : IDisposable
        {
            readonly bool assets;
            internal Scope(bool assets) { this.assets = assets; building++; if (assets) buildingAssets++; }
            public void Dispose()
            {
                building--;
                if (assets) buildingAssets--;
                if (building == 0) FlushAwake();
            }
        }

        /// <summary>Objects made inside this scope wake together when it ends, as a loaded scene does.</summary>
        public static IDisposable Building() => new Scope(false);

        /// <summary>Objects made inside this scope are assets (prefabs): never woken, copied by Instantiate.</summary>
        public static IDisposable BuildingAssets() => new Scope(true);

        /// <summary>Errors and exceptions logged so far.</summary>
        public static int errorCount => Debug.errorCount;

        internal static void FlushAwake()
        {
            while (pendingAwake.Count > 0)
            {
                List<GameObject> batch = pendingAwake.ToList();
                pendingAwake.Clear();
                foreach (GameObject g in batch.Where(g => g.activeInHierarchy))
                {
                    g.components.ToList().ForEach(Wake);
                }
            }
        }

        internal static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToList())
            {
                if (c is Behaviour b && !b.awoken)
                {
                    Wake(b);
                }
                else if (c is Behaviour e && e.enabledValue && !e.destroyed)
                {
                    Send(e, "OnEnable");
                }
            }
        }

        internal static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.awoken || c.gameObject.isAsset)
            {
                return;
            }
            b.awoken = true;
            behaviours.Add(b);
            Send(b, "Awake");
            if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                Send(b, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject g)
        {
            coroutines.ForEach(c => { if (c.owner.gameObject == g) c.done = true; });
            foreach (Behaviour b in g.components.OfType<Behaviour>().Where(b => b.awoken && b.enabledValue).ToList())
            {
                Send(b, "OnDisable");
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = type; t is object && m is null; t = t.BaseType)
                {
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
                }
                methods[key] = m;
            }
            return m;
        }

        /// <summary>Calls a message by name; an exception is logged and the frame goes on.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), name, args.Length);
            if (m is null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(c, args);
                if (result is IEnumerator e && c is MonoBehaviour mb)
                {
                    mb.StartCoroutine(e);
                }
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException);
            }
        }

        /// <summary>Runs one frame of dt seconds of real time.</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            Physics.MouseEvents();
            foreach (Behaviour b in Live())
            {
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (Behaviour b in Live())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, "Update");
                }
            }
            RunInvokes();
            Coroutine.RunAll();
            onUpdate?.Invoke();
            // FixedUpdate is never sent, and trigger messages come after Update and coroutines,
            // whereas Unity raises them in its fixed physics step before Update.
            Physics.Triggers();
            foreach (Behaviour b in Live())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Send(b, "LateUpdate");
                }
            }
            EndOfFrame();
        }

        static List<Behaviour> Live()
        {
            behaviours.RemoveAll(b => b.destroyed);
            return behaviours.ToList();
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => i.at <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed)
                {
                    Send(i.owner, i.method);
                }
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        static void EndOfFrame()
        {
            foreach (var pair in pendingDestroy.Where(p => p.Value <= Time.time).ToList())
            {
                pendingDestroy.Remove(pair);
                DestroyNow(pair.Key);
            }
            SceneManager.LoadPending();
        }

        internal static void DestroyNow(Object obj)
        {
            if (!obj)
            {
                return;
            }
            if (obj is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList())
                {
                    DestroyNow(child.gameObject);
                }
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToList())
                {
                    Remove(c, active);
                }
                g.destroyed = true;
                g.transform.SetParent(null, false);
                objects.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                Remove(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Remove(Component c, bool active)
        {
            if (c is Behaviour b && b.awoken)
            {
                if (active && b.enabledValue)
                {
                    Send(b, "OnDisable");
                }
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.ForEach(co => { if (co.owner == c) co.done = true; });
            invokes.RemoveAll(i => i.owner == c);
        }

        /// <summary>Ends the program's run: OnApplicationQuit to every live behaviour, then PlayerPrefs are saved.</summary>
        public static void Quit()
        {
            foreach (Behaviour b in Live())
            {
                Send(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        /// <summary>Destroys everything, kept objects too, and resets time (for a new run in the same process).</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.Where(g => g.transform.parent is null).ToList())
            {
                DestroyNow(g);
            }
            objects.Clear();
            pendingAwake.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Time.Reset();
            Input.Reset();
            Debug.errorCount = 0;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float resumeAt;
        int frame;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            c.stack.Push(routine);
            EngineLoop.coroutines.Add(c);
            c.Advance();
            return c;
        }

        internal static void RunAll()
        {
            foreach (Coroutine c in EngineLoop.coroutines.ToList())
            {
                if (!c.done && c.Ready())
                {
                    c.Advance();
                }
            }
            EngineLoop.coroutines.RemoveAll(c => c.done);
        }

        bool Ready()
        {
            switch (wait)
            {
                case null:
                    return frame < Time.frameCount;
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= resumeAt;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                // Any other yielded value only waits for the next frame's coroutine pass; Unity
                // gives some yield instructions their own timing, which this stub does not.
                default:
                    return frame < Time.frameCount;
            }
        }

        void Advance()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    done = true;
                    return;
                }
                if (!more)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                wait = current;
                frame = Time.frameCount;
                if (current is WaitForSeconds w)
                {
                    resumeAt = Time.time + w.seconds;
                }
                else if (current is WaitForSecondsRealtime r)
                {
                    resumeAt = Time.realtimeSinceStartup + r.seconds;
                }
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            // realtimeSinceStartup advances only by the dt the host passes to Step, not by the
            // wall clock as it does in Unity, so a WaitForSecondsRealtime follows the host's steps
            // too.
            realtimeSinceStartup += dt;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            timeScale = 1;
        }
    }
}
