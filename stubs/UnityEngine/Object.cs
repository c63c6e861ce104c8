// Stand-in for the Unity engine (not Unity): objects, components and behaviours, written from the
// scripts' calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver }

    public class Object
    {
        [NonSerialized] internal bool destroyed;

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0f) => Host.destroys.Add((obj, Host.now + t));

        /// <summary>
        /// Unity keeps only root objects and warns for any other, but here the root of whatever
        /// object is passed is kept.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Host.Clone(original, null);
            var t = (copy as GameObject)?.transform ?? ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Host.Clone(original, parent);

        /// <summary>
        /// Only components are collected, so asking for GameObject gives an empty array here, while
        /// Unity returns the game objects themselves.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object =>
            Host.objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        public static T FindAnyObjectByType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        internal bool kept;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Host.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
        }

        internal IEnumerable<GameObject> Subtree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Subtree()));

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (!value && wasActive)
            {
                // Deactivating only stops coroutines in this stub, while Unity also calls
                // OnDisable on each behaviour that goes inactive.
                foreach (var b in Subtree().SelectMany(o => o.components.OfType<MonoBehaviour>())) Host.StopCoroutines(b);
            }
            else if (value && activeInHierarchy)
            {
                foreach (var o in Subtree().Where(o => o.activeInHierarchy).ToList())
                    foreach (var b in o.components.OfType<MonoBehaviour>().ToList())
                        if (!b.awoken) b.Wake();
                        else if (b.enabled) Host.Call(b, "OnEnable");
            }
        }

        /// <summary>Adds first the components that T's RequireComponent names, if missing.</summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            Attach(c);
            if (c is MonoBehaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        /// <summary>
        /// This search, like GetComponentsInChildren below, also looks in inactive objects, while
        /// Unity's overloads without includeInactive skip them.
        /// </summary>
        public T GetComponentInChildren<T>() => Subtree().SelectMany(o => o.components.OfType<T>()).FirstOrDefault();
        /// <summary>
        /// An undefined tag simply fails to match here, where Unity reports an error.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.activeInHierarchy && o.tag == tag);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.Subtree().SelectMany(o => o.components.OfType<T>()).ToArray();
        public bool CompareTag(string tag) => go.CompareTag(tag);

        /// <summary>Calls the method, private too, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, SendMessageOptions options) => Host.Send(go, methodName);
    }

    public class Behaviour : Component
    {
        bool on = true;

        public bool enabled
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                // Turning a behaviour off calls nothing here, while Unity calls OnDisable.
                if (value && this is MonoBehaviour b && b.awoken && go.activeInHierarchy) Host.Call(b, "OnEnable");
            }
        }

        public bool isActiveAndEnabled => on && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        internal void Wake()
        {
            awoken = true;
            Host.Call(this, "Awake");
            if (enabled) Host.Call(this, "OnEnable");
        }

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Host.now + time));
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this);
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class AudioClip : Object { }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>A running routine; yielding it waits until it ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int frame;
        internal double wakeAt;

        internal bool Due => routine.Current switch
        {
            Coroutine c => c.done,
            WaitForSeconds _ => Host.frame > frame && Host.now >= wakeAt - Host.Slack,
            _ => Host.frame > frame,
        };

        internal void Advance()
        {
            if (!routine.MoveNext())
            {
                done = true;
                return;
            }
            frame = Host.frame;
            if (routine.Current is WaitForSeconds w) wakeAt = Host.now + w.seconds;
        }
    }
}
