// Stand-in for the Unity engine's scene loop: scenes registered by name in build order, the scripts'
// Awake, Start, Update and LateUpdate, Invoke on scaled time, and trigger events between boxes. The host
// in example/ and the tests drive it; it is no rebuilt engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly List<(MonoBehaviour script, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static bool building;
        static double clock;

        /// <summary>The loaded scene's objects, in the order they were made.</summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool QuitRequested;
        internal static string Pending;
        internal static int LoadedLevel;

        /// <summary>Index 0 first; build makes the scene's objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static string SceneName(int index) => scenes[index].name;

        /// <summary>Drops the loaded scene, builds the named one, then wakes and starts its active scripts.</summary>
        public static void Load(string name)
        {
            Pending = null;
            Objects.Clear();
            invokes.Clear();
            touching.Clear();
            LoadedLevel = scenes.FindIndex(s => s.name == name);
            building = true;
            scenes[LoadedLevel].build();
            building = false;
            foreach (GameObject root in Objects.Where(o => o.transform.parent == null).ToArray())
            {
                Awaken(root);
            }
            Pass("Start");
        }

        /// <summary>One frame of that many seconds, scaled by Time.timeScale.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Pass("Start");
            Pass("Update");
            Pass("LateUpdate");
            clock += Time.deltaTime;
            foreach (var due in invokes.Where(i => i.at <= clock + 1e-4).ToArray())
            {
                invokes.Remove(due);
                Call(due.script, due.method);
            }
            Triggers();
            Input.pressedKey = KeyCode.None;
            Input.mouseDown = false;
            if (Pending != null)
            {
                Load(Pending);
            }
        }

        internal static void Schedule(MonoBehaviour script, string method, float time) => invokes.Add((script, method, clock + time));

        /// <summary>Awake, once, for the scripts of this object and its children that are now active.</summary>
        internal static void Awaken(GameObject go)
        {
            if (building || !go.activeInHierarchy || !Objects.Contains(go))
            {
                return;
            }
            foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>().Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            for (int i = 0; i < go.transform.childCount; i++)
            {
                Awaken(go.transform.GetChild(i).gameObject);
            }
        }

        /// <summary>Start goes to enabled scripts of active objects not started yet, the others to those started.</summary>
        static void Pass(string method)
        {
            foreach (MonoBehaviour b in Objects.SelectMany(o => o.GetComponents<MonoBehaviour>()).ToArray())
            {
                if (b.enabled && b.gameObject.activeInHierarchy && b.started == (method != "Start"))
                {
                    b.started = true;
                    Call(b, method);
                }
            }
        }

        /// <summary>Calls the script's method, private too, where it has one; what it throws is logged, as the engine does.</summary>
        internal static void Call(MonoBehaviour b, string method, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
            {
                m = methods[(b.GetType(), method)] = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException.GetType().Name + " in " + b.GetType().Name + "." + method + ": " + e.InnerException.Message);
            }
        }

        internal static List<BoxCollider> Boxes() => Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<BoxCollider>()).Where(c => c != null).ToList();

        /// <summary>Overlapping boxes, at least one a trigger, send OnTriggerExit when the overlap ends, then OnTriggerEnter when one starts.</summary>
        static void Triggers()
        {
            List<BoxCollider> boxes = Boxes();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && Enumerable.Range(0, 3).All(k => a.Min[k] < b.Max[k] && b.Min[k] < a.Max[k]))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in touching.Except(now).ToArray())
            {
                a.gameObject.SendMessage("OnTriggerExit", b);
                b.gameObject.SendMessage("OnTriggerExit", a);
            }
            foreach (var (a, b) in now.Except(touching).ToArray())
            {
                a.gameObject.SendMessage("OnTriggerEnter", b);
                b.gameObject.SendMessage("OnTriggerEnter", a);
            }
            touching = now;
        }
    }
}
