// Stand-in for the Unity engine (not the engine): the frame loop, clock, input, screen and
// application, driven by a host (the example or the tests).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in: scenes, the frame loop, input and clicks.</summary>
    public static class Engine
    {
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Component> toAwake = new List<Component>();
        internal static int pendingLevel = -1;
        public static bool quit;
        /// <summary>Errors the scripts threw, one line each (also written to stderr).</summary>
        public static List<string> errors = new List<string>();

        public static void RegisterScene(int index, Action build) { scenes[index] = build; }

        /// <summary>Clears everything, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            GameObject.all.Clear(); pendingDestroy.Clear(); toAwake.Clear(); errors.Clear();
            pendingLevel = -1; quit = false; Time.time = 0; Input.held.Clear(); Input.cur.Clear(); Input.prev.Clear();
            Input.axes.Clear(); GUI.click = null; GUI.sliderValues.Clear();
        }

        /// <summary>Takes a host-made object out of the scene, to be cloned with Instantiate.</summary>
        public static Transform Prefab(GameObject root)
        {
            foreach (var t in root.transform.Tree())
            {
                GameObject.all.Remove(t.gameObject);
                toAwake.RemoveAll(c => c.gameObject == t.gameObject);
            }
            return root.transform;
        }

        /// <summary>The first live component of a type, for the host.</summary>
        public static T Find<T>() where T : Component { return FindAll<T>().FirstOrDefault(); }

        /// <summary>Every live component of a type, for the host.</summary>
        public static IEnumerable<T> FindAll<T>() where T : Component
        {
            return GameObject.all.Where(g => !g.destroyed).SelectMany(g => g.components).OfType<T>();
        }

        public static void Press(KeyCode k) { Input.held.Add(k); }
        public static void Release(KeyCode k) { Input.held.Remove(k); }
        public static void SetAxis(string name, float v) { Input.axes[name] = v; }
        public static void Click(string caption, int occurrence = 1) { GUI.click = (caption, occurrence); }
        public static void SetSlider(int number, float v) { GUI.sliderValues[number] = v; }
        public static List<GUI.Entry> screen { get { return GUI.lastFrame; } }

        static IEnumerable<MonoBehaviour> Live()
        {
            return GameObject.all.Where(g => !g.destroyed).ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
        }

        /// <summary>One frame; true when a level loaded at its end.</summary>
        public static bool Step(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Input.prev = Input.cur;
            Input.cur = new HashSet<KeyCode>(Input.held);
            AwakePending();
            foreach (var b in Live().Where(b => b.awoken && !b.started && b.enabled && !b.destroyed))
            {
                b.started = true;
                Call(b, "Start");
            }
            CallAll("FixedUpdate");
            Physics.Step(dt);
            CallAll("Update");
            GUI.BeginFrame();
            CallAll("OnGUI");
            CallAll("OnDrawGizmos");
            GUI.EndFrame();
            foreach (var c in GameObject.all.Where(g => !g.destroyed).ToList().SelectMany(g => g.components.ToList())) c.Tick(dt);
            foreach (var o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                foreach (var g in GameObject.all.Where(g => !g.destroyed && !g.keep && g.transform.parent == null).ToList()) DestroyNow(g);
                Application.loadedLevel = level;
                scenes[level]();
                AwakePending();
                return true;
            }
            return false;
        }

        static void AwakePending()
        {
            var list = toAwake.ToList();
            toAwake.Clear();
            foreach (var c in list) Awake(c);
        }

        static void CallAll(string method)
        {
            foreach (var b in Live().Where(b => b.started && b.enabled && !b.destroyed)) Call(b, method);
        }

        static void Call(MonoBehaviour b, string method)
        {
            var m = Method(b.GetType(), method);
            if (m != null) Invoke(b, m, null);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var t in go.transform.Tree().ToList())
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) c.destroyed = true;
                    GameObject.all.Remove(t.gameObject);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            }
            else
            {
                var c = (Component)o;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methods[(type, name)] = m;
        }

        internal static void Invoke(object target, MethodInfo m, object value)
        {
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                object arg = value;
                if (arg == null) arg = pt.IsValueType ? Activator.CreateInstance(pt) : null;
                else if (!pt.IsInstanceOfType(arg)) arg = Convert.ChangeType(arg, pt);
                args = new[] { arg };
            }
            try { m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                string line = target.GetType().Name + "." + m.Name + ": " + e.InnerException;
                errors.Add(line);
                Console.Error.WriteLine(line);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), cur = new HashSet<KeyCode>(), prev = new HashSet<KeyCode>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool GetKey(KeyCode k) { return cur.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return cur.Contains(k) && !prev.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return !cur.Contains(k) && prev.Contains(k); }
        /// <summary>
        /// An axis the host never set reads 0 here, while Unity throws an ArgumentException for an
        /// axis name that is not set up.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out var v) ? v : 0; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static Resolution[] resolutions { get; set; } = new Resolution[0];
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static bool fullScreen { get; set; }
        public static bool showCursor { get; set; } = true;
        /// <summary>
        /// The new size applies at once here, while Unity carries out a resolution switch only when
        /// the current frame has finished.
        /// </summary>
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Application
    {
        public static string dataPath { get; set; } = ".";
        public static int loadedLevel { get; internal set; } = -1;
        /// <summary>
        /// Here this only sets a flag that the host checks after each frame, while Unity shuts down
        /// the running player.
        /// </summary>
        public static void Quit() { Engine.quit = true; }
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 2;
    }
}
