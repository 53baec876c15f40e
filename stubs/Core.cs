// Stand-in for Unity's object model and player loop: objects, components, behaviours, Instantiate,
// Invoke, coroutines and the frame order (Start, Update, Invoke, coroutines, animators, LateUpdate, triggers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Audio;

namespace UnityEngine
{
    /// <summary>
    /// Equality here is plain reference equality, unlike Unity, which overloads == so that a
    /// destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        internal int id = EngineHost.NextId();
        string _name = "";
        // A component's name is its object's name.
        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : _name;
            set { if (this is Component c && c.go != null) c.go.name = value; else _name = value; }
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original);
        /// <summary>
        /// Returns only the name, unlike Unity's Object.ToString, which also adds the type in
        /// parentheses.
        /// </summary>
        public override string ToString() => name;
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        /// <summary>
        /// Checks each parent whether it is active or not, unlike Unity, whose GetComponentInParent
        /// returns by default only components on active GameObjects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { _enabled = value; EngineHost.Refresh(go); }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; private set; }
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        internal bool alive = true;

        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)Attach(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            EngineHost.objects.Add(this);
            foreach (Type t in types)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        internal void SetActiveQuiet(bool value) => activeSelf = value;

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            EngineHost.Refresh(this);
            return c;
        }

        internal Component Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in components)
                if (c is T t) list.Add(t);
            return list.ToArray();
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;
        readonly Dictionary<string, Action> messages = new Dictionary<string, Action>();

        // Calls a message method by name (any access level); false when this behaviour has none.
        internal bool Send(string method, object arg = null)
        {
            if (arg != null)
            {
                MethodInfo m = EngineHost.FindMethod(GetType(), method, 1);
                if (m == null) return false;
                EngineHost.Guard(() => m.Invoke(this, new[] { arg }));
                return true;
            }
            if (!messages.TryGetValue(method, out Action a))
            {
                MethodInfo m = EngineHost.FindMethod(GetType(), method, 0);
                a = m == null ? null : (Action)Delegate.CreateDelegate(typeof(Action), this, m);
                messages[method] = a;
            }
            if (a == null) return false;
            EngineHost.Guard(a);
            return true;
        }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Timer { owner = this, method = methodName, due = Time.time + time, seq = EngineHost.NextId() });
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(t => t.owner == this && t.method == methodName);
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(t => t.owner == this);

        /// <summary>
        /// Runs the first step at once even when the object is inactive, unlike Unity, which
        /// refuses to start a coroutine on an inactive GameObject and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartRoutine(this, null, routine);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
            return EngineHost.StartRoutine(this, methodName, routine);
        }
        public void StopCoroutine(string methodName) => EngineHost.routines.RemoveAll(r => r.owner == this && r.name == methodName);
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// The host side of the stand-in: what the Unity player does. Reset clears the scene, Frame runs one frame.
    /// </summary>
    public static class EngineHost
    {
        internal class Timer { public MonoBehaviour owner; public string method; public float due; public int seq; }
        internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public float resumeAt; public int resumeFrame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int lastId;

        public static Action<string> output = Console.WriteLine;
        public static readonly List<string> log = new List<string>();
        public static bool quitRequested;
        public static int errors;
        public static double realTime { get; private set; }

        internal static int NextId() => ++lastId;

        public static void Log(string line)
        {
            log.Add(line);
            output?.Invoke(line);
        }

        /// <summary>Runs game code as Unity does: an exception is logged and the game goes on.</summary>
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                errors++;
                Log("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
            }
        }

        /// <summary>Ends the scene (OnDisable runs on enabled behaviours) and clears time, timers, input and the log.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.alive = false;
                foreach (Component c in go.components)
                    if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; mb.Send("OnDisable"); }
            }
            objects.Clear(); invokes.Clear(); routines.Clear(); touching.Clear(); log.Clear();
            Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            realTime = 0; quitRequested = false; errors = 0;
            Input.Clear();
            Camera.current = null;
            AudioMixerSnapshot.current = null;
            Prime31.AdMob.Reset();
            Advertisements.Advertisement.Reset();
            Billing.BillingStore.Reset();
            Social.Clear();
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            return methods[(type, name, args)] = found;
        }

        static List<MonoBehaviour> Behaviours(GameObject root)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            void Walk(Transform t)
            {
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour mb) list.Add(mb);
                foreach (Transform child in t.children.ToArray()) Walk(child);
            }
            if (root != null) Walk(root.transform);
            else foreach (GameObject go in objects) if (go.transform.parent == null) Walk(go.transform);
            list.Sort((a, b) => a.id.CompareTo(b.id));
            return list;
        }

        /// <summary>
        /// Brings every behaviour under root in line with its object's activity, in creation order:
        /// Awake when first active, OnEnable and OnDisable as it turns on and off.
        /// </summary>
        internal static void Refresh(GameObject root)
        {
            if (!root.alive) return;
            foreach (MonoBehaviour mb in Behaviours(root))
            {
                bool active = mb.gameObject.activeInHierarchy;
                if (active && !mb.awoken)
                {
                    mb.awoken = true;
                    mb.Send("Awake");
                    active = mb.gameObject.activeInHierarchy;
                }
                if (active && mb.enabled && !mb.onEnabled) { mb.onEnabled = true; mb.Send("OnEnable"); }
                else if ((!active || !mb.enabled) && mb.onEnabled)
                {
                    mb.onEnabled = false;
                    if (!active) routines.RemoveAll(r => r.owner == mb);
                    mb.Send("OnDisable");
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine r = new Routine { owner = owner, name = name, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more) { routines.Remove(r); return; }
            // Only WaitForSeconds delays the next step, and anything else yielded resumes next
            // frame, unlike Unity, where yielding a Coroutine makes the caller wait until that
            // coroutine ends.
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            r.resumeFrame = Time.frameCount + 1;
        }

        /// <summary>Runs one frame of the given unscaled length.</summary>
        public static void Frame(float step)
        {
            Time.frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            realTime += step;

            List<MonoBehaviour> all = Behaviours(null);
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && !mb.started) { mb.started = true; mb.Send("Start"); }
            foreach (MonoBehaviour mb in all)
                if (Live(mb) && mb.started) mb.Send("Update");

            List<Timer> due = invokes.FindAll(t => t.due <= Time.time);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
            foreach (Timer t in due)
                if (invokes.Remove(t)) t.owner.Send(t.method);

            foreach (Routine r in routines.ToArray())
                if (routines.Contains(r) && Time.frameCount >= r.resumeFrame && Time.time >= r.resumeAt) Step(r);

            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Animator a in go.GetComponents<Animator>())
                        if (a.enabled) a.Advance(Time.deltaTime);

            foreach (MonoBehaviour mb in all)
                if (Live(mb) && mb.started) mb.Send("LateUpdate");

            CheckTriggers();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour mb) => mb.enabled && mb.gameObject.activeInHierarchy && mb.gameObject.alive;

        /// <summary>OnTriggerEnter2D goes to both objects when two box colliders start to overlap in x and y.</summary>
        static void CheckTriggers()
        {
            // Any two enabled box colliders can pair, with no isTrigger, Rigidbody2D or layer
            // check, and only the enter message is sent; Unity needs a trigger collider and a
            // Rigidbody2D on one side, and also sends stay and exit messages.
            List<BoxCollider2D> boxes = new List<BoxCollider2D>();
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (BoxCollider2D b in go.GetComponents<BoxCollider2D>())
                        if (b.enabled) boxes.Add(b);
            HashSet<(int, int)> now = new HashSet<(int, int)>();
            List<(BoxCollider2D, BoxCollider2D)> entered = new List<(BoxCollider2D, BoxCollider2D)>();
            Bounds[] bounds = boxes.ConvertAll(b => b.bounds).ToArray();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    Bounds a = bounds[i], b = bounds[j];
                    if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y) continue;
                    (int, int) key = (boxes[i].id, boxes[j].id);
                    now.Add(key);
                    if (!touching.Contains(key)) entered.Add((boxes[i], boxes[j]));
                }
            touching.Clear();
            touching.UnionWith(now);
            foreach ((BoxCollider2D a, BoxCollider2D b) in entered)
            {
                SendToAll(a.gameObject, "OnTriggerEnter2D", b);
                SendToAll(b.gameObject, "OnTriggerEnter2D", a);
            }
        }

        internal static bool SendToAll(GameObject go, string method, object arg)
        {
            bool any = false;
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                any |= mb.Send(method, arg);
            return any;
        }

        /// <summary>
        /// Clones the original's whole hierarchy: serialized fields copied, references into the
        /// original pointed at their copies; Awake and OnEnable run on the clone at once.
        /// </summary>
        internal static Object Clone(Object original)
        {
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject Copy(GameObject g, Transform parent)
            {
                GameObject c = new GameObject(g.name, g.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
                c.layer = g.layer;
                if (!g.activeSelf || g == src) c.SetActiveQuiet(false);
                map[g] = c;
                map[g.transform] = c.transform;
                pairs.Add((g.transform, c.transform));
                if (parent != null) { c.transform.parent_ = parent; parent.children.Add(c.transform); }
                foreach (Component comp in g.components)
                    if (!(comp is Transform))
                    {
                        map[comp] = c.Attach((Component)Activator.CreateInstance(comp.GetType(), true));
                        pairs.Add((comp, (Component)map[comp]));
                    }
                foreach (Transform child in g.transform.children) Copy(child.gameObject, c.transform);
                return c;
            }
            GameObject root = Copy(src, null);
            root.name = src.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
                if (to is Transform t) t.CopyLocal((Transform)from);
                else CopyFields(from, to, map);
            root.SetActiveQuiet(src.activeSelf);
            Refresh(root);
            return map[original];
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool serialized = t.Assembly == engine
                        ? t != typeof(MonoBehaviour)
                        : !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
                    if (serialized) f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object c) ? c : o;
                case Array a:
                    Array copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType:
                    IList l = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) l.Add(Remap(item, map));
                    return l;
                // Dictionaries are copied into the clone here, whereas Unity does not serialize
                // them, so a clone's dictionary is whatever its field initializer makes.
                case IDictionary dict:
                    IDictionary d = (IDictionary)Activator.CreateInstance(value.GetType());
                    foreach (DictionaryEntry e in dict) d[e.Key] = Remap(e.Value, map);
                    return d;
            }
            // An instance of a plain serializable class falls through here and is shared by the
            // original and the clone, whereas Unity's Instantiate gives the clone its own copy of
            // each serialized nested class.
            return value;
        }
    }
}
