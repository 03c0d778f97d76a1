// Stand-in for Unity's player loop: the MonoBehaviour life cycle by reflection, coroutines, Invoke and simulated
// time. EngineHost is not Unity API: it is the handle that the host program (stubs/Player) and tests use to run frames.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameStep = 1f / 30f;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    /// <summary>The game always runs as a player, never in the editor.</summary>
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; this.methodName = methodName; stack.Push(routine);
        }
        internal bool Runs(IEnumerator routine) { return stack.Contains(routine); }

        internal bool Ready(bool endOfFrame)
        {
            object w = waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= resumeFrame;
            if (endOfFrame || Time.frameCount < resumeFrame) return false;
            if (w is WaitForSeconds) return Time.time >= resumeTime;
            if (w is Coroutine c) return c.done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            return true;
        }

        /// <summary>Runs the routine to its next yield; nested enumerators run at once, as in Unity.</summary>
        internal void Step(bool endOfFrame)
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); stack.Clear(); break; }
                if (!moved) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = y;
                resumeFrame = Time.frameCount + (y is WaitForEndOfFrame && !endOfFrame ? 0 : 1);
                if (y is WaitForSeconds s) resumeTime = Time.time + s.seconds;
                return;
            }
            done = true;
        }
    }

    public static class EngineHost
    {
        class Invocation { public MonoBehaviour owner; public string method; public float due, repeat; }

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static List<MonoBehaviour> suspended;
        static int assetDepth;

        /// <summary>Requests in flight (BestHTTP stand-in); the host runs frames until none is left.</summary>
        public static int Busy;

        internal static bool BuildingAsset { get { return assetDepth > 0; } }
        internal static IDisposable AsAsset(bool asset) { if (asset) assetDepth++; return new Scope(() => { if (asset) assetDepth--; }); }

        sealed class Scope : IDisposable
        {
            readonly Action onDispose;
            public Scope(Action onDispose) { this.onDispose = onDispose; }
            public void Dispose() { onDispose(); }
        }

        /// <summary>Holds back Awake/OnEnable of components added meanwhile until the whole batch is built
        /// (Instantiate, scene building), as Unity does.</summary>
        public static IDisposable Suspend()
        {
            List<MonoBehaviour> outer = suspended;
            var batch = suspended = new List<MonoBehaviour>();
            return new Scope(() =>
            {
                suspended = outer;
                foreach (MonoBehaviour mb in batch) Added(mb);
            });
        }

        /// <summary>A scene object as a Unity scene would hold it: a placeholder, so that its components' serialized
        /// references are filled as a complete object's would be, whose own components are those listed (used by the
        /// host's scene builders).</summary>
        public static GameObject ScenePlaceholder(string name, params Type[] components)
        {
            var go = new GameObject(name) { placeholder = true, listed = true };
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        /// <summary>A blank placeholder child (part of its parent's scene or prefab), for the host's prefab table.</summary>
        public static GameObject PlaceholderChild(GameObject parent, string name) { return Serialization.BlankChild(parent, name); }

        /// <summary>The live scene objects, roots first in creation order (for the host's screen).</summary>
        public static IEnumerable<GameObject> Roots() { return SceneObjects().Where(g => g.transform.parent == null); }

        static List<Component> deferred;
        internal static readonly HashSet<Tuple<Component, string>> unset = new HashSet<Tuple<Component, string>>();

        /// <summary>Host API (not Unity's): a reference that the scene object being built leaves unset, so it is not filled.</summary>
        public static void LeaveUnset(Component c, string field) { if (deferred != null) unset.Add(Tuple.Create(c, field)); }

        /// <summary>While a scene is built, its objects' references are filled once every root is there.</summary>
        internal static bool DeferPrepare(Component c) { if (deferred == null) return false; deferred.Add(c); return true; }
        internal static void BuildScene(Action build)
        {
            deferred = new List<Component>();
            try { build(); }
            finally
            {
                List<Component> built = deferred;
                deferred = null;
                foreach (Component c in built) Serialization.Prepare(c);
                unset.Clear();
            }
        }

        internal static void Register(GameObject go) { sceneObjects.Add(go); }
        internal static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.destroyed).ToList(); }

        internal static void Added(MonoBehaviour mb)
        {
            if (suspended != null) { suspended.Add(mb); return; }
            if (!behaviours.Contains(mb)) behaviours.Add(mb);
            if (mb.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Message(mb, "Awake"); }
            if (mb.enabledState && !mb.destroyed && mb.gameObject.activeInHierarchy) Message(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in go.Descendants(true).ToList())
            {
                if (g.activeInHierarchy != nowActive) continue;
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!behaviours.Contains(mb) || mb.destroyed) continue;
                    if (nowActive) Wake(mb);
                    else if (mb.awoken)
                    {
                        StopCoroutines(mb, c => true);
                        if (mb.enabledState) Message(mb, "OnDisable");
                    }
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).OrderBy(m => m.GetParameters().Length).FirstOrDefault();
            return methodCache[key] = found;
        }

        /// <summary>Calls a Unity message on a behaviour; exceptions are logged, as Unity does. False if it has none.</summary>
        internal static bool Message(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && (name == "Start" || name == "OnLevelWasLoaded")) StartCoroutine(mb, routine, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine, methodName);
            coroutines.Add(c);
            c.Step(false);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invocations.Any(i => i.owner == (object)owner && i.method == method);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToList()) DestroyComponent(c, active);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                sceneObjects.Remove(go);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) DestroyNow(comp.gameObject);
                else { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject.components.Remove(comp); }
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && behaviours.Contains(mb))
            {
                StopCoroutines(mb, x => true);
                CancelInvoke(mb, null);
                if (active && mb.enabledState && mb.awoken) Message(mb, "OnDisable");
                if (mb.awoken) Message(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static readonly System.Threading.SemaphoreSlim postedSignal = new System.Threading.SemaphoreSlim(0);

        /// <summary>Posts an action from another thread; it runs on the game's thread at the start of the next frame.</summary>
        public static void Post(Action action) { posted.Enqueue(action); postedSignal.Release(); }

        static float fixedTime;

        /// <summary>Runs one frame: network callbacks, a pending scene load, Start, FixedUpdate, Update, Invoke, coroutines,
        /// LateUpdate, end-of-frame coroutines and the destroys that are due. Time advances by one step first. While
        /// requests are in flight, the frame waits (up to 30 s for each) until every one has its answer, so each reply
        /// arrives in the next frame and runs are the same every time.</summary>
        public static void Frame()
        {
            while (posted.Count < Busy && postedSignal.Wait(30000)) { }
            while (postedSignal.CurrentCount > 0) postedSignal.Wait(0);
            Time.frameCount++;
            Time.unscaledDeltaTime = Time.FrameStep;
            Time.deltaTime = Time.FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.realtimeSinceStartup += Time.FrameStep;

            Action action;
            while (posted.TryDequeue(out action))
            {
                try { action(); } catch (Exception e) { Debug.LogException(e); }
            }
            SceneManager.LoadPending();

            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.started && !mb.destroyed && mb.awoken && mb.isActiveAndEnabled) { mb.started = true; Message(mb, "Start"); }
            for (; fixedTime + 0.02f <= Time.time; fixedTime += 0.02f) Each("FixedUpdate"); // Unity's fixed step of 0.02 s of game time
            Each("Update");
            foreach (Invocation i in invocations.ToList())
            {
                if (i.due > Time.time || !invocations.Contains(i)) continue;
                if (i.repeat > 0f) i.due += i.repeat; else invocations.Remove(i);
                if (!i.owner.destroyed && i.owner.gameObject.activeInHierarchy) Message(i.owner, i.method);
            }
            RunCoroutines(false);
            Each("LateUpdate");
            RunCoroutines(true);

            foreach (var pair in doomed.ToList())
                if (pair.Value <= Time.time) { doomed.Remove(pair); DestroyNow(pair.Key); }
        }

        static void Each(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Message(mb, message);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || !c.Ready(endOfFrame)) continue;
                c.Step(endOfFrame);
                if (c.done) coroutines.Remove(c);
            }
        }

        /// <summary>Runs frames until the given simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds;
            while (Time.realtimeSinceStartup < end - 0.0001f) Frame();
        }

        /// <summary>Runs frames until the condition holds or the simulated time limit has passed; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            float end = Time.realtimeSinceStartup + maxSeconds;
            while (!condition())
            {
                if (Time.realtimeSinceStartup >= end) return false;
                Frame();
            }
            return true;
        }

        /// <summary>Destroys every object and clears the loop and the clock, so that a test starts from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            sceneObjects.Clear(); behaviours.Clear(); coroutines.Clear(); invocations.Clear(); doomed.Clear();
            while (posted.TryDequeue(out _)) { }
            Busy = 0;
            Time.time = Time.realtimeSinceStartup = fixedTime = 0f; Time.frameCount = 0; Time.timeScale = 1f;
            SceneManager.ResetScenes();
            Resources.ClearCache();
            PlayerPrefs.Forget();
        }

        internal static void LevelLoaded(int index)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (!mb.destroyed && mb.isActiveAndEnabled) Message(mb, "OnLevelWasLoaded", index);
        }

        internal static void UnloadScene()
        {
            // What the frame that asked for the load destroyed is gone before it, as in Unity (destroyed at that frame's end, loaded in the next).
            foreach (var pair in doomed.Where(p => p.Value <= Time.time).ToList()) { doomed.Remove(pair); DestroyNow(pair.Key); }
            foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(go);
        }
    }
}
