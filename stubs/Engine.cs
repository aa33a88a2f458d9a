// A plain stand-in for the Unity engine: the frame loop that calls the scripts' messages as the
// engine would, and the static services they use (time, prefs, scenes, screen, input, logging).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's handle on the stand-in: Reset starts clean, Load builds a scene, Run plays frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly List<Behaviour> pendingWakes = new List<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int deferWakes;
        static int frameCount;
        /// <summary>Exceptions thrown by scripts' messages, which the engine logs and goes past.</summary>
        public static readonly List<Exception> errors = new List<Exception>();

        /// <summary>Empties the scene and resets prefs, time, input, screen and scene state.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) DestroyNow(g);
            objects.Clear();
            components.Clear();
            destroys.Clear();
            pendingWakes.Clear();
            deferWakes = 0;
            errors.Clear();
            frameCount = 0;
            Time.time = Time.deltaTime = 0f;
            Time.timeScale = 1f;
            PlayerPrefs.DeleteAll();
            Input.touches = new Touch[0];
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Clear();
            Screen.width = 1920;
            Screen.height = 1080;
            AudioListener.volume = 1f;
            Application.quitCalled = false;
            SceneManager.Clear();
            Physics.Clear();
            // This stub seeds Random with 1 on every reset, so runs repeat, while Unity seeds it
            // differently on each launch.
            Random.InitState(1);
        }

        /// <summary>A GameObject held outside the scene: never updated, copied by Instantiate.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

        /// <summary>
        /// Makes name the active scene: every object not kept by DontDestroyOnLoad goes, then build
        /// and the sceneLoaded handlers make the new one. Awake and OnEnable run once all is built.
        /// </summary>
        public static void Load(string name, Action build = null)
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent == null && !g.keep && !g.prefab) DestroyNow(g);
            SceneManager.active = new Scene { name = name };
            deferWakes++;
            try
            {
                build?.Invoke();
                SceneManager.RaiseLoaded();
            }
            finally { deferWakes--; }
            var wakes = pendingWakes.ToArray();
            pendingWakes.Clear();
            foreach (var b in wakes) if (b.gameObject.activeInHierarchy) Wake(b);
        }

        /// <summary>Runs frames of frameLength real seconds until seconds have passed.</summary>
        public static void Run(float seconds, float frameLength = 0.02f)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameLength));
            for (int i = 0; i < frames; i++) Frame(frameLength);
        }

        static void Frame(float dt)
        {
            // A load that the host's button call asked for between frames lands before this one.
            SceneManager.LoadPending();
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            var scripts = components.FindAll(c => c is MonoBehaviour && c.gameObject.InScene).ConvertAll(c => (MonoBehaviour)c);

            foreach (var b in scripts)
                if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; Call(b, "Start", null); }
            // In this stub, FixedUpdate and the physics step run once per frame with the frame's
            // scaled deltaTime. Unity runs them on their own fixed timestep, zero or several times
            // a frame.
            if (Time.deltaTime > 0f)
            {
                Each(scripts, "FixedUpdate");
                Physics.Step(Time.deltaTime);
            }
            Each(scripts, "Update");
            foreach (var b in scripts)
            {
                foreach (var c in b.coroutines.ToArray())
                {
                    if (b.destroyed || !b.gameObject.activeInHierarchy || !b.coroutines.Contains(c)) continue;
                    if (frameCount >= c.resumeFrame && Time.time >= c.resumeTime && !Advance(c)) b.coroutines.Remove(c);
                }
                for (int i = 0; i < b.invokes.Count; i++)
                {
                    var inv = b.invokes[i];
                    for (int n = 0; n < 10 && Time.time >= inv.next && !b.destroyed && b.gameObject.activeInHierarchy; n++)
                    {
                        inv.next += inv.rate;
                        b.invokes[i] = inv;
                        Call(b, inv.method, null);
                    }
                }
            }
            Each(scripts, "LateUpdate");

            foreach (var d in destroys.ToArray())
                if (Time.time >= d.due) { destroys.Remove(d); DestroyNow(d.obj); }
            SceneManager.LoadPending();
        }

        static void Each(List<MonoBehaviour> scripts, string message)
        {
            foreach (var b in scripts)
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Call(b, message, null);
        }

        internal static bool Advance(Coroutine c)
        {
            try { if (!c.routine.MoveNext()) return false; }
            catch (Exception e) { Log(e); return false; }
            c.resumeFrame = frameCount + 1;
            // Only WaitForSeconds delays a coroutine here; any other yield, including a Coroutine
            // or WaitForEndOfFrame, resumes on the next frame. Unity waits for a yielded coroutine
            // to finish and resumes after WaitForEndOfFrame within the same frame.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            return true;
        }

        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script's method by name; a returned IEnumerator runs as a coroutine.</summary>
        internal static object Call(MonoBehaviour b, string name, object value, bool runRoutine = true)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return null;
            var ps = m.GetParameters();
            object arg = value;
            if (ps.Length == 1 && value is IConvertible && ps[0].ParameterType != value.GetType() && ps[0].ParameterType.IsPrimitive)
                arg = Convert.ChangeType(value, ps[0].ParameterType);
            object result;
            try { result = m.Invoke(b, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
            return runRoutine && result is IEnumerator routine ? b.StartCoroutine(routine) : result;
        }

        /// <summary>As in the engine, a script's exception is logged and the frame goes on.</summary>
        static void Log(Exception e)
        {
            errors.Add(e);
            Debug.LogError(e);
        }

        internal static bool Deliver(GameObject g, string name, object value)
        {
            if (!g.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.destroyed || Method(b.GetType(), name) == null) continue;
                any = true;
                Call(b, name, value);
            }
            return any;
        }

        internal static void Require(bool received, string name, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        /// <summary>Awake once, then OnEnable when enabled; both wait while a scene is being built.</summary>
        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (deferWakes > 0) { if (!pendingWakes.Contains(b)) pendingWakes.Add(b); return; }
            if (!b.awoken) { b.awoken = true; Call(b, "Awake", null); }
            if (b.isActiveAndEnabled) Call(b, "OnEnable", null);
        }

        internal static void Sleep(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            if (b.awoken && b.enabledField) Call(b, "OnDisable", null);
            if (!b.gameObject.activeInHierarchy) b.coroutines.Clear();
        }

        /// <summary>Wakes or sleeps the scripts of an object and its active children.</summary>
        internal static void Walk(GameObject g, bool on)
        {
            foreach (var c in g.components.ToArray()) if (on) Wake(c); else Sleep(c);
            foreach (var child in g.transform.children.ToArray())
                if (child.gameObject.activeSelf) Walk(child.gameObject, on);
        }

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, t > 0f ? Time.time + t : float.NegativeInfinity));

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                g.transform.parent?.children.Remove(g.transform);
                foreach (var c in g.components.ToArray()) { c.destroyed = true; components.Remove(c); }
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
            }
        }

        /// <summary>
        /// Copies a hierarchy with every component and field value; references inside the copy
        /// point at the copy's own parts. Scripts copy their public fields, as the engine does.
        /// </summary>
        internal static T Clone<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = (original as GameObject) ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (copy.activeInHierarchy) Walk(copy, true);
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfField = source.activeSelfField };
            map[source] = g;
            map[source.transform] = g.transform;
            if (parent != null) g.transform.SetParent(parent, false);
            g.transform.localPosition = source.transform.localPosition;
            g.transform.localRotation = source.transform.localRotation;
            g.transform.localScale = source.transform.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour fb) ((Behaviour)to).enabledField = fb.enabledField;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || t.Assembly == typeof(Engine).Assembly) && !f.IsNotSerialized)
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map), i);
                return b;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(value.GetType());
                foreach (var e in list) n.Add(Remap(e, map));
                return n;
            }
            // Other values, such as instances of serializable plain classes, stay shared with the
            // original here, while Unity's serializer gives the copy its own.
            return value;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit; the stand-in records the request.</summary>
        public static bool quitCalled;
        /// <summary>
        /// Quit only records the call here and the program keeps running, while a built Unity
        /// player would close.
        /// </summary>
        public static void Quit() => quitCalled = true;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => prefs[key] = value;
        public static void DeleteKey(string key) => prefs.Remove(key);
        public static void DeleteAll() => prefs.Clear();
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable fields here; in Unity they are read-only and report the real
        /// display.
        /// </summary>
        public static int width = 1920, height = 1080;
    }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public int fingerId;
    }

    public static class Input
    {
        /// <summary>The touches of this frame, set by the host.</summary>
        public static Touch[] touches = new Touch[0];
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal static Scene active;
        static string pending;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => pending = sceneName;

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            Engine.Load(name);
        }

        internal static void RaiseLoaded() => sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        internal static void Clear() { active = default; pending = null; sceneLoaded = null; }
    }
}
