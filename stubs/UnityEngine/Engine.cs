// Stand-in for the game engine's player loop. Not part of the engine's API: the host (the example
// or a test) resets it, steps frames and reads what happened (log lines, sounds played).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object target, double at)> destroyQueue = new List<(Object, double)>();
        static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static int frameCount;
        static GameObject pressed;
        static bool mouseWasHeld;

        /// <summary>Every line that Debug printed.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>The errors among them, exceptions in messages and coroutines included.</summary>
        public static readonly List<string> Errors = new List<string>();
        /// <summary>Names of the clips that audio sources started, in order.</summary>
        public static readonly List<string> Played = new List<string>();

        /// <summary>A clean engine: no objects, time 0, the default screen, the saved data of dataPath.</summary>
        public static void Reset(string dataPath, string scene = "Scene")
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null)
                    DestroyNow(go);
            foreach (GameObject go in objects)
                go.destroyed = true;
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            contacts.Clear();
            pressed = null;
            mouseWasHeld = false;
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            Screen.width = 1920;
            Screen.height = 1080;
            Directory.CreateDirectory(dataPath);
            Application.Reset(dataPath);
            PlayerPrefs.Reset();
            Resources.cache.Clear();
            Random.InitState(1);
            SceneManagement.SceneManager.Reset(scene);
            Log.Clear();
            Errors.Clear();
            Played.Clear();
            Analytics.Analytics.Sent.Clear();
        }

        /// <summary>One frame of dt seconds.</summary>
        public static void Step(float dt = 1 / 60f)
        {
            frameCount++;
            Time.Advance(dt);
            foreach (MonoBehaviour mb in Behaviours().Where(b => !b.started).ToList())
                if (mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    mb.Send("Start");
                }
            Mouse();
            // FixedUpdate goes out once per step whatever dt is, while Unity runs it once per
            // fixed timestep (0.02 s by default). A 0.1 s frame would get five calls there and one
            // here.
            Broadcast("FixedUpdate");
            Contacts();
            Broadcast("Update");
            foreach (var call in invokes.Where(i => i.at <= Time.timeAsDouble).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed)
                    call.owner.CallInvoke(call.method);
            }
            foreach (Coroutine co in coroutines.Where(c => c.Ready(false)).ToList())
                co.Advance();
            foreach (Coroutine co in coroutines.Where(c => c.Ready(true)).ToList())
                co.Advance();
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            foreach (var entry in destroyQueue.Where(d => d.at <= Time.timeAsDouble).ToList())
            {
                destroyQueue.Remove(entry);
                if (!entry.target.destroyed)
                    DestroyNow(entry.target);
            }
            SceneManagement.SceneManager.LoadPending();
        }

        /// <summary>Frames of dt until the given seconds have passed.</summary>
        public static void Run(float seconds, float dt = 1 / 60f)
        {
            for (double end = Time.unscaledTimeAsDouble + seconds - dt / 2; Time.unscaledTimeAsDouble < end;)
                Step(dt);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && mb.isActiveAndEnabled && !mb.destroyed)
                    mb.Send(message);
        }

        static void CallInvoke(this MonoBehaviour owner, string method)
        {
            MethodInfo m = MonoBehaviour.FindMessage(owner.GetType(), method);
            if (m == null)
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
            else
                owner.Send(method);
        }

        // OnMouseDown to the objects of the collider under the mouse when the button goes down,
        // OnMouseUp to the same objects when it goes up.
        static void Mouse()
        {
            if (Input.mouseButtonHeld && !mouseWasHeld && Camera.main)
            {
                Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The first enabled collider in object order whose bounds hold the point is
                // pressed, with no regard to depth or layer, while Unity sends OnMouseDown to the
                // nearest collider hit by a ray from the camera.
                pressed = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>()
                    .FirstOrDefault(c => c.enabled && c.bounds.Intersects(new Bounds(p, Vector3.zero)))?.gameObject;
                pressed?.Message("OnMouseDown");
            }
            else if (!Input.mouseButtonHeld && mouseWasHeld && pressed)
                pressed.Message("OnMouseUp");
            mouseWasHeld = Input.mouseButtonHeld;
        }

        static void Message(this GameObject go, string message)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                if (mb.isActiveAndEnabled)
                    mb.Send(message);
        }

        // OnTriggerEnter2D/Exit2D when two enabled colliders on active objects begin or stop overlapping.
        static void Contacts()
        {
            // Any two overlapping enabled colliders on different objects count as touching. Unity
            // sends trigger messages only when one of the pair is a trigger and a Rigidbody2D is
            // involved, and it also sends OnTriggerStay2D, which is never sent here.
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].gameObject != live[j].gameObject && live[i].bounds.Intersects(live[j].bounds))
                        now.Add((live[i], live[j]));
            foreach (var pair in now.Where(p => !contacts.Contains(p)).ToList())
                Touch("OnTriggerEnter2D", pair);
            foreach (var pair in contacts.Where(p => !now.Contains(p)).ToList())
                Touch("OnTriggerExit2D", pair);
            contacts = now;
        }

        // A collider that goes inactive or is disabled leaves its contacts at once.
        internal static void DropContacts(Collider2D collider)
        {
            foreach (var pair in contacts.Where(p => p.Item1 == collider || p.Item2 == collider).ToList())
            {
                contacts.Remove(pair);
                Touch("OnTriggerExit2D", pair);
            }
        }

        static void Touch(string message, (Collider2D a, Collider2D b) pair)
        {
            foreach (var (self, other) in new[] { (pair.a, pair.b), (pair.b, pair.a) })
                if (!self.destroyed && self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour mb in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                        mb.Send(message, other);
        }

        // Awake/OnEnable or OnDisable down the tree whose active state changed; deactivating stops coroutines.
        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToList())
            {
                if (c is MonoBehaviour mb && active)
                    mb.Activate();
                else if (c is MonoBehaviour other)
                {
                    other.StopAllCoroutines();
                    other.Deactivate();
                }
                else if (c is Collider2D collider && !active)
                    DropContacts(collider);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    ActiveChanged(child.gameObject, active);
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroyQueue.Add((obj, Time.timeAsDouble + t));

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList())
                    DestroyComponent(c);
                go.transform.SetParent(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                mb.Deactivate();
                if (mb.awoken)
                    mb.Send("OnDestroy");
            }
            c.destroyed = true;
        }

        /// <summary>Sends a message to every behaviour, as the engine does for OnApplicationQuit.</summary>
        public static void SendToAll(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                mb.Send(message);
        }

        // Clones a tree with its components and their serialized fields (all of a renderer's or a
        // collider's); references inside the tree point at the clones.
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(original, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            copy.name = original.name + "(Clone)";
            copy.SetActive(original.activeSelf);
            return copy;
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name);
            go.SetActive(false);
            go.layer = original.layer;
            if (original.transform is RectTransform)
                go.AddComponent<RectTransform>();
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.SetParent(parent);
            go.transform.localPosition = original.transform.localPosition;
            go.transform.localRotation = original.transform.localRotation;
            go.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Skip(1))
            {
                Component added = (Component)Activator.CreateInstance(c.GetType(), true);
                go.components.Add(added);
                added.gameObject = go;
                map[c] = added;
            }
            foreach (Transform child in original.transform.children)
                CloneTree(child.gameObject, go.transform, map).SetActive(child.gameObject.activeSelf);
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (JsonUtility.Serialized(f) || from is Renderer || from is Collider2D)
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour b)
                ((Behaviour)to).enabled = b.enabled;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is System.Collections.IList list && !(value is Array))
            {
                var copy = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            // A plain serializable class instance is shared with the original here, while Unity's
            // Instantiate gives the clone its own copy.
            return value;
        }
    }
}
