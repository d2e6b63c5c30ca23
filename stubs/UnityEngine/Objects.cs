// Stand-in for the Unity engine (UnityEngine object model: Object, GameObject, Component, Behaviour, MonoBehaviour, coroutines): only what the Mivarel scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceId;
        int instanceId = ++lastInstanceId;
        string objectName = "";
        internal bool destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => objectName;
        internal virtual void SetName(string value) => objectName = value;


        // Unity's comparison: a destroyed object equals null, yet two distinct objects never equal each other.
        public static bool operator ==(Object a, Object b)
        {
            if (a is null) return b is null || b.destroyed;
            if (b is null) return a.destroyed;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>Destroyed at the end of the frame.</summary>
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        /// <summary>Destroyed at the end of the frame in which <paramref name="t"/> seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t) { if (obj) Runtime.ScheduleDestroy(obj, t); }

        /// <summary>The root object (and all below it) is kept when a scene is loaded.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go) go.keepOnLoad = true;
        }

        /// <summary>A copy of the whole hierarchy at the original's world position (see Cloner); throws on null.</summary>
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, null, null);
        /// <summary>The copy is placed under <paramref name="parent"/> with the original's local position, rotation and scale.</summary>
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Instantiate(original, null, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        /// <summary>The first component of that type on an active object (or the first active GameObject).</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Runtime.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                Component c = go.GetComponent(type);
                if (c) return c;
            }
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>A copy of an asset (not a GameObject or Component): same fields, its own identity.</summary>
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Runtime.objects.Add(this);
            Attach(new Transform());
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public int layer { get; set; }
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => tagName == tag;

        /// <summary>Activating wakes the scripts below (Awake once, then OnEnable); deactivating sends OnDisable and stops their coroutines.</summary>
        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Runtime.ActiveChanged(this, was);
        }

        public T GetComponent<T>() { foreach (Component c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Creates the component (also through a non-public constructor); on an active object it wakes at once.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (component is MonoBehaviour mb && activeInHierarchy) Runtime.Wake(mb);
            return component;
        }

        void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            if (component is Transform t) transform = t;
            if (component is MonoBehaviour mb) Runtime.behaviours.Add(mb);
        }

        public static GameObject Find(string name) => Runtime.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => Runtime.objects.FirstOrDefault(g => g.tagName == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Runtime.objects.Where(g => g.tagName == tag && g.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;
        public string tag { get => owner.tag; set => owner.tag = value; }
        internal override string GetName() => owner.name;
        internal override void SetName(string value) => owner.name = value;

        public bool CompareTag(string tag) => owner.CompareTag(tag);
        public T GetComponent<T>() => owner.GetComponent<T>();
        public Component GetComponent(Type type) => owner.GetComponent(type);
        /// <summary>The T components on this object and all below it, on active objects.</summary>
        public T[] GetComponentsInChildren<T>() => Below(transform).Where(t => t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        static IEnumerable<Transform> Below(Transform t) => new[] { t }.Concat(t.children.SelectMany(Below));
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        /// <summary>Disabled behaviours get no Start/Update/LateUpdate; switching sends OnEnable/OnDisable to an awake script on an active object.</summary>
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy)
                    Runtime.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => !destroyed && enabledFlag && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Runs the routine at once up to its first yield; null (and an error) on an inactive object, like Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Runtime.coroutines.Add(co);
            Runtime.Advance(co);
            return co;
        }

        /// <summary>Also stops the coroutine that is running now: it ends at its next yield.</summary>
        public void StopCoroutine(Coroutine routine) { if (!(routine is null) && routine.owner == this) routine.done = true; }
        public void StopAllCoroutines() { foreach (Coroutine co in Runtime.coroutines) if (co.owner == this) co.done = true; }

        /// <summary>Calls the method (by name, also private) after <paramref name="time"/> seconds of game time.</summary>
        public void Invoke(string methodName, float time) => Runtime.invokes.Add(new Runtime.DelayedCall(this, methodName, Runtime.time + time));
        /// <summary>All of this script's pending Invokes, or those of one method.</summary>

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal double waitUntil;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A coroutine that yields one waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>A coroutine that yields one waits until isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
        public virtual float progress => 1f;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
