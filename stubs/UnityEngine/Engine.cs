// Stand-in for the game engine (UnityEngine): the player loop that loads a scene and runs its
// frames, and the engine's static services (Time, Application, Debug, Input, Screen, PlayerPrefs).
// The host program (example/) registers the scene loader and feeds the input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        internal static float levelLoadTime;
        static Action sceneLoader;
        static bool reloadPending;

        /// <summary>Starts the program: a fresh clock and input, then the scene that the loader builds.</summary>
        public static void Run(Action loader)
        {
            sceneLoader = loader;
            Time.time = 0;
            Time.frameCount = 0;
            Input.Reset();
            PlayerPrefs.Reset();
            Load();
        }

        internal static void RequestLoad() => reloadPending = true;

        static void Load()
        {
            reloadPending = false;
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            Physics.Reset();
            loading = true;
            sceneLoader();
            loading = false;
            levelLoadTime = Time.time;
            foreach (Component c in components.ToArray())
                if (!c.destroyed && c.gameObject.activeInHierarchy) Wake(c);
            // The new scene's first frame begins: its Start messages run before anything else.
            StartPending();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour b in Behaviours())
                if (Runs(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
        }

        /// <summary>One frame: Start, physics, Update, coroutines, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            StartPending();
            Physics.Step(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours()) if (Runs(b) && b.started) Call(b, "Update");
            StepCoroutines(false);
            foreach (MonoBehaviour b in Behaviours()) if (Runs(b) && b.started) Call(b, "LateUpdate");
            StepCoroutines(true);
            foreach (Object o in toDestroy.ToArray()) DestroyNow(o);
            toDestroy.Clear();
            WWW.Pace();
            Input.EndFrame();
            Time.frameCount++;
            Time.time += Time.deltaTime;
            if (reloadPending) Load();
        }

        public static IEnumerable<GameObject> Objects => objects.ToArray();
        public static GameObject Find(string name) => objects.FirstOrDefault(g => g.name == name);

        /// <summary>Sends a message to every running behaviour, as the engine does for app events.</summary>
        public static void SendToAll(string message, object value)
        {
            foreach (MonoBehaviour b in Behaviours()) if (Runs(b)) Call(b, message, value);
        }

        /// <summary>Breaks a joint, as the engine does when its force is exceeded: OnJointBreak, then the joint goes.</summary>
        public static void BreakJoint(Joint joint)
        {
            Broadcast(joint.gameObject, "OnJointBreak", joint.breakForce);
            Destroy(joint);
        }

        static MonoBehaviour[] Behaviours() => components.OfType<MonoBehaviour>().ToArray();

        static bool Runs(MonoBehaviour b) => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy;

        internal static IEnumerable<Component> Live(Type type) =>
            components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);

        internal static void Wake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (!(c is MonoBehaviour b)) return;
            Call(b, "Awake");
            if (Runs(b)) Call(b, "OnEnable");
        }

        internal static void Activate(GameObject g)
        {
            foreach (Component c in components.ToArray())
            {
                if (c.destroyed || !c.transform.IsUnder(g.transform) || !c.gameObject.activeInHierarchy) continue;
                if (!c.awoken) Wake(c);
                else if (c is MonoBehaviour b && Runs(b)) Call(b, "OnEnable");
            }
        }

        // Messages are found by name whatever their access, on base classes too.
        static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        internal static bool Call(MonoBehaviour b, string name, object value = null)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) return false;
            try
            {
                object result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        internal static bool Broadcast(GameObject g, string name, object value)
        {
            bool received = false;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
                if (Runs(b)) received |= Call(b, name, value);
            return received;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = owner };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            c.readyFrame = Time.frameCount + 1;
            if (c.wait is WaitForSeconds w) c.readyTime = Time.time + w.seconds;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame || c.wait is WaitForEndOfFrame) return endOfFrame && c.wait is WaitForEndOfFrame;
            if (c.wait is WaitForSeconds) return Time.time >= c.readyTime;
            if (c.wait is Coroutine inner) return inner.done;
            return Time.frameCount >= c.readyFrame;
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                // A script that is merely disabled loses its coroutines here, unlike the engine,
                // where only deactivating its object or destroying it stops them.
                if (!Runs(c.owner)) c.done = true;
                else if (Ready(c, endOfFrame)) Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutines(GameObject g)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner.transform.IsUnder(g.transform)) c.done = true;
        }

        internal static void Destroy(Object obj)
        {
            if (!(obj is null)) toDestroy.Add(obj);
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent to what this removes, unlike the engine, which
        /// sends both to the scripts it destroys.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (!(obj is Component || obj is GameObject)) { obj.destroyed = true; return; }
            if (obj is Component c && !(obj is Transform))
            {
                // A component that another on its object requires stays, as in the engine.
                Component user = c.gameObject.components.FirstOrDefault(o => !o.destroyed && o.GetType()
                    .GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => r.type.IsInstanceOfType(c)));
                if (!(user is null))
                {
                    Debug.LogError("Can't remove " + c.GetType().Name + " because " + user.GetType().Name + " depends on it");
                    return;
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                components.Remove(c);
                return;
            }
            GameObject g = obj is Component t ? t.gameObject : (GameObject)obj;
            foreach (Transform child in g.transform) DestroyNow(child.gameObject);
            g.transform.SetParent(null);
            g.destroyed = true;
            objects.Remove(g);
            foreach (Component part in g.components)
            {
                part.destroyed = true;
                components.Remove(part);
            }
        }

        // A copy of the object's GameObject with its children and components; references inside
        // the copied hierarchy point at the copies.
        internal static Object Instantiate(Object original)
        {
            GameObject source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject copy = Clone(source, null, map);
            loading = wasLoading;
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
            // Only fields that hold an Object directly are remapped; references inside arrays or
            // lists still point at the source, whereas the engine remaps those too.
            foreach (Object o in map.Values)
                for (Type t = o.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(o) is Object v && map.TryGetValue(v, out Object mapped))
                            f.SetValue(o, mapped);
            if (copy.activeInHierarchy && !loading) Activate(copy);
            return map[original];
        }

        static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // The copied root keeps the source's name, unlike the engine, which appends (Clone) to
            // the name of the copied root.
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = g;
            map[source.transform] = g.transform;
            g.transform.SetParent(parent);
            g.transform.CopyFrom(source.transform);
            foreach (Component c in source.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                // MemberwiseClone copies every field, private ones included, whereas the engine
                // copies only serialized fields and gives the rest their initial values.
                var copy = (Component)c.Copy();
                copy.awoken = copy.started = false;
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform) Clone(child.gameObject, g.transform, map);
            return g;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// A fixed sixtieth of a second every frame, unlike the engine, where deltaTime follows the
        /// real time the last frame took.
        /// </summary>
        public static float deltaTime => 1f / 60f;
        public static float fixedTime => time;
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad => time - Engine.levelLoadTime;
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// Always 0 here, whatever LoadLevel was given; the engine reports the index of the scene
        /// that is loaded.
        /// </summary>
        public static int loadedLevel => 0;

        /// <summary>The folder of the player's files: TANK_GAME_DATA when set, else one under the user's data folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("TANK_GAME_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tankgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The index is ignored: the loader given to Run builds its scene again once the current
        /// frame ends, whereas the engine loads the scene with that index.
        /// </summary>
        public static void LoadLevel(int index) => Engine.RequestLoad();
        /// <summary>
        /// The engine opens the address in the browser; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("open url: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("ERROR " + message);
    }

    public static class Screen
    {
        public static int width = 960;
        public static int height = 640;
        public static bool fullScreen;
    }

    public enum KeyCode { A, D, LeftArrow, RightArrow, Escape, Space }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> held = new Dictionary<KeyCode, int>();
        static readonly List<Touch> touchList = new List<Touch>();
        static Vector2 mouse;

        public static bool GetKey(KeyCode key) => held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => held.TryGetValue(key, out int frame) && frame == Time.frameCount;
        /// <summary>
        /// Only the two mouse axes give a value here, the movement the host last set for this
        /// frame; any other axis, such as one set up in the engine's input manager, gives 0.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse X" ? mouse.x : axisName == "Mouse Y" ? mouse.y : 0;
        public static Touch[] touches => touchList.ToArray();

        // The host's side: what the keyboard, the mouse and the screen report for the next frame.
        public static void SetKey(KeyCode key, bool down)
        {
            if (!down) held.Remove(key);
            else if (!held.ContainsKey(key)) held[key] = Time.frameCount;
        }

        public static void MoveMouse(float dx, float dy) => mouse = new Vector2(dx, dy);

        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            touchList.RemoveAll(t => t.fingerId == fingerId);
            touchList.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
        }

        // A finger that began or moved stays down, still; one that ended or was cancelled is lifted.
        internal static void EndFrame()
        {
            mouse = Vector2.zero;
            touchList.RemoveAll(t => t.phase >= TouchPhase.Ended);
            for (int i = 0; i < touchList.Count; i++)
                touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
        }

        internal static void Reset()
        {
            held.Clear();
            touchList.Clear();
            mouse = Vector2.zero;
        }
    }

    /// <summary>Key-value store in a file under Application.persistentDataPath, written by Save.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> store;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, object> Store
        {
            get
            {
                if (store != null) return store;
                store = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string[] f in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(f => f.Length == 3))
                    {
                        string v = Uri.UnescapeDataString(f[2]);
                        store[Uri.UnescapeDataString(f[0])] = f[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                            : f[1] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return store;
            }
        }

        static T Get<T>(string key, T defaultValue) => Store.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Store[key] = value;
        public static void SetFloat(string key, float value) => Store[key] = value;
        public static void SetString(string key, string value) => Store[key] = value;
        public static bool HasKey(string key) => Store.ContainsKey(key);
        public static void DeleteAll() => Store.Clear();

        /// <summary>
        /// Only Save writes the file; the engine also writes its preferences when the application
        /// quits, which this stub never does.
        /// </summary>
        public static void Save() => File.WriteAllLines(FilePath, Store.Select(kv => Uri.EscapeDataString(kv.Key) + "\t"
            + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
            + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));

        internal static void Reset() => store = null;
    }
}
