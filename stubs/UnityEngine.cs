// Stand-in for the Unity engine, a host program that is not rebuilt here. It holds only the types
// and members that the scripts in src/ call, the engine's own frame loop (Engine.Frame) and the few
// calls a host needs to build objects (new GameObject, AddComponent, Engine.Clear). Nothing is
// drawn, there is no physics and there are no scene files; localScale is kept but scales nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => !a || !b ? !a && !b : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj)
                Engine.due.Add((obj, Engine.now + t));
        }

        /// <summary>
        /// Only a GameObject can be copied here: the cast throws for a component, which Unity
        /// accepts by cloning its object. Components are shallow copies, so fields that point into
        /// the original keep pointing there, while Unity redirects them to the clone's own objects.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Clone(original.name + "(Clone)");
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static Object FindObjectOfType(Type type) =>
            GameObject.Live.SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        internal Object Copy() => (Object)MemberwiseClone();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Awake waits for the next Engine.Frame, unlike Unity, which calls it inside AddComponent
        /// on an active object.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        internal static IEnumerable<GameObject> Live => Engine.objects.Where(g => g.activeInHierarchy);
        /// <summary>
        /// Matches the whole name only; Unity also accepts a path such as parent/child.
        /// </summary>
        public static GameObject Find(string name) => Live.FirstOrDefault(g => g.name == name);
        /// <summary>
        /// Any tag string is accepted and simply matches nothing, unlike Unity, which throws for a
        /// tag not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Live.Where(g => g.tag == tag).ToArray();

        internal GameObject Clone(string cloneName)
        {
            GameObject copy = new GameObject(cloneName) { tag = tag, activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (Component component in components.Skip(1))
            {
                Component c = (Component)component.Copy();
                if (c is MonoBehaviour behaviour)
                    behaviour.awoken = behaviour.started = false;
                copy.Attach(c);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Clone(child.gameObject.name).transform.SetParent(copy.transform, false);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent ? parent.position + parent.rotation * localPosition : localPosition;
            set => localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 oldPosition = position;
            Quaternion oldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = oldPosition;
                rotation = oldRotation;
            }
        }

        public void LookAt(Vector3 target)
        {
            Vector3 d = target - position;
            float length = Vector3.Distance(target, position);
            if (length > 0)
                rotation = Quaternion.Euler(-MathF.Asin(d.y / length) * Quaternion.Deg, MathF.Atan2(d.x, d.z) * Quaternion.Deg, 0);
        }
    }

    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        internal const float Deg = 180 / MathF.PI;
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Axis(float degrees, float ax, float ay, float az)
        {
            float half = degrees / Deg / 2, s = MathF.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
        }

        // Unity turns around Z first, then X, then Y.
        public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }

        public Vector3 eulerAngles
        {
            get
            {
                float sinX = Math.Clamp(2 * (w * x - y * z), -1, 1);
                // Looking straight up or down, the turn around Z is folded into Y.
                if (MathF.Abs(sinX) > 0.9999f)
                    return new Vector3(Angle(MathF.CopySign(MathF.PI / 2, sinX)), Angle(2 * MathF.Atan2(y, w)), 0);
                return new Vector3(Angle(MathF.Asin(sinX)),
                    Angle(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
                    Angle(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
            }
        }

        static float Angle(float radians) => (radians * Deg + 360) % 360;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for this process only, where Unity writes them to disk.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) ? (int)v : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) ? (float)v : 0;
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Application
    {
        public static string loadedLevelName { get; private set; }
        public static int loadedLevel { get; private set; }

        /// <summary>
        /// Only records the name, and the next frame ends by unloading every object; no scene is
        /// loaded, and loadedLevelName holds the request, where in Unity it names the scene
        /// actually loaded.
        /// </summary>
        public static void LoadLevel(string name)
        {
            loadedLevelName = name;
            Engine.loading = true;
        }

        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            Engine.loading = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class SystemInfo
    {
        public static int processorCount => Environment.ProcessorCount;
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) { level = index; }
    }

    /// <summary>
    /// The engine's frame loop, which the host calls once a frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> due = new List<(Object, double)>();
        internal static double now;
        internal static bool loading;

        public static void Frame(float seconds = 1 / 60f)
        {
            Time.deltaTime = seconds * Time.timeScale;
            now += Time.deltaTime;
            // Only Awake, Start and Update are called, whereas Unity also sends OnEnable,
            // LateUpdate, OnDestroy and others. Objects made during this frame wait for the next
            // one, where Unity awakes them at once.
            List<MonoBehaviour> behaviours = objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && b.awoken && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (MonoBehaviour b in behaviours)
                if (Runs(b) && b.started)
                    Call(b, "Update");
            foreach ((Object obj, double at) d in due.Where(d => d.at <= now).ToList())
            {
                due.Remove(d);
                Kill(d.obj);
            }
            if (loading)
                Clear();
        }

        /// <summary>
        /// Unloads every object of the scene at once.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject g in objects.ToList())
                Kill(g);
            due.Clear();
            loading = false;
        }

        /// <summary>
        /// A disabled behaviour on an active object gets no Awake here, while Unity still calls
        /// Awake on it.
        /// </summary>
        static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject.activeInHierarchy;

        static void Call(MonoBehaviour b, string method) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);

        static void Kill(Object obj)
        {
            if (!obj)
                return;
            obj.destroyed = true;
            if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            GameObject g = (GameObject)obj;
            foreach (Transform child in g.transform.children.ToList())
                Kill(child.gameObject);
            g.components.ForEach(c => c.destroyed = true);
            g.transform.parent?.children.Remove(g.transform);
            objects.Remove(g);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour { }

    public class Slider : Behaviour
    {
        public float value;
        public float maxValue = 1;
    }
}
