// Stand-in for the Unity engine: object model (Object, GameObject, Component, Transform, MonoBehaviour,
// ScriptableObject), textures, materials, console (Debug / Application.logMessageReceived), time, events, attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61,
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception,
    }

    public class Object
    {
        /// <summary>
        /// Live objects (scene and created instances), for FindObjectsOfType.
        /// </summary>
        internal static readonly List<Object> Live = new List<Object>();
        internal bool destroyed;
        public string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }
        public Object()
        {
            lock (Live)
            {
                Live.Add(this);
            }
        }
        /// <summary>
        /// The runtime identity hash, which two objects can share, unlike Unity's instance IDs,
        /// which are unique.
        /// </summary>
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public static void DestroyImmediate(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            obj.destroyed = true;
            lock (Live)
            {
                Live.Remove(obj);
            }
            if (obj is GameObject g)
            {
                foreach (var c in g.components.ToList())
                {
                    DestroyImmediate(c);
                }
            }
        }
        /// <summary>
        /// Gives every live instance of T, including textures, materials and ScriptableObjects made
        /// at runtime, and disabled components, unlike Unity, which returns only active scene
        /// objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            lock (Live)
            {
                return Live.OfType<T>().ToArray();
            }
        }
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, null) || a.destroyed ? ReferenceEquals(b, null) || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && this == null;
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().Name + ")";
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public GameObject() : this("GameObject")
        {
        }
        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
        }
        public Transform transform => (Transform)components[0];
        public Component AddComponent(Type type)
        {
            // [RequireComponent]: a required Transform kind (RectTransform) replaces the plain Transform, others are added first
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.requiredType) != null)
                {
                    continue;
                }
                else if (typeof(Transform).IsAssignableFrom(r.requiredType))
                {
                    components.RemoveAt(0);
                    components.Insert(0, (Component)Activator.CreateInstance(r.requiredType));
                    components[0].gameObject = this;
                }
                else
                {
                    AddComponent(r.requiredType);
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject?.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        /// <summary>
        /// Local → world: scale, rotate, translate.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(p, localScale);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type requiredType;
        public RequireComponent(Type requiredComponent)
        {
            requiredType = requiredComponent;
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Plain fields that the host must set, where Unity's Camera.main finds the enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main;
        public static Camera current;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5,
        RGBAFloat = 20,
    }

    public enum TextureWrapMode
    {
        Clamp,
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }
        /// <summary>
        /// The pixels as set; reads see them at once.
        /// </summary>
        internal Color[] pixels;
        readonly bool mipChain;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            this.mipChain = mipChain;
            pixels = new Color[width * height];
        }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain)
        {
        }
        /// <summary>
        /// The pixels in the texture's format (8-bit formats as bytes, RGBAFloat as floats), then
        /// with a mip chain each smaller level down to 1x1, point-sampled from the top level.
        /// </summary>
        public byte[] GetRawTextureData()
        {
            var levels = pixels.AsEnumerable();
            int levelWidth = width;
            int levelHeight = height;
            while (mipChain && (levelWidth > 1 || levelHeight > 1))
            {
                levelWidth = Math.Max(1, levelWidth / 2);
                levelHeight = Math.Max(1, levelHeight / 2);
                int w = levelWidth;
                int columnStep = width / levelWidth;
                int rowStep = height / levelHeight;
                levels = levels.Concat(Enumerable.Range(0, levelWidth * levelHeight).Select(i => pixels[i / w * rowStep * width + i % w * columnStep]));
            }
            if (format == TextureFormat.RGBAFloat)
            {
                return levels
                    .SelectMany(c => new[] { c.r, c.g, c.b, c.a })
                    .SelectMany(BitConverter.GetBytes)
                    .ToArray();
            }
            return levels.SelectMany(c =>
            {
                Color32 b = c;
                return format == TextureFormat.RGB24 ? new[] { b.r, b.g, b.b }
                    : format == TextureFormat.ARGB32 ? new[] { b.a, b.r, b.g, b.b }
                    : new[] { b.r, b.g, b.b, b.a };
            }).ToArray();
        }
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public void SetPixels32(Color32[] colors) => pixels = colors.Select(c => (Color)c).ToArray();
        /// <summary>
        /// Nothing is uploaded: the stand-in has no GPU copy of a Texture2D.
        /// </summary>
        public void Apply()
        {
        }
        public bool isReadable => true;
    }

    public class Texture2DArray : Texture
    {
        public int depth { get; }
        public TextureFormat format { get; }
        internal Color[][] slices;
        internal Color[][] applied;
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.depth = depth;
            format = textureFormat;
            slices = Enumerable.Range(0, depth).Select(_ => new Color[width * height]).ToArray();
            applied = slices.Select(s => (Color[])s.Clone()).ToArray();
        }
        /// <summary>
        /// Reads the pixels as of the last Apply, so SetPixels is not seen until Apply runs, unlike
        /// Unity, whose GetPixels reads the CPU copy that SetPixels has already changed.
        /// </summary>
        public Color[] GetPixels(int arrayElement) => (Color[])applied[arrayElement].Clone();
        public void SetPixels(Color[] colors, int arrayElement) => slices[arrayElement] = (Color[])colors.Clone();
        public void Apply() => applied = slices.Select(s => (Color[])s.Clone()).ToArray();
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always a new Shader with that name and never null, unlike Unity, which returns null for
        /// an unknown name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Material(Shader shader)
        {
            this.shader = shader;
        }
    }

    public class ComputeShader : Object
    {
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(LogType.Log, message);
        public static void LogWarning(object message) => Application.Write(LogType.Warning, message);
        /// <summary>
        /// The context object is ignored.
        /// </summary>
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Application.Write(LogType.Error, message);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get; set; }
        /// <summary>
        /// The project's Assets folder: Assets/ under the working directory.
        /// </summary>
        public static string dataPath => System.IO.Path.Combine(Environment.CurrentDirectory, "Assets").Replace('\\', '/');
        static readonly object gate = new object();
        internal static void Write(LogType type, object message)
        {
            lock (gate)
            {
                Console.WriteLine("[" + type + "] " + message);
            }
            // The stack trace is always empty here, where Unity passes the call's stack trace to
            // the handlers.
            logMessageReceived?.Invoke(message?.ToString(), "", type);
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        /// <summary>
        /// Wall-clock seconds since the class was first used, which change between reads within one
        /// pass, unlike Unity's Time.time, which is fixed for the frame.
        /// </summary>
        public static float time => (float)clock.Elapsed.TotalSeconds;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public enum EventType
    {
        MouseDown = 0,
        Repaint = 7,
        Used = 12,
    }

    public class Event
    {
        /// <summary>
        /// The event being processed; the host sets it for each pass.
        /// </summary>
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
        public int button;
        public Vector2 mousePosition => HostInput.MousePosition;
        public void Use() => type = EventType.Used;
    }

    public static class Resources
    {
        /// <summary>
        /// The stand-in finds no resources: this always returns null.
        /// </summary>
        public static Object Load(string path) => null;
    }

    public struct Plane
    {
        public Vector3 normal;
        public float distance;
    }

    public static class GeometryUtility
    {
        /// <summary>
        /// The stand-in's cameras have no projection: no planes, so nothing is culled.
        /// </summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera) => new Plane[0];
        /// <summary>
        /// True when the box is not wholly behind any plane.
        /// </summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(p =>
            Vector3.Dot(p.normal, bounds.center) + p.distance
            + Math.Abs(p.normal.x * bounds.extents.x)
            + Math.Abs(p.normal.y * bounds.extents.y)
            + Math.Abs(p.normal.z * bounds.extents.z) >= 0);
    }

    public class PropertyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }
}
