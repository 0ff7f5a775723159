// Stand-in for the Unity engine's player loop: what Unity does for a scene's scripts, done for real
// on a simulated clock. Messages are called by reflection as Unity does, coroutines run, taps reach
// scene objects by name, contacts are sent, and SceneManager.LoadScene has the host build the next
// scene. A host (the example, the tests) builds scenes through Builder and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Elements given to a serialized array or list the scene leaves empty.</summary>
        public const int array_size = 10;
        public const float frame_time = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(GameObject a, GameObject b, bool trigger)> contacts = new List<(GameObject, GameObject, bool)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static string scene_name = string.Empty;
        internal static string pending_scene;
        internal static float time;
        internal static float delta = frame_time;
        static int frame;
        internal static Vector3 pointer;
        internal static bool pointer_down;
        internal static GameObject pointer_target;
        static GameObject pending_tap;
        static bool pending_hold, pending_release;
        static GameObject held, hovered;

        /// <summary>Errors logged, an exception in a message or a coroutine among them.</summary>
        public static readonly List<string> errors = new List<string>();

        /// <summary>Builds the named scene's objects; called by Load.</summary>
        public static Action<string> Builder;

        /// <summary>Called for each component after its serialized fields are filled, before Awake.</summary>
        public static Action<Component> BeforeAwake;

        public static string SceneName => scene_name;
        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>Ends the current scene, each of its components told OnDestroy, and builds the named one.</summary>
        public static void Load(string name)
        {
            foreach (var b in behaviours.ToArray()) Send(b, "OnDestroy");
            objects.Clear();
            behaviours.Clear();
            started.Clear();
            coroutines.Clear();
            contacts.Clear();
            pending_scene = null;
            pending_tap = pointer_target = held = hovered = null;
            pointer_down = pending_hold = pending_release = false;
            scene_name = name;
            Builder?.Invoke(name);
        }

        public static T Find<T>() where T : class
        {
            foreach (var behaviour in behaviours)
                if (behaviour is T found) return found;
            return null;
        }

        public static Component Find(Type type) => behaviours.FirstOrDefault(type.IsInstanceOfType);

        public static GameObject Find(string name) => objects.FirstOrDefault(o => o.name == name);

        /// <summary>Runs frames for the given simulated time.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / delta - 0.001f));
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            frame++;
            time += delta;
            foreach (var b in behaviours.ToArray())
                if (!started.Contains(b) && Live(b))
                {
                    started.Add(b);
                    Send(b, "Start");
                }
            foreach (var b in behaviours.ToArray())
                if (Live(b)) Send(b, "FixedUpdate");
            foreach (var (a, b, trigger) in contacts.ToArray()) Contact(a, b, trigger, "Stay");

            // The pointer, before Update as in Unity: a release of the held object, a press (held
            // if hittable), or else a drag of the held object; then OnMouseOver while the pointer is
            // at the held object's position, OnMouseExit once when it isn't.
            if (pending_release)
            {
                pending_release = false;
                if (held != null) SendAll(held, "OnMouseUp");
                held = null;
            }
            if (pending_tap != null)
            {
                pointer_target = pending_tap;
                pending_tap = null;
                pointer_down = true;
                pointer = pointer_target.transform.position;
                if (Hittable(pointer_target)) SendAll(held = pointer_target, "OnMouseDown");
            }
            else if (held != null) SendAll(held, "OnMouseDrag");
            var over = held != null && held.transform.position.x == pointer.x && held.transform.position.y == pointer.y ? held : null;
            if (hovered != null && hovered != over) SendAll(hovered, "OnMouseExit");
            hovered = over;
            if (over != null) SendAll(over, "OnMouseOver");
            foreach (var b in behaviours.ToArray())
                if (Live(b)) Send(b, "Update");
            if (pointer_down)
            {
                // A tap lets go on its own frame; a drag's press stays held.
                if (!pending_hold)
                {
                    if (held != null) SendAll(held, "OnMouseUp");
                    held = null;
                }
                pointer_down = pending_hold = false;
                pointer_target = null;
            }

            foreach (var c in coroutines.ToArray())
                if (!c.done && Ready(c)) Step(c);
            coroutines.RemoveAll(c => c.done);

            if (pending_scene != null) Load(pending_scene);
        }

        /// <summary>A tap on the named object next frame; a name the scene doesn't hold yet is added
        /// first, as the scene would hold it. A tap lets go of a held object first; a tap on it
        /// only lets go.</summary>
        public static GameObject Tap(string name)
        {
            GameObject target = null;
            foreach (var o in objects.ToArray())
                if (o.name == name)
                {
                    target ??= o;
                    if (Hittable(o)) { target = o; break; }
                }
            target ??= new GameObject(name);
            pending_release = held != null;
            if (target != held) pending_tap = target;
            return target;
        }

        /// <summary>Moves the pointer to (x, y) for a frame with the object held; an object not held
        /// yet is pressed first, a frame with the pointer at its position. It stays held until a tap.</summary>
        public static void Drag(GameObject target, float x, float y)
        {
            if (held != target)
            {
                pending_release = held != null;
                pending_tap = target;
                pending_hold = true;
                Frame();
            }
            pointer = new Vector3(x, y, pointer.z);
            Frame();
        }

        /// <summary>Two objects meet (a collision, or a trigger) and stay in contact until Part.</summary>
        public static void Touch(GameObject a, GameObject b, bool trigger)
        {
            contacts.Add((a, b, trigger));
            Contact(a, b, trigger, "Enter");
        }

        public static void Part(GameObject a, GameObject b)
        {
            foreach (var contact in contacts.ToArray())
                if ((contact.a == a && contact.b == b) || (contact.a == b && contact.b == a))
                {
                    contacts.Remove(contact);
                    Contact(contact.a, contact.b, contact.trigger, "Exit");
                }
        }

        /// <summary>The app goes to the background (true) and back (false).</summary>
        public static void Pause(bool pause)
        {
            foreach (var b in behaviours.ToArray()) Send(b, "OnApplicationPause", pause);
        }

        static void Contact(GameObject a, GameObject b, bool trigger, string phase)
        {
            if (trigger)
            {
                SendAll(a, "OnTrigger" + phase, b.GetComponent<Collider>());
                SendAll(b, "OnTrigger" + phase, a.GetComponent<Collider>());
            }
            else
            {
                SendAll(a, "OnCollision" + phase, new Collision { transform = b.transform });
                SendAll(b, "OnCollision" + phase, new Collision { transform = a.transform });
            }
        }

        static bool Hittable(GameObject o) => o.activeSelf && o.GetComponent<Collider>().enabled;

        static bool Live(Behaviour b) => b.enabled && b.gameObject.activeSelf;

        internal static void Added(Behaviour behaviour)
        {
            behaviours.Add(behaviour);
            Fill(behaviour);
            BeforeAwake?.Invoke(behaviour);
            Send(behaviour, "Awake");
        }

        static void SendAll(GameObject target, string message, params object[] args)
        {
            foreach (var c in target.components.ToArray())
                if (c is Behaviour b) Send(b, message, args);
        }

        /// <summary>Calls a message declared on the type or a base type, private ones included, as
        /// Unity does; an IEnumerator result runs as a coroutine.</summary>
        internal static void Send(Behaviour target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return;
            try
            {
                if (method.Invoke(target, args) is IEnumerator routine && target is MonoBehaviour owner) Start(owner, routine);
            }
            catch (TargetInvocationException e)
            {
                Log(e.InnerException);
            }
        }

        static void Log(Exception e)
        {
            var where = e.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(IEnumerator routine)
        {
            if (routine == null) return;
            foreach (var c in coroutines)
                if (c.routine == routine) c.done = c.stopped = true;
        }

        static bool Ready(Coroutine c)
        {
            // What waits on a stopped coroutine is never resumed.
            if (c.wait_for != null) return c.wait_for.done && !c.wait_for.stopped;
            if (c.resume_time >= 0) return time >= c.resume_time - 0.0001f;
            return frame > c.frame;
        }

        static void Step(Coroutine c)
        {
            object current;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
                current = c.routine.Current;
            }
            catch (Exception e)
            {
                c.done = true;
                Log(e);
                return;
            }
            c.frame = frame;
            c.resume_time = -1;
            c.wait_for = null;
            if (current is WaitForSeconds wait) c.resume_time = time + wait.seconds;
            else if (current is Coroutine other) c.wait_for = other;
            else if (current is IEnumerator nested) c.wait_for = Start(c.owner, nested);
        }

        /// <summary>Fills the null serialized fields of Unity object types with new objects named
        /// after the field, as the inspector's references would be; a MonoBehaviour already in the
        /// scene on an object of that name is used instead. Other serializable fields get empty values.</summary>
        static void Fill(object target)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    var value = field.GetValue(target);
                    if (field.FieldType.IsValueType)
                    {
                        if (field.FieldType.IsDefined(typeof(SerializableAttribute), false) && field.FieldType.Namespace == null)
                        {
                            Fill(value);
                            field.SetValue(target, value);
                        }
                        continue;
                    }
                    if (value == null) field.SetValue(target, Make(field.FieldType, Title(field.Name)));
                }
        }

        static bool IsUnity(Type type) => typeof(Object).IsAssignableFrom(type);

        /// <summary>An element of an array or list is always an object of its own; a list's elements
        /// have names of their own (Sprites_0, Sprites_1...), an array's share the field's.</summary>
        static object Make(Type type, string name, bool element = false)
        {
            if (type == typeof(GameObject)) return new GameObject(name);
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                if (typeof(MonoBehaviour).IsAssignableFrom(type) && !element)
                    foreach (var o in objects.ToArray())
                        if (o.name == name && o.components.FirstOrDefault(type.IsInstanceOfType) is Component found) return found;
                return new GameObject(name).AddComponent(type);
            }
            if (type.IsArray && !IsUnity(type.GetElementType())) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), array_size);
                for (int i = 0; i < array_size; i++) array.SetValue(Make(type.GetElementType(), name, true), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array_size && IsUnity(type.GetGenericArguments()[0]); i++) list.Add(Make(type.GetGenericArguments()[0], name + "_" + i, true));
                return list;
            }
            // Unity's serializer gives every serializable class field an instance (a UnityEvent among them).
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null
                && (type.Namespace == null || type.Namespace.StartsWith("UnityEngine"))) return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>sc00_up_chara gives Sc00_Up_Chara.</summary>
        public static string Title(string field) =>
            string.Join("_", field.Split('_').Select(part => part.Length == 0 ? part : char.ToUpperInvariant(part[0]) + part.Substring(1)));
    }
}
