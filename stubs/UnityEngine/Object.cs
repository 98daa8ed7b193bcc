// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour and ScriptableObject. Messages are found by name; the frame loop is in Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        public static implicit operator bool(Object o) => !IsNull(o);

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        // As in the engine, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// This uses reference equality, so a destroyed object's Equals(null) is false. Unity's
        /// Equals goes through the same null check as ==, which gives true.
        /// </summary>
        public override bool Equals(object other) => base.Equals(other);

        public override int GetHashCode() => base.GetHashCode();

        /// <summary>
        /// This returns only the name. Unity's ToString adds the type in parentheses, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() => name;

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
                Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
                Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null)
                go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go)
                return (T)(Object)Engine.Clone(go);
            if (original is Component c)
            {
                GameObject clone = Engine.Clone(c.gameObject);
                return (T)(Object)clone.components[c.gameObject.components.IndexOf(c)];
            }
            T copy = (T)Activator.CreateInstance(original.GetType(), true);
            Engine.CopyFields(original, copy, null);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>()
                .Where(c => !(c is Behaviour b) || b.enabled).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool activeSelfValue = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject => this;

        public int layer { get; set; }

        public bool activeSelf => activeSelfValue;

        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy)
                Engine.ActiveChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            // Only the first type of each RequireComponent is added. Unity also adds its second
            // and third types.
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null && req.m_Type0 != typeof(Transform))
                    AddComponent(req.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform)
                    return transform;
                RectTransform rect = new RectTransform();
                rect.TakeOver(transform);
                components[0] = rect;
                rect.gameObject = this;
                transform = rect;
                return rect;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb && activeInHierarchy)
                mb.Activate();
            return c;
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is Transform t)
                transform = t;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            found.AddRange(t.gameObject.components.OfType<T>());
            foreach (Transform child in t.children)
                Collect(child, found, includeInactive);
        }
    }

    public class Component : Object
    {
        GameObject owner;

        public GameObject gameObject
        {
            get => owner;
            // The name is copied once, when the component is attached, so a later rename of either
            // one is not shared. In Unity a component's name is always its game object's name.
            internal set { owner = value; name = value.name; }
        }

        public Transform transform => owner.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool enabledValue = true;

        public bool enabled
        {
            get => enabledValue;
            set
            {
                if (enabledValue == value)
                    return;
                enabledValue = value;
                if (!value && this is Collider2D collider)
                    Engine.DropContacts(collider);
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy)
                {
                    if (value)
                        mb.Activate();
                    else
                        mb.Deactivate();
                }
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableSent;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return messages[(type, name)] = found;
        }

        // Runs a message if the behaviour has it; an exception is logged and the frame goes on.
        internal void Send(string message, object arg = null)
        {
            MethodInfo m = FindMessage(GetType(), message);
            if (m == null)
                return;
            try
            {
                object result = m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
                if (result is IEnumerator routine)
                    StartCoroutine(routine);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Awake once, then OnEnable when enabled; called when the behaviour becomes active.
        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy && !onEnableSent)
            {
                onEnableSent = true;
                Send("OnEnable");
            }
        }

        // OnDisable once for each OnEnable.
        internal void Deactivate()
        {
            if (onEnableSent)
            {
                onEnableSent = false;
                Send("OnDisable");
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in Engine.coroutines.Where(c => c.owner == this))
                co.done = true;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add((this, methodName, Time.timeAsDouble + time));
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }
    }

    public class StateMachineBehaviour : ScriptableObject { }
}
