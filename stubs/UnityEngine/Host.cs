// Stand-in for the Unity engine's player loop: Host runs one frame at a time for play/ and the tests
// (Start, FixedUpdate, Update, trigger messages, coroutines, then destroys and scene loads). Also
// Time, coroutines and their yields, Debug, Application, PlayerPrefs and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<GameObject> to_destroy = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        internal static string pending_scene;
        internal static int frame;
        internal static double now;

        /// <summary>The scene that is loaded now.</summary>
        public static string scene { get; private set; }
        /// <summary>Set by Application.Quit.</summary>
        public static bool quit { get; internal set; }

        public static void Register(string name, Action builder) => scenes.Add(new KeyValuePair<string, Action>(name, builder));

        internal static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].Key : "#" + index;

        /// <summary>Loads a scene at once: every object goes, then its builder runs.</summary>
        public static void Load(string name)
        {
            Action builder = scenes.FirstOrDefault(s => s.Key == name).Value;
            if (builder == null)
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in all.ToList()) Remove(go);
            touching.Clear();
            scene = name;
            builder();
        }

        /// <summary>The running components of type T in the scene.</summary>
        public static T[] FindAll<T>() where T : Component => Running<T>().ToArray();
        public static T Find<T>() where T : Component => Running<T>().FirstOrDefault();

        /// <summary>Takes a built object out of the scene, to serve as a prefab for Instantiate.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.in_scene = false;
            all.Remove(go);
            foreach (Transform child in go.transform.children) Prefab(child.gameObject);
            return go;
        }

        /// <summary>Empties the scene and resets time, the Vuforia state and the quit flag.</summary>
        public static void Reset()
        {
            foreach (GameObject go in all.ToList()) Remove(go);
            to_destroy.Clear();
            coroutines.Clear();
            touching.Clear();
            pending_scene = null;
            scene = null;
            quit = false;
            now = 0;
            Application.targetFrameRate = -1;
            Vuforia.VuforiaARController.Instance = new Vuforia.VuforiaARController();
            Vuforia.VuforiaRenderer.Instance = new Vuforia.VuforiaRenderer();
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt;
            now += dt;
            Vuforia.VuforiaARController.Instance.RunStarted();

            List<MonoBehaviour> behaviours = Running<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started && IsRunning(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            // FixedUpdate is sent once per Step, whatever dt is, whereas Unity runs it on its
            // fixed timestep, which can be zero or several times in one frame. Awake and OnEnable
            // are never sent in this stub, unlike Unity, which sends them when an object comes
            // alive.
            foreach (MonoBehaviour b in behaviours.Where(IsRunning)) Send(b, "FixedUpdate");
            foreach (Component c in Running<Component>().ToList()) c.Tick();
            foreach (MonoBehaviour b in behaviours.Where(IsRunning)) Send(b, "Update");
            // Trigger messages come after Update here and need no Rigidbody on either side. Only
            // OnTriggerEnter is sent, never OnTriggerStay or OnTriggerExit, which Unity also
            // sends.
            Triggers();
            foreach (Coroutine c in coroutines.ToList())
                if (!c.done && IsAlive(c.owner) && c.Ready) c.Resume();
            coroutines.RemoveAll(c => c.done || !IsAlive(c.owner));

            foreach (GameObject go in to_destroy.ToList()) Remove(go);
            to_destroy.Clear();
            if (pending_scene != null)
            {
                string name = pending_scene;
                pending_scene = null;
                Load(name);
            }
        }

        static bool IsAlive(Component c) => !c.destroyed && c.gameObject.in_scene;
        static bool IsRunning(Behaviour b) => IsAlive(b) && b.enabled && b.gameObject.activeInHierarchy;

        static IEnumerable<T> Running<T>() where T : Component =>
            all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !(c is Behaviour b) || b.enabled);

        static void Remove(GameObject go)
        {
            if (go.destroyed) return;
            go.transform.parent?.children.Remove(go.transform);
            foreach (Transform child in go.transform.children.ToList()) Remove(child.gameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            all.Remove(go);
        }

        /// <summary>Calls a message method found by name on the component's type, private ones too.</summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(target, args);
                if (result is IEnumerator routine) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        /// <summary>OnTriggerEnter to both sides when a trigger's box starts to overlap another box.</summary>
        static void Triggers()
        {
            Collider[] colliders = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList())
            {
                foreach (MonoBehaviour m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", b);
                foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(m, "OnTriggerEnter", a);
            }
            touching = now;
        }

        internal static IEnumerable<Collider> Colliders() => Running<Collider>().Where(c => c.enabled);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time => (float)Host.now;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int wait_frame;
        double wait_until;
        Coroutine wait_for;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => Host.frame > wait_frame && Host.now >= wait_until - 1e-6 && (wait_for == null || wait_for.done || !Host.coroutines.Contains(wait_for));

        /// <summary>Runs to the next yield; a yielded IEnumerator runs nested to its end.</summary>
        internal void Resume()
        {
            wait_for = null;
            wait_until = 0;
            try
            {
                while (stack.Count > 0)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (top.Current is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    wait_frame = Host.frame;
                    if (top.Current is WaitForSeconds w) wait_until = Host.now + w.seconds;
                    wait_for = top.Current as Coroutine;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            done = true;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to standard output, and errors to standard error, instead of to Unity's
        /// console and log.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>
        /// Only sets Host.quit and nothing stops, unlike Unity, which closes the player.
        /// </summary>
        public static void Quit() => Host.quit = true;
    }

    /// <summary>Kept in a file, so that progress survives runs: its path comes from PLAYERPREFS_FILE.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.txt";

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(Path))
                    foreach (string line in File.ReadAllLines(Path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Every set rewrites the whole file at once, whereas Unity keeps changes in memory
            // until PlayerPrefs.Save or quit. A key with a tab, or a value with a line break, is
            // not read back as written.
            File.WriteAllLines(Path, values.Select(p => p.Key + "\t" + p.Value));
        }

        /// <summary>
        /// Ints and strings share one table here, so GetInt parses a value stored by SetString.
        /// Unity keeps the types apart and gives the default.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(Path);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The load happens at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.pending_scene = sceneName;
        public static void LoadScene(int sceneBuildIndex) => Host.pending_scene = Host.SceneName(sceneBuildIndex);
    }
}
