// Stand-in for the Unity engine (UnityEngine), which no registry serves and these machines can't run.
// Only the members that src/, the other stand-ins and the host in example/ call; no rendering, and no
// physics beyond axis-aligned boxes for triggers and raycasts. The scene loop is in Engine.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Unity also gives false for an object that has been destroyed. In this stub, only a null
        /// reference gives false.
        /// </summary>
        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null);
        }

        /// <summary>The first such component on an active object of the loaded scene.</summary>
        public static T FindObjectOfType<T>() where T : Component
        {
            return Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        /// <summary>
        /// Any string can be set here, while Unity throws for a tag that is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.Objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            active = value;
            if (value)
            {
                Engine.Awaken(this);
            }
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();

        /// <summary>
        /// Unity runs Awake on an added script at once when its object is active. Here Awake waits
        /// for SetActive(true) or a scene load.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        /// <summary>Active objects of the loaded scene only.</summary>
        public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>Calls that method on this object's scripts, where they have it.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
            {
                Engine.Call(b, methodName, value);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) => Debug.Log(message);

        /// <summary>Calls the method once that much scaled time has passed.</summary>
        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time);
    }

    /// <summary>Positions add up along the parents; rotations are Euler angles that add up the same way.</summary>
    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public int childCount => children.Count;

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public Transform FindChild(string n) => children.FirstOrDefault(c => c.name == n);

        public Vector3 position
        {
            // Unity applies the parent's rotation and scale to the local position. Here the
            // positions are plain sums.
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public Quaternion rotation
        {
            get => new Quaternion(parent == null ? localEulerAngles : parent.rotation.eulerAngles + localEulerAngles);
            set => localEulerAngles = parent == null ? value.eulerAngles : value.eulerAngles - parent.rotation.eulerAngles;
        }

        public void Rotate(Vector3 eulers) => localEulerAngles += eulers;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 left => new Vector3(-1, 0, 0);
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Unity gives a zero vector for a very short vector. Here a zero vector divides by zero
        /// and gives NaN components.
        /// </summary>
        public Vector3 normalized => this * (1 / magnitude);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    /// <summary>Holds its Euler angles plainly.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public Quaternion(Vector3 eulerAngles)
        {
            this.eulerAngles = eulerAngles;
        }
    }

    public static class Time
    {
        /// <summary>The frame's seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    /// <summary>Kept in memory: the values last for one run of the program.</summary>
    public static class PlayerPrefs
    {
        static readonly SortedDictionary<string, int> values = new SortedDictionary<string, int>();

        public static IEnumerable<KeyValuePair<string, int>> All => values;

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static int loadedLevel => Engine.LoadedLevel;

        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadLevel(string name) => Engine.Pending = name;

        public static void LoadLevel(int index) => Engine.Pending = Engine.SceneName(index);

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        /// <summary>
        /// Unity opens the address in a browser, but this stub only logs it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum KeyCode { None, Escape }

    /// <summary>The host sets a key or a click; it lasts one frame.</summary>
    public static class Input
    {
        public static KeyCode pressedKey;
        public static bool mouseDown;
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) => key == pressedKey;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>An axis-aligned box at the position plus center; rotation is not counted.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal Vector3 Min => transform.position + center - size * 0.5f;
        internal Vector3 Max => transform.position + center + size * 0.5f;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>The nearest active box in front of the ray, with the hit point and that face's normal.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (BoxCollider box in Engine.Boxes())
            {
                float near = float.MinValue, far = float.MaxValue;
                Vector3 normal = default;
                for (int k = 0; k < 3 && near <= far; k++)
                {
                    float o = ray.origin[k], d = ray.direction[k];
                    if (d == 0)
                    {
                        far = o < box.Min[k] || o > box.Max[k] ? float.MinValue : far;
                        continue;
                    }
                    float t1 = (box.Min[k] - o) / d, t2 = (box.Max[k] - o) / d;
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        normal = new Vector3(k == 0 ? -Math.Sign(d) : 0, k == 1 ? -Math.Sign(d) : 0, k == 2 ? -Math.Sign(d) : 0);
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near > 0 && near < best)
                {
                    best = near;
                    hit = new RaycastHit { point = ray.origin + ray.direction * near, normal = normal };
                }
            }
            return best < float.MaxValue;
        }
    }

    /// <summary>Looks along +z from its position, whatever its rotation, at an 800 x 600 screen.</summary>
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => FindObjectOfType<Camera>();

        public Ray ScreenPointToRay(Vector3 p)
        {
            float focal = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Ray(transform.position, new Vector3(p.x - pixelWidth / 2f, p.y - pixelHeight / 2f, focal));
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Unity's isPlaying turns false when the clip ends. Here it stays true until Stop is
        /// called.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
