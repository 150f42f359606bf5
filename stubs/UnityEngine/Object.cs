// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): headless, with the engine's lifetime rules that the game
// relies on (delayed Destroy, destroyed objects equal null, messages found by name, activation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj) EngineLoop.destroyQueue.Add(obj);
        }

        /// <summary>
        /// Does nothing in this stub, while Unity keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone.Copy(original, null, false);

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Clone.Copy(original, parent, worldPositionStays);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Clone.Copy(original, null, false);
            var t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        /// <summary>Active objects of type T in hierarchy order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
            => EngineLoop.Roots().SelectMany(r => r.GetComponentsInChildren<T>(false)).ToArray();

        internal void MarkDestroyed()
        {
            destroyed = true;
            OnDestroyed();
        }

        internal virtual void OnDestroyed() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool inScene;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            // The stub gives every new object a RectTransform, while Unity gives a plain Transform
            // to an object made with the GameObject constructor.
            components.Add(new RectTransform { gameObject = this });
            if (inScene) EngineLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null ? inScene : transform.parent.gameObject.activeInHierarchy);
        internal bool InScene => transform.parent == null ? inScene : transform.parent.gameObject.InScene;

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        /// <summary>Awake, then OnEnable, down the hierarchy, for what is now active.</summary>
        internal void Activate()
        {
            foreach (var c in components.ToArray())
                if (c is Behaviour b && !b.destroyed) b.Wake();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (var c in components.ToArray())
                if (c is Behaviour b && b.awoken && b.enabled) b.Disable();
            foreach (var child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Deactivate();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.components.OfType<T>());
            foreach (var child in go.transform.children) Collect(child.gameObject, includeInactive, list);
        }

        /// <summary>Calls the named method on every component of this object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var c in components.ToArray())
                Messages.Send(c, methodName, value);
        }

        /// <summary>An active object of the scene with that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in EngineLoop.Roots())
            {
                // Only the object's own name is matched here, so a name with '/' is not followed
                // as a hierarchy path as it is in Unity.
                var found = root.GetComponentsInChildren<Transform>(false).FirstOrDefault(t => t.name == name);
                if (found != null) return found.gameObject;
            }
            return null;
        }

        internal override void OnDestroyed()
        {
            foreach (var child in transform.children.ToArray()) child.gameObject.MarkDestroyed();
            foreach (var c in components.ToArray()) c.MarkDestroyed();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Messages.Send(this, "OnEnable"); else Disable();
            }
        }

        internal bool Live => !destroyed && isEnabled && awoken && gameObject.activeInHierarchy;

        internal void Wake()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
            }
            if (isEnabled && !destroyed) Messages.Send(this, "OnEnable");
        }

        internal void Disable()
        {
            Messages.Send(this, "OnDisable");
            EngineLoop.coroutines.RemoveAll(r => r.owner == this);
        }

        internal override void OnDestroyed()
        {
            if (awoken)
            {
                if (isEnabled && gameObject.activeInHierarchy) Disable();
                Messages.Send(this, "OnDestroy");
            }
            gameObject.components.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Starts even on an inactive object in this stub, whereas Unity refuses with an error when
        /// the object is inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            co.Step();
            if (!co.done) EngineLoop.coroutines.Add(co);
            return co;
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the instance in this stub, whereas Unity also sends Awake and OnEnable
        /// to a new ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, endOfFrame;
        internal int resumeFrame;
        internal float resumeTime;

        internal void Step()
        {
            endOfFrame = false;
            if (!routine.MoveNext()) { done = true; return; }
            resumeFrame = Time.frameCount + 1;
            resumeTime = 0;
            if (routine.Current is WaitForSeconds w) { resumeTime = Time.time + w.seconds; resumeFrame = 0; }
            else if (routine.Current is WaitForEndOfFrame) { endOfFrame = true; resumeFrame = Time.frameCount; }
        }

        internal bool Ready(bool atEndOfFrame)
            => endOfFrame == atEndOfFrame && Time.frameCount >= resumeFrame && Time.time >= resumeTime - 1e-4f;
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }
}
