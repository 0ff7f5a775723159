// Stand-in for the Unity engine (UnityEngine): only the types and members the game's code calls.
// It draws nothing; it keeps objects, components, active states and colliders, and does Unity's
// part for real through Engine (Engine.cs): messages, coroutines, time, taps and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only a null check, so an object the scene has dropped still counts as true, unlike
        /// Unity, where a destroyed object also gives false.
        /// </summary>
        public static implicit operator bool(Object obj) => obj is not null;

        public override string ToString() => name;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only the flag changes here: no OnEnable or OnDisable is sent, and there is no hierarchy
        /// for children to follow, as there is in Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is Behaviour behaviour) Engine.Added(behaviour);
            return component;
        }

        /// <summary>Returns the component, adding it first when the object has none: the stand-in
        /// scene holds every component the code asks for.</summary>
        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found) return found;
            // Abstract types and non-components still give null, and Unity gives null for any
            // missing component.
            if (typeof(T).IsAbstract || !typeof(Component).IsAssignableFrom(typeof(T))) return default;
            return (T)(object)AddComponent(typeof(T));
        }

        /// <summary>The component if the object holds one, without adding it.</summary>
        public T Holds<T>() where T : Component
        {
            foreach (var c in components)
                if (c is T found) return found;
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        /// <summary>
        /// There are no parents here, so the local and world positions are one value.
        /// </summary>
        public Vector3 localPosition { get => position; set => position = value; }
        public Vector3 localEulerAngles { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);

        public void StopCoroutine(IEnumerator routine) => Engine.Stop(routine);
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Collider2D : Behaviour { }

    public class Collision
    {
        public Transform transform { get; internal set; }
    }

    public class ParticleSystem : Component
    {
        public void Play() => Console.WriteLine("[effect] " + name);
    }

    public class Camera : Behaviour
    {
        static Camera main_camera;

        /// <summary>
        /// Never null here: a camera is made when the scene holds none, where Unity gives null
        /// without a camera tagged MainCamera.
        /// </summary>
        public static Camera main => main_camera != null && Engine.objects.Contains(main_camera.gameObject)
            ? main_camera
            : main_camera = new GameObject("Main Camera").AddComponent<Camera>();

        // No screen geometry: screen and world points are the same.
        public Ray ScreenPointToRay(Vector3 point) => new Ray(point, new Vector3(0, 0, 1));
        public Vector3 ScreenToWorldPoint(Vector3 point) => point;
        public Vector3 WorldToScreenPoint(Vector3 point) => point;
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + new Vector3((b.x - a.x) * t, (b.y - a.y) * t, (b.z - a.z) * t);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1, 1);

        public static bool operator ==(Color x, Color y) => x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object obj) => obj is Color c && c == this;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>Hits the tapped object, if it is active and its collider enabled.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            var target = Engine.pointer_target;
            // The ray and the distance are ignored; only the tapped object can be hit.
            if (!Engine.pointer_down || target == null || !target.activeSelf || !target.GetComponent<Collider>().enabled) return false;
            hit.transform = target.transform;
            return true;
        }
    }

    public static class Physics2D
    {
        /// <summary>The tapped object's 2D collider, where it holds an enabled one.</summary>
        public static Collider2D OverlapPoint(Vector2 point)
        {
            var target = Engine.pointer_target;
            if (!Engine.pointer_down || target == null || !target.activeSelf) return null;
            var collider = target.Holds<Collider2D>();
            return collider != null && collider.enabled ? collider : null;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.pointer;

        public static bool GetMouseButtonDown(int button) => button == 0 && Engine.pointer_down;
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
    }

    public static class Time
    {
        public static float deltaTime => Engine.delta;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);

        public static void LogError(object message)
        {
            Engine.errors.Add(message + "");
            Console.WriteLine("[error] " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Nothing is opened; the address is only printed.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    /// <summary>Saved values, kept in a file when the host names one.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Starts from the file's values, or empty with no file.</summary>
        public static void Open(string path)
        {
            values.Clear();
            file = path;
            if (file == null || !File.Exists(file)) return;
            foreach (var line in File.ReadAllLines(file))
            {
                var part = line.Split('\t', 3);
                if (part.Length < 3) continue;
                values[part[1]] = part[0] == "i" ? int.Parse(part[2]) : part[0] == "f" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int value = 0) => values.TryGetValue(key, out var v) && v is int i ? i : value;
        public static float GetFloat(string key, float value = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : value;
        public static string GetString(string key, string value = "") => values.TryGetValue(key, out var v) && v is string s ? s : value;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        static void Set(string key, object value)
        {
            values[key] = value;
            if (file == null) return;
            var lines = new List<string>();
            foreach (var pair in values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                lines.Add(type + "\t" + pair.Key + "\t" + Convert.ToString(pair.Value, CultureInfo.InvariantCulture));
            }
            File.WriteAllLines(file, lines);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator routine;
        internal readonly MonoBehaviour owner;
        internal bool done, stopped;
        internal int frame;
        internal float resume_time;
        internal Coroutine wait_for;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    /// <summary>Reads file:// addresses at once; no network.</summary>
    public class WWW : IEnumerator
    {
        public WWW(string url)
        {
            try { text = File.ReadAllText(new Uri(url).LocalPath); }
            catch (IOException) { text = string.Empty; }
        }

        public string text { get; }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        object IEnumerator.Current => null;
        /// <summary>
        /// The text is read in the constructor, so nothing is left to wait for and MoveNext gives
        /// false at once, where Unity's WWW downloads over time.
        /// </summary>
        bool IEnumerator.MoveNext() => false;
        void IEnumerator.Reset() { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is dropped: nothing adds the required component, as Unity does when the script
        /// is added.
        /// </summary>
        public RequireComponent(Type type) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene_name };

        /// <summary>Ends the current scene at the end of the frame; the host builds the next.</summary>
        public static void LoadScene(string name)
        {
            Console.WriteLine("[scene] load " + name);
            Engine.pending_scene = name;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>
        /// Ten seconds unless the host sets it; Unity's length is read-only and comes from the
        /// clip's file.
        /// </summary>
        public double length { get; set; } = 10;
    }

    /// <summary>Plays nothing; its time runs while playing and stays within the clip.</summary>
    public class VideoPlayer : Behaviour
    {
        double now;

        public VideoClip clip { get; set; } = new VideoClip();
        public bool isPlaying { get; private set; }

        public double time
        {
            get => now;
            set => now = Math.Clamp(value, 0, clip.length);
        }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;

        public void Stop()
        {
            isPlaying = false;
            now = 0;
        }

        private void Update()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            if (now >= clip.length) isPlaying = false;
        }
    }
}
