// Stand-in for the Unity player loop: the host side that the example program and the tests
// drive. It keeps the world of objects, builds the registered scenes, runs frames of 1/60 s and
// records what leaves the program (native calls, URLs, logs, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        internal sealed class Timer
        {
            internal readonly Object target;
            internal readonly string method;
            internal float left;
            internal Timer(Object target, string method, float left) { this.target = target; this.method = method; this.left = left; }
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> invokes = new List<Timer>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<Timer> destroys = new List<Timer>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        static int frame;
        static bool building;

        /// <summary>What left the program, a line each: native calls, URLs, logs, quit.</summary>
        public static readonly List<string> Output = new List<string>();
        /// <summary>Exceptions the game's code threw; Unity logs them and goes on.</summary>
        public static readonly List<string> Errors = new List<string>();
        public static bool Echo = true;
        public static string Scene { get; private set; }
        public static bool QuitCalled { get; internal set; }

        /// <summary>Empties the world and time, and keeps PlayerPrefs in the given file.</summary>
        public static void Reset(string prefsFile)
        {
            foreach (GameObject g in objects.ToList()) Kill(g);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            toStart.Clear();
            destroys.Clear();
            scenes.Clear();
            resources.Clear();
            iTween.Clear();
            Physics2D.touching.Clear();
            AndroidJavaClass.Answers.Clear();
            Output.Clear();
            Errors.Clear();
            pendingScene = Scene = null;
            QuitCalled = false;
            Time.timeScale = 1f;
            Time.realtimeSinceStartup = 0f;
            PlayerPrefs.Open(prefsFile);
        }

        public static void AddScene(string name, Action build) => scenes[name] = build;
        public static void AddResource(string path, Object asset) => resources[path] = asset;

        /// <summary>Builds a prefab: an asset that is in no scene, so nothing updates, finds or destroys it.</summary>
        public static GameObject Prefab(Func<GameObject> make)
        {
            bool was = building;
            building = true;
            GameObject root = make();
            building = was;
            root.asset = true;
            objects.RemoveAll(g => Tree(root).Contains(g));
            return root;
        }

        /// <summary>Runs one frame: scene load, Start, FixedUpdate and physics, Update, Invoke, coroutines, tweens, Destroy.</summary>
        public static void Frame()
        {
            frame++;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            if (pendingScene != null) LoadPending();
            foreach (MonoBehaviour m in toStart.ToList())
            {
                if (m.destroyed) toStart.Remove(m);
                if (m.destroyed || !m.enabled || !m.gameObject.activeInHierarchy) continue;
                toStart.Remove(m);
                m.started = true;
                Send(m, "Start");
            }
            // Unity calls FixedUpdate on a fixed time step, zero or more times a frame. Here
            // FixedUpdate and the physics step run once per frame with the scaled frame time, or
            // not at all when timeScale is zero.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step(Time.deltaTime);
            }
            // Unity follows Update with LateUpdate; this loop never sends LateUpdate.
            Broadcast("Update");
            Tick(invokes, t => { if (t.target) Send((Component)t.target, t.method); });
            foreach (Coroutine c in coroutines.ToList())
            {
                // Unity stops all of an object's coroutines when the object is deactivated. Here a
                // coroutine of an inactive object only pauses, and it resumes if the object
                // becomes active again.
                if (c.owner.destroyed) c.done = true;
                else if (c.owner.gameObject.activeInHierarchy && c.frame != frame) Guard(c.Step);
            }
            coroutines.RemoveAll(c => c.done);
            iTween.Tick();
            Tick(destroys, t => Kill((GameObject)t.target));
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        /// <summary>Sends a message such as OnApplicationPause(bool) to every live behaviour, as Unity does.</summary>
        public static void Send(string message, object arg)
        {
            foreach (MonoBehaviour m in Behaviours().Where(m => m.awoken)) Send(m, message, arg);
        }

        internal static void LoadScene(string name) => pendingScene = name;

        static void LoadPending()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Kill(g);
            int first = objects.Count;
            building = true;
            scenes[name]();
            building = false;
            Scene = name;
            foreach (GameObject g in objects.Skip(first).Where(g => g.transform.parent == null).ToList()) Wake(g);
        }

        internal static void Created(GameObject g) => objects.Add(g);
        internal static List<GameObject> Live() => objects.Where(g => !g.destroyed).ToList();

        internal static IEnumerable<GameObject> Tree(GameObject root) =>
            new[] { root }.Concat(root.transform.children.SelectMany(c => Tree(c.gameObject)));

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        internal static IEnumerable<Object> Find(Type type) =>
            Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);

        static bool IsAsset(GameObject g) => g.transform.parent == null ? g.asset : IsAsset(g.transform.parent.gameObject);

        /// <summary>Awake (once) and OnEnable for each behaviour of an object that has become live and active.</summary>
        internal static void Wake(GameObject g)
        {
            if (building || IsAsset(g) || !g.activeInHierarchy) return;
            foreach (GameObject child in Tree(g).Where(c => c.activeInHierarchy).ToList())
                foreach (Component c in child.components.ToList()) Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (building || c.destroyed || IsAsset(c.gameObject) || !(c is MonoBehaviour m)) return;
            if (!m.awoken)
            {
                m.awoken = true;
                toStart.Add(m);
                Send(m, "Awake");
            }
            if (m.enabled) Send(m, "OnEnable");
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in Behaviours().Where(m => m.started && m.enabled)) Send(m, message);
        }

        /// <summary>Calls the named message on every behaviour of an object, whether or not it is enabled.</summary>
        internal static void SendAll(GameObject g, string message, object arg)
        {
            foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) Send(m, message, arg);
        }

        internal static void Send(Component target, string name, object arg = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(mi => mi.Name == name);
                methods[(type, name)] = method;
            }
            if (method == null || target.destroyed) return;
            Guard(() =>
            {
                try
                {
                    method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            });
        }

        /// <summary>Runs game code; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Errors.Add(e.ToString());
                Console.Error.WriteLine(e.GetType().Name + ": " + e.Message);
            }
        }

        internal static void Print(string line)
        {
            Output.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, root = routine, frame = frame };
            c.stack.Push(routine);
            coroutines.Add(c);
            Guard(c.Step);
            return c;
        }

        static void Tick(List<Timer> timers, Action<Timer> due)
        {
            foreach (Timer t in timers.ToList())
            {
                if ((t.left -= Time.deltaTime) > 0) continue;
                timers.Remove(t);
                due(t);
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add(new Timer(obj, null, t));
        }

        /// <summary>
        /// No OnDisable or OnDestroy is sent when objects go, whether through Destroy, a scene load
        /// or Reset. Unity calls both on each behaviour of a destroyed object.
        /// </summary>
        static void Kill(GameObject root)
        {
            foreach (GameObject g in Tree(root).ToList())
            {
                g.destroyed = true;
                g.components.ForEach(x => x.destroyed = true);
                objects.Remove(g);
            }
            root.transform.Detach();
        }

        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            GameObject source = (GameObject)(Object)original;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            bool was = building;
            building = true;
            GameObject copy = CopyTree(source, map);
            building = was;
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = position.HasValue ? rotation : source.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            Wake(copy);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject g = source.transform is RectTransform ? new GameObject(source.name, typeof(RectTransform)) : new GameObject(source.name);
            g.tag = source.tag;
            g.layer = source.layer;
            g.active = source.active;
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            map[source] = g;
            map[source.transform] = g.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children) g.transform.Adopt(CopyTree(child.gameObject, map).transform);
            return g;
        }

        /// <summary>
        /// Copies what Unity serializes: every field of the engine's own components, the public
        /// fields of the game's. A reference into the copied hierarchy points at its copy.
        /// </summary>
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            // Unity also copies private fields marked [SerializeField] and skips public fields
            // marked [NonSerialized]. Here only the public or private status decides.
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || t.Assembly == typeof(Engine).Assembly) f.SetValue(copy, Remap(f.GetValue(source), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped)) return mapped;
            if (value is Array a)
            {
                Array b = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                return b;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object e in list) n.Add(Remap(e, map));
                return n;
            }
            // An instance of a plain class is shared by the original and the copy here. Unity
            // serializes a [Serializable] class by value, so its copy gets its own instance.
            return value;
        }
    }
}
