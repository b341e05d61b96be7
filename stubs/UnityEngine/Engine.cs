// A stand-in for the Unity engine: the frame loop, scene loading, messages, coroutines and the
// 2-D physics step, plus Time, Input, Application, GUI and Screen. Engine is the host's side: the
// example and the tests register scenes, give input and run frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Each frame is a fixed 0.02 seconds of scaled time with at most one FixedUpdate, unlike
        /// Unity, where frame length follows real time and a frame may run zero or several fixed
        /// steps.
        /// </summary>
        internal const float FrameTime = 0.02f;
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static bool Quit { get; internal set; }
        /// <summary>The GUI buttons drawn in the last frame.</summary>
        public static List<(Rect rect, string text)> Buttons { get; private set; } = new List<(Rect, string)>();
        /// <summary>Every live object that is active in the hierarchy, in creation order.</summary>
        public static IEnumerable<GameObject> Objects { get { return Live(); } }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static List<(Rect rect, string text)> drawn = new List<(Rect, string)>();
        internal static string levelToLoad;
        static bool loading;
        static int frame;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double until, int frame)> routines = new List<(MonoBehaviour, IEnumerator, double, int)>();
        static List<(Collider a, Collider b)> contacts = new List<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Clears everything, time and input too, and loads the scene if one is named.</summary>
        public static void Start(string scene = null)
        {
            foreach (GameObject g in objects.ToList())
                Remove(g);
            doomed.Clear();
            routines.Clear();
            contacts.Clear();
            Input.Reset();
            Time.timeScale = 1;
            Time.time = 0;
            Quit = false;
            levelToLoad = null;
            if (scene != null)
                Load(scene);
        }

        public static void Frame()
        {
            frame++;
            Input.NextFrame();
            Time.time += Time.deltaTime;
            if (Time.timeScale > 0)
            {
                Send("FixedUpdate");
                Step();
                Flush();
            }
            Send("Update");
            foreach (var r in routines.Where(r => r.frame < frame && r.until <= Time.time + 1e-4).ToList())
            {
                routines.Remove(r);
                if (r.owner != null && r.owner.gameObject.activeInHierarchy)
                    Resume(r.owner, r.routine);
            }
            Flush();
            Send("LateUpdate");
            drawn = new List<(Rect, string)>();
            Send("OnGUI");
            Buttons = drawn;
            if (levelToLoad != null)
            {
                string name = levelToLoad;
                levelToLoad = null;
                Load(name);
            }
        }

        internal static IEnumerable<GameObject> Live() { return objects.Where(g => g.activeInHierarchy).ToList(); }

        // Removes every object not kept by DontDestroyOnLoad, builds the scene, then wakes what it built.
        static void Load(string name)
        {
            foreach (GameObject g in objects.ToList())
                if (g.transform.parent is null && !g.kept)
                    Remove(g);
            int first = objects.Count;
            loading = true;
            Scenes[name]();
            loading = false;
            foreach (GameObject g in objects.Skip(first).ToList())
                if (g.activeInHierarchy)
                    g.components.ToList().ForEach(Wake);
            Flush();
        }

        internal static void Wake(GameObject g)
        {
            g.components.ToList().ForEach(Wake);
            foreach (Transform child in g.transform.children.ToList())
                if (child.gameObject.activeSelf)
                    Wake(child.gameObject);
        }

        internal static void Wake(Component c)
        {
            if (loading || c.awake)
                return;
            c.awake = true;
            Call(c, "Awake");
            if (!(c is Behaviour b) || b.enabled)
                Call(c, "OnEnable");
        }

        // Copies a game object with its children and components; references among the copied parts
        // are pointed at the copies.
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(original, null, map);
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object copy))
                            f.SetValue(c, copy);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            // The clone is always made active here, unlike Unity, where a copy of an inactive
            // object stays inactive.
            root.SetActive(true);
            return root;
        }

        static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            copy.SetActive(false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)c.Clone();
                clone.awake = clone.started = false;
                (clone as Renderer)?.Unshare();
                copy.components.Add(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            if (parent != null)
                copy.SetActive(original.activeSelf);
            return copy;
        }

        internal static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is Component c)
                c.gameObject.components.Remove(c);
            if (o is GameObject g)
            {
                g.components.ForEach(part => part.destroyed = true);
                objects.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
                foreach (Transform child in g.transform.children.ToList())
                    Remove(child.gameObject);
            }
        }

        static void Flush()
        {
            foreach (Object o in doomed.ToList())
                if (!o.destroyed)
                    Remove(o);
            doomed.Clear();
        }

        // Sends a frame message to every live, enabled MonoBehaviour, with Start before its first one.
        static void Send(string message)
        {
            foreach (MonoBehaviour b in Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
            {
                if (b.destroyed || !b.awake || !b.enabled || !b.gameObject.activeInHierarchy)
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
                Call(b, message);
            }
            Flush();
        }

        internal static void Call(Component c, string message, object argument = null)
        {
            if (!(c is MonoBehaviour))
                return;
            if (!methods.TryGetValue((c.GetType(), message), out MethodInfo m))
                methods[(c.GetType(), message)] = m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, an exception in a script is logged and the frame goes on.
                Console.Error.WriteLine(e.InnerException);
            }
        }

        // Runs a coroutine to its next yield; a WaitForSeconds counts scaled time from now.
        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), frame));
        }

        // Moves the bodies, then sends trigger and collision messages for the overlapping colliders.
        static void Step()
        {
            IEnumerable<GameObject> live = Live();
            // Bodies move only by added force and set velocity, with no gravity, unlike Unity,
            // where a Rigidbody falls under gravity by default.
            foreach (Rigidbody body in live.Select(g => g.rigidbody).Where(r => r != null))
            {
                if (!body.isKinematic)
                {
                    body.velocity += body.force * FrameTime;
                    body.transform.position += body.velocity * FrameTime;
                }
                body.force = Vector3.zero;
            }
            var colliders = live.Select(g => g.GetComponent<Collider>()).Where(c => c != null)
                .Select(c => (c, p: (Vector2)c.transform.position, r: Math.Max(c.transform.lossyScale.x, c.transform.lossyScale.y) / 2)).ToList();
            var touching = new List<(Collider a, Collider b)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if ((colliders[i].p - colliders[j].p).magnitude < colliders[i].r + colliders[j].r)
                        touching.Add((colliders[i].c, colliders[j].c));
            var before = new HashSet<(Collider, Collider)>(contacts);
            foreach (var (a, b) in touching)
            {
                // Trigger messages are sent for any overlapping pair that has a trigger, with or
                // without a Rigidbody, unlike Unity, where one of the two must have a Rigidbody.
                if (a.isTrigger || b.isTrigger)
                    Tell(a, b, before.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!before.Contains((a, b)))
                    Tell(a, b, "OnCollisionEnter");
            }
            foreach (var (a, b) in contacts.Except(touching))
                if (a != null && b != null && (a.isTrigger || b.isTrigger))
                    Tell(a, b, "OnTriggerExit");
            contacts = touching;
        }

        static void Tell(Collider a, Collider b, string message)
        {
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (Component c in self.gameObject.components.ToList())
                    Call(c, message, message == "OnCollisionEnter" ? new Collision(other.transform) : (object)other);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        internal static double time;
    }

    public static class Input
    {
        static HashSet<string> next = new HashSet<string>(), down = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector2? nextClick;
        internal static Vector2? click;

        /// <summary>Key down in the next frame, by name ("escape", "4", "joystick button 7").</summary>
        public static void PressKey(string name) { next.Add("key " + name); }
        /// <summary>Virtual button down in the next frame.</summary>
        public static void PressButton(string name) { next.Add("button " + name); }
        public static void SetAxis(string name, float value) { axes[name] = value; }
        /// <summary>Mouse button 0 down in the next frame at a screen point, top left origin like GUI rects.</summary>
        public static void Click(float x, float y) { nextClick = new Vector2(x, y); }

        internal static void NextFrame()
        {
            down = next;
            next = new HashSet<string>();
            click = nextClick;
            nextClick = null;
        }

        internal static void Reset()
        {
            next.Clear();
            down.Clear();
            axes.Clear();
            click = nextClick = null;
        }

        public static bool GetKey(string name) { return down.Contains("key " + name); }
        public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
        /// <summary>
        /// GetKeyDown is the same as GetKey here, because a pressed key is down only in the one
        /// frame after it is pressed; in Unity, GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKeyDown(string name) { return GetKey(name); }
        public static bool GetKeyDown(KeyCode key) { return GetKey(key); }
        public static bool GetButtonDown(string name) { return down.Contains("button " + name); }
        public static float GetAxisRaw(string name) { return axes.TryGetValue(name, out float value) ? value : 0; }
        public static bool GetMouseButton(int button) { return button == 0 && click != null; }

        static string Name(KeyCode key)
        {
            string name = key.ToString();
            return name.StartsWith("Alpha") ? name.Substring(5) : name.ToLowerInvariant();
        }
    }

    public static class Application
    {
        public static bool isEditor { get { return false; } }
        public static void LoadLevel(string name) { Engine.levelToLoad = name; }
        public static void Quit() { Engine.Quit = true; }
    }

    public static class GUI
    {
        public static GUISkin skin { get; set; }

        public static bool Button(Rect position, string text)
        {
            Engine.drawn.Add((position, text));
            return Input.click is Vector2 p && position.Contains(p);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 800 by 600 screen, unlike Unity, which reports the real window size.
        /// </summary>
        public static int width { get { return 800; } }
        public static int height { get { return 600; } }
    }
}
