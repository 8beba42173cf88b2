// Stand-in for the Unity engine (UnityEngine), not the engine itself: only the members that the
// game's scripts call, and Engine, the player's frame loop, which the host drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
        public static Color white => new Color(1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);
    }

    public static class Mathf
    {
        public static float Round(float f) => MathF.Round(f);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public class SerializeField : Attribute
    {
    }

    public class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Engine.Copy(original, map);
            // References into the original point into the copy.
            foreach (Component c in map.Values.OfType<Component>())
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out Object mapped))
                            f.SetValue(c, mapped);
            if (copy.activeSelf)
                Engine.Enable(copy);
            return copy;
        }

        /// <summary>
        /// This stub takes only a GameObject. With no delay it detaches, deactivates and removes
        /// the object at once, inside the call, while Unity defers destruction until after the
        /// current Update loop. A delay waits on game time through a routine.
        /// </summary>
        public static void Destroy(GameObject obj, float t = 0) => Engine.Run(Engine.Destroy(obj, t), null);

        public static T[] FindObjectsOfType<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        // Every object here has a RectTransform, so that UI objects and the others are made alike.
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new RectTransform { gameObject = this });
            Engine.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (activeInHierarchy)
                Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            // Deactivating sends no OnDisable here, unlike Unity, which notifies the object's
            // scripts.
            activeSelf = value;
            if (!was && activeInHierarchy)
                Engine.Enable(this);
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy(GameObject owner)
        {
            var c = (Component)MemberwiseClone();
            c.gameObject = owner;
            c.awoken = c.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine, this);
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Transform parent { get; private set; }
        public int childCount => children.Count;
        private Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            // World position combines only parent scale and offset. This stub has no rotation, so
            // Unity's rotation term is missing.
            get => parent == null ? localPosition : parent.position + Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                Vector3 s = parent?.lossyScale ?? Vector3.one, d = value - (parent?.position ?? Vector3.zero);
                localPosition = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            }
        }

        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
                position = pos;
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Here this is simply localPosition. In Unity it is the pivot's position relative to the
        /// anchors.
        /// </summary>
        public Vector2 anchoredPosition => localPosition;
    }

    public class Camera : Component
    {
        public static Camera main;
        public float orthographicSize = 5;

        /// <summary>
        /// The last camera created becomes Camera.main, while Unity finds the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public Camera() => main = this;

        // Pixels per world unit in x and y; z stays the distance from the camera.
        private Vector3 scale => new Vector3(Screen.height / (2 * orthographicSize), Screen.height / (2 * orthographicSize), 1);
        private static Vector3 centre => new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

        public Vector3 WorldToScreenPoint(Vector3 p) => Vector3.Scale(p - transform.position, scale) + centre;

        public Vector3 ScreenToWorldPoint(Vector3 p) => Vector3.Scale(p - centre, new Vector3(1 / scale.x, 1 / scale.y, 1)) + transform.position;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        // Set by the host for the frame in which the finger lifts.
        public static bool mouseUp;
        /// <summary>
        /// The button index is ignored, unlike Unity, which reports only the given button's
        /// release.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => mouseUp;
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    // Ints kept in a small file in the working folder.
    public static class PlayerPrefs
    {
        private const string Path = "playerprefs.txt";
        private static Dictionary<string, int> prefs;
        private static Dictionary<string, int> All => prefs ??= File.Exists(Path)
            ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static bool HasKey(string key) => All.ContainsKey(key);
        public static int GetInt(string key) => All.TryGetValue(key, out int value) ? value : 0;
        public static void SetInt(string key, int value) => All[key] = value;
        public static void Save() => File.WriteAllLines(Path, All.Select(p => p.Key + "=" + p.Value));

        public static void DeleteAll() => All.Clear();
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// Play and PlayOneShot only print the clip's name, and no sound plays.
        /// </summary>
        public void Play() => Debug.Log("music: " + clip?.name);
        public void PlayOneShot(AudioClip sound) => Debug.Log("sound: " + sound?.name);
    }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("open " + url);
    }

    // The Android bridge as a recorder: an object's text is its class and the calls made on it, and
    // a void call, such as startActivity, prints what reached it.
    public class AndroidJavaObject
    {
        private string text;

        public AndroidJavaObject(string className) => text = className;

        private static string Args(object[] args) => "(" + string.Join(", ", args) + ")";

        public T Call<T>(string method, params object[] args)
        {
            text += "." + method + Args(args);
            return (T)(object)this;
        }

        public void Call(string method, params object[] args) => Debug.Log(text + "." + method + Args(args));

        public T GetStatic<T>(string field) => (T)(typeof(T) == typeof(string) ? text + "." + field : (object)new AndroidJavaObject(text + "." + field));

        public T CallStatic<T>(string method, params object[] args) => (T)(object)new AndroidJavaObject(text + "." + method + Args(args));

        public override string ToString() => text;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // The player loop. Messages go by name, private ones too, to components of active objects.
    public static class Engine
    {
        public const float FrameTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int frame;

        private class Routine
        {
            public Component owner;
            public IEnumerator body;
            public object wait;
            public int frame;
            public float until;
        }

        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            Time.timeScale = 1;
        }

        // One frame; input runs where the event system delivers touches, after Start.
        public static void Frame(Action input = null)
        {
            frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour c in Object.FindObjectsOfType<MonoBehaviour>().Where(c => !c.started))
            {
                c.started = true;
                Send(c, "Start");
            }
            input?.Invoke();
            // FixedUpdate runs exactly once per frame here, just before Update. Unity runs it zero
            // or more times per frame at its own fixed step.
            SendAll("FixedUpdate");
            SendAll("Update");
            foreach (Routine r in routines.ToArray())
            {
                if (r.owner != null && !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.wait is WaitForSeconds ? r.until <= Time.time : !(r.wait is WaitForEndOfFrame) && r.frame < frame)
                    Step(r);
            }
            foreach (Routine r in routines.Where(r => r.wait is WaitForEndOfFrame).ToArray())
                Step(r);
            Input.mouseUp = false;
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour c in Object.FindObjectsOfType<MonoBehaviour>())
                if (c.gameObject.activeInHierarchy)
                    Send(c, message);
        }

        private static void Send(Component c, string message)
        {
            MethodInfo m = c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            Send(c, "OnEnable");
        }

        internal static void Enable(GameObject obj)
        {
            foreach (Component c in obj.components.ToArray())
                Wake(c);
            foreach (Transform child in obj.transform)
                if (child.gameObject.activeSelf)
                    Enable(child.gameObject);
        }

        internal static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Skip(1))
                copy.components.Add((Component)(map[c] = c.Copy(copy)));
            foreach (Transform child in original.transform)
                Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        internal static IEnumerator Destroy(GameObject obj, float t)
        {
            if (t > 0)
                yield return new WaitForSeconds(t);
            obj.transform.SetParent(null);
            obj.activeSelf = false;
            Remove(obj);
        }

        private static void Remove(GameObject obj)
        {
            objects.Remove(obj);
            foreach (Transform child in obj.transform)
                Remove(child.gameObject);
        }

        internal static void Run(IEnumerator body, Component owner)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
        }

        private static void Step(Routine r)
        {
            if (!r.body.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.wait = r.body.Current;
            r.frame = frame;
            if (r.wait is WaitForSeconds w)
                r.until = Time.time + w.seconds;
        }
    }
}
