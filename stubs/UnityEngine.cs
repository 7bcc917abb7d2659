// Plain stand-in for the Unity engine: only the members the game's scripts, the start and the tests call,
// with a tiny frame loop that the host (the start or a test) drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Copies only GameObjects. Unity also accepts a component, copying its object and
        /// returning the matching component of the copy.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var o = original as GameObject;
            return Clone(o, o.transform.position, o.transform.rotation) as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original as GameObject, position, rotation) as T;
        }

        /// <summary>
        /// Ignores components, whereas Unity's Destroy also removes a single component from its
        /// object.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject g) Engine.doomed.Add(g);
        }

        /// <summary>
        /// Searches components only, so FindObjectsOfType&lt;GameObject&gt;() is empty here, unlike
        /// in Unity.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().OfType<T>().ToArray();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var to)) f.SetValue(c, to);
            foreach (var g in map.Values.OfType<GameObject>())
            {
                g.live = true;
                Engine.scene.Add(g);
            }
            // Awake goes to every copy, even on an inactive object, as AddComponent also does.
            // Unity holds Awake back until the object is first activated.
            foreach (var c in map.Values.OfType<Component>().ToList()) Engine.Send(c, "Awake");
            return copy;
        }

        static GameObject Copy(GameObject o, Dictionary<Object, Object> map)
        {
            var g = new GameObject(o.name, false) { activeSelf = o.activeSelf };
            map[o] = g;
            map[o.transform] = g.transform;
            g.transform.position = o.transform.position;
            g.transform.rotation = o.transform.rotation;
            foreach (var child in o.transform.children) Copy(child.gameObject, map).transform.SetParent(g.transform);
            foreach (var c in o.components)
            {
                var k = (Component)c.MemberwiseClone();
                k.started = false;
                k.gameObject = g;
                g.components.Add(k);
                map[c] = k;
            }
            return g;
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Engine.Run(new Engine.Routine { owner = this, it = routine });
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool live;
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool live)
        {
            this.name = name;
            this.live = live;
            transform = new Transform { gameObject = this };
            if (live) Engine.scene.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (live) Engine.Send(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Sends no OnEnable or OnDisable. Unity sends them, and a first activation also brings
        /// Awake.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Transform : Component
    {
        Vector3 pos;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// Setting rotation turns no children, whereas in Unity children rotate with their parent.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;
        public Transform parent { get; private set; }

        // Children keep their offset when their parent moves.
        public Vector3 position
        {
            get => pos;
            set
            {
                foreach (var c in children) c.position += value - pos;
                pos = value;
            }
        }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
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

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    // Holds Euler angles only: enough for this 2D game.
    public struct Quaternion
    {
        /// <summary>
        /// Angles are kept as given: Euler(0, 0, -90).eulerAngles.z is -90 here, where Unity gives
        /// 270.
        /// </summary>
        public Vector3 eulerAngles;
        public static Quaternion identity => default;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed) => rng = new System.Random(seed);

        /// <summary>
        /// Never returns 1.0, whereas Unity's Random.value can return 1.0.
        /// </summary>
        public static float value => (float)rng.NextDouble();

        // As in Unity: max is excluded, and when min > max the result lies in (max, min].
        public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min > max ? rng.Next(max + 1, min + 1) : min;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// Has no gravity, drag or collisions, so the body moves straight at constant velocity.
        /// Unity's Rigidbody2D has gravity on by default.
        /// </summary>
        void Update()
        {
            transform.position += velocity * Time.deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        public static int touchCount => Engine.touches.Count;
        public static Touch GetTouch(int index) => Engine.touches[index];
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    // Orthographic only.
    public class Camera : Component
    {
        public static Camera main { get; private set; }
        public float orthographicSize = 5;

        /// <summary>
        /// Camera.main is simply the last camera woken, with none of Unity's MainCamera tag check.
        /// </summary>
        void Awake()
        {
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize * 2 / Screen.height;
            return new Vector3(transform.position.x + (p.x - Screen.width / 2f) * unit, transform.position.y + (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance) => Engine.resources.TryGetValue(path, out var o) && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    // Not Unity API: what the host uses to do the engine's part.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public int frame;
            public float at;
        }

        public static readonly List<GameObject> scene = new List<GameObject>();
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int frame;

        public static void NewScene()
        {
            foreach (var g in scene.ToList()) Kill(g);
            touches.Clear();
            resources.Clear();
            doomed.Clear();
            Networking.Match.NetworkMatch.rooms.Clear();
            Time.time = 0;
        }

        // An asset: never woken or updated, only copied by Instantiate.
        public static GameObject Prefab(string name) => new GameObject(name, false);

        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt;
            Time.time += dt;
            List<Component> fresh;
            while ((fresh = Live().Where(c => !c.started).ToList()).Count > 0)
                foreach (var c in fresh)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            foreach (var c in Live().ToList()) Send(c, "Update");
            // Routines keep running on inactive objects, whereas Unity stops an object's
            // coroutines when it is deactivated.
            foreach (var r in routines.ToList())
                if (r.frame < frame && r.at <= Time.time + 1e-4f) Resume(r);
            touches.Clear();
            foreach (var g in doomed.ToList()) Kill(g);
            doomed.Clear();
        }

        internal static IEnumerable<Component> Live() => scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components);

        // Message methods are found on base classes too. An exception is logged, as Unity does.
        internal static void Send(Component c, string message)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out var m))
                for (var t = c.GetType(); m == null && t != null; t = t.BaseType)
                    messages[key] = m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            try
            {
                m?.Invoke(c, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException);
            }
        }

        internal static void Run(Routine r)
        {
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            try
            {
                if (r.it.MoveNext())
                {
                    r.frame = frame;
                    // Any yield other than WaitForSeconds, including a nested coroutine, waits one
                    // frame. Unity waits for a yielded coroutine to finish.
                    r.at = Time.time + (r.it.Current is WaitForSeconds w ? w.seconds : 0);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            routines.Remove(r);
        }

        /// <summary>
        /// Sends no OnDestroy, unlike Unity.
        /// </summary>
        static void Kill(GameObject g)
        {
            g.destroyed = g.transform.destroyed = true;
            scene.Remove(g);
            foreach (var c in g.components) c.destroyed = true;
            routines.RemoveAll(r => ReferenceEquals(r.owner.gameObject, g));
            foreach (var child in g.transform.children) Kill(child.gameObject);
        }
    }
}
