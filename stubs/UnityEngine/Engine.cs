// Stand-in for the Unity engine (UnityEngine player loop, Time, EngineHost): only what the Mivarel scripts call.
// There is no real-time loop: the host steps frames with a fixed delta (EngineHost.Step).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host's control of the engine (not Unity API): frame stepping, scenes, input and host settings.</summary>
    public static class EngineHost
    {
        public static float deltaTime = 0.02f;
        public static Vector3 mousePosition;
        public static int touchCount;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string lastOpenedURL;
        public static bool quitRequested;
        /// <summary>Web requests in flight (the web classes count them); StepUntil sleeps a little between frames while any is.</summary>
        public static int pendingWebRequests;

        /// <summary>One frame: pending Starts, Update, coroutines, due Invokes, LateUpdate, physics, due Destroys, a requested scene load.</summary>
        public static void Step() => Runtime.Frame();
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void RunFor(float seconds) => Step((int)Math.Ceiling(seconds / deltaTime - 1e-4));

        /// <summary>Steps frames until the condition holds (true), or until the real-time limit passes (false).</summary>
        public static bool StepUntil(Func<bool> condition, float maxRealSeconds = 10f)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > maxRealSeconds) return false;
                Step();
                if (pendingWebRequests > 0) System.Threading.Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Destroys every object and clears scenes, time, PlayerPrefs, input and host settings, so that a test starts clean.</summary>
        public static void Reset() => Runtime.Reset();

        /// <summary>SceneManager.LoadScene(name) runs <paramref name="build"/>; build indices follow the order of registration.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = Runtime.scenes.FindIndex(s => s.name == name);
            if (i >= 0) Runtime.scenes[i] = (name, build);
            else Runtime.scenes.Add((name, build));
        }

        public static void PressMouse(int button) { Input.held[button] = true; Input.pendingDown[button] = true; }
        public static void ReleaseMouse(int button) { Input.held[button] = false; Input.pendingUp[button] = true; }

        /// <summary>Sends OnApplicationFocus(focus) to the scripts on active objects, as when the app gains or loses focus.</summary>
        public static void SetApplicationFocus(bool focus)
        {
            foreach (MonoBehaviour mb in Runtime.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Runtime.Send(mb, "OnApplicationFocus", focus);
        }
    }

    public static class Time
    {
        public static float time => (float)Runtime.time;
        /// <summary>
        /// In this stub each frame lasts the fixed EngineHost.deltaTime times timeScale, unlike
        /// Unity, which measures real frame time; at the defaults Time.time after 50 frames is
        /// about 1 second (50 × 0.02).
        /// </summary>
        public static float deltaTime => EngineHost.deltaTime * timeScale;
        /// <summary>One physics step per frame, so the same as the frame delta.</summary>
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Runtime.frameCount;
    }

    /// <summary>The engine's state and its player loop.</summary>
    internal static class Runtime
    {
        internal sealed class DelayedCall
        {
            internal readonly MonoBehaviour target;
            internal readonly string method;
            internal readonly double due;
            internal DelayedCall(MonoBehaviour target, string method, double due) { this.target = target; this.method = method; this.due = due; }
        }

        const double TimeSlack = 1e-5;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<DelayedCall> invokes = new List<DelayedCall>();
        static readonly List<(Object target, double due)> pendingDestroys = new List<(Object, double)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static Scene activeScene = new Scene("", -1);
        static (string name, LoadSceneMode mode)? pendingScene;
        static bool inFrame;
        internal static double time;
        internal static int frameCount;

        internal static void Frame()
        {
            inFrame = true;
            try
            {
                frameCount++;
                time += Time.deltaTime;
                Input.BeginFrame();
                RunStarts();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.started && mb.isActiveAndEnabled) Send(mb, "Update");
                RunCoroutines();
                RunInvokes();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (mb.started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
                // This stub steps physics once per frame, after LateUpdate, by the frame delta;
                // Unity steps it before Update in fixed-size steps, none or several per frame.
                Physics.Simulate(Time.deltaTime);
                foreach (var d in pendingDestroys.Where(d => time + TimeSlack >= d.due).ToList())
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.target);
                }
            }
            finally
            {
                inFrame = false;
                Input.EndFrame();
            }
            if (pendingScene.HasValue)
            {
                var (name, mode) = pendingScene.Value;
                pendingScene = null;
                LoadScene(name, mode);
            }
        }

        /// <summary>Start, before the first Update, for every awake, enabled script on an active object (also those the Starts create).</summary>
        static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                var pending = behaviours.Where(mb => !mb.started && mb.awoken && mb.isActiveAndEnabled).ToList();
                if (pending.Count == 0) return;
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.started || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        // ---- messages ----

        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The instance method of that name (public or private, also of a base class) taking at most one argument.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
            return methodCache[(type, name)] = found;
        }

        /// <summary>Sends a message like Unity: to the script's method of that name if it has one; an exception is logged, not thrown.</summary>
        internal static void Send(MonoBehaviour target, string message, object argument = null)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null) return;
            try
            {
                object[] args = method.GetParameters().Length == 0 ? null : new[] { argument };
                object result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
                // Here any message whose method returns an IEnumerator, Update or OnEnable too,
                // starts a coroutine; Unity does this for Start and a few other messages but not
                // for Update.
                if (result is IEnumerator routine && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- activation ----

        /// <summary>Awake (once) and OnEnable, if the script is enabled.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActiveInHierarchy)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActiveInHierarchy) return;
            if (now) Activate(go);
            else Deactivate(go);
        }

        static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active && go.activeInHierarchy) Activate(child.gameObject);
        }

        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                mb.StopAllCoroutines();
                if (mb.awoken && mb.enabledFlag) Send(mb, "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) Deactivate(child.gameObject);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object target, float delay) => pendingDestroys.Add((target, time + delay));

        internal static void DestroyNow(Object target)
        {
            if (!target) return;
            switch (target)
            {
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    DestroyTree(go);
                    go.transform.parentTransform?.children.Remove(go.transform);
                    return;
                case Component c:
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled && mb.awoken) Send(mb, "OnDisable");
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    return;
                default:
                    target.destroyed = true;
                    return;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToArray()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.target == mb);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines and invokes ----

        /// <summary>Runs the coroutine until it yields something to wait for, or ends. A yielded IEnumerator
        /// (a CustomYieldInstruction too: it yields null while keepWaiting) runs nested, at once.</summary>
        internal static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.done = true; return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = yielded;
                co.resumeFrame = frameCount + 1;
                if (yielded is WaitForSeconds wait) co.waitUntil = time + wait.seconds;
                return;
            }
        }

        static bool Ready(Coroutine co)
        {
            if (frameCount < co.resumeFrame) return false;
            switch (co.waitingFor)
            {
                case WaitForSeconds _: return time + TimeSlack >= co.waitUntil;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.done;
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && Ready(co)) Advance(co);
            coroutines.RemoveAll(c => c.done);
        }

        static void RunInvokes()
        {
            foreach (DelayedCall call in invokes.Where(c => time + TimeSlack >= c.due).ToList())
            {
                if (!invokes.Remove(call) || call.target.destroyed) continue;
                MethodInfo m = FindMethod(call.target.GetType(), call.method);
                if (m == null || m.GetParameters().Length > 0)
                    Debug.LogError("Trying to Invoke method: " + call.target.GetType().Name + "." + call.method + " couldn't be called.");
                else
                    Send(call.target, call.method);
            }
        }

        // ---- scenes ----

        /// <summary>Inside a frame the load happens at its end, as in Unity; called by the host between frames, at once.</summary>
        internal static void RequestScene(string name, LoadSceneMode mode)
        {
            if (inFrame) pendingScene = (name, mode);
            else LoadScene(name, mode);
        }

        static void LoadScene(string name, LoadSceneMode mode)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings (EngineHost.RegisterScene).");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in objects.Where(g => g.transform.parentTransform is null && !g.keepOnLoad).ToList())
                    DestroyNow(go);
            var scene = new Scene(name, index);
            activeScene = scene;
            scenes[index].build?.Invoke();
            SceneManager.RaiseSceneLoaded(scene, mode);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnLevelWasLoaded", index);
        }

        internal static void Reset()
        {
            // scripts' OnDisable/OnDestroy may create objects (e.g. a singleton): destroy until none is left
            for (int pass = 0; pass < 10 && objects.Count > 0; pass++)
                foreach (GameObject go in objects.Where(g => g.transform.parentTransform is null).ToList()) DestroyNow(go);
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            scenes.Clear();
            activeScene = new Scene("", -1);
            pendingScene = null;
            time = 0;
            frameCount = 0;
            Time.timeScale = 1f;
            EngineHost.deltaTime = 0.02f;
            EngineHost.mousePosition = Vector3.zero;
            EngineHost.touchCount = 0;
            EngineHost.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            EngineHost.lastOpenedURL = null;
            EngineHost.quitRequested = false;
            Input.Clear();
            Screen.width = 1280;
            Screen.height = 720;
            Screen.fullScreen = false;
            PlayerPrefs.DeleteAll();
            Physics.Clear();
            Resources.Clear();
            SceneManager.ClearHandlers();
        }
    }

    /// <summary>Instantiate: copies a whole hierarchy with its components. References inside the original hierarchy
    /// point to the copy. Scripts' serialized fields are copied as Unity does (public or [SerializeField]; lists,
    /// arrays and [Serializable] classes as new copies); their other fields keep the values their constructor gives.
    /// The engine's own components copy all their state.</summary>
    internal static class Cloner
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        internal static Object Instantiate(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(source, map);
            clone.active = false; // nothing wakes before the fields are copied
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            clone.name = source.name + "(Clone)";

            Transform t = clone.transform;
            // With a parent given, this stub ignores any position and rotation passed and keeps
            // the original's local placement under the parent, while Unity puts the copy at that
            // world position and rotation.
            if (parent is null)
            {
                t.localPosition = position ?? source.transform.position;
                t.localRotation = rotation ?? source.transform.rotation;
            }
            else t.SetParent(parent, false);
            clone.SetActive(source.active);
            return original is Component c ? map[c] : clone;
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var added = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.components.Add(added);
                added.owner = copy;
                if (added is MonoBehaviour mb) Runtime.behaviours.Add(mb);
                map[c] = added;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == engine || IsSerialized(f))
                        f.SetValue(to, Copy(f.GetValue(from), map, 0));
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType, true);

        static bool IsSerializable(Type t, bool allowContainer)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return allowContainer && t.GetArrayRank() == 1 && IsSerializable(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowContainer && IsSerializable(t.GetGenericArguments()[0], false);
            if (t.Assembly == engine) return t.IsValueType || typeof(Events.UnityEventBase).IsAssignableFrom(t);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
                && !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case string _: return value;
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Events.UnityEventBase e: return e.CopyWith(d => Remap(d, map));
                case IDictionary dict:
                {
                    var copy = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry entry in dict) copy[entry.Key] = Copy(entry.Value, map, depth + 1);
                    return copy;
                }
                case Delegate d: return Remap(d, map);
                case Array a:
                {
                    var copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                    return copy;
                }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                {
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, map, depth + 1));
                    return copy;
                }
            }
            Type type = value.GetType();
            if (type.IsValueType || type.Assembly == engine || depth > 10 || !IsSerializable(type, false)) return value;
            object clone = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(clone, Copy(f.GetValue(value), map, depth + 1));
            return clone;
        }

        /// <summary>A listener whose target is inside the copied hierarchy is bound to the copy of that target.</summary>
        static Delegate Remap(Delegate d, Dictionary<Object, Object> map)
        {
            if (d == null) return null;
            Delegate result = null;
            foreach (Delegate single in d.GetInvocationList())
                result = Delegate.Combine(result,
                    single.Target is Object o && map.TryGetValue(o, out Object copy)
                        ? Delegate.CreateDelegate(single.GetType(), copy, single.Method)
                        : single);
            return result;
        }
    }
}
