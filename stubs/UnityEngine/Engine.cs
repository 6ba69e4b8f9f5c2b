// Stand-in for the Unity engine: object model (Object, GameObject, Component, Transform, MonoBehaviour,
// ScriptableObject), textures, materials, console (Debug / Application.logMessageReceived), time, events, attributes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }
    public enum FindObjectsSortMode { None, InstanceID }
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Object
    {
        /// <summary>Live objects (scene and created instances), for FindObjectsOfType.</summary>
        internal static readonly List<Object> Live = new List<Object>();
        internal bool destroyed;
        public string name { get; set; } = "";
        public HideFlags hideFlags { get; set; }
        public Object() { lock (Live) Live.Add(this); }
        public int GetInstanceID() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public static void DestroyImmediate(Object obj) { if (obj == null) return; obj.destroyed = true; lock (Live) Live.Remove(obj); if (obj is GameObject g) foreach (var c in g.components.ToList()) DestroyImmediate(c); }
        public static void Destroy(Object obj) => DestroyImmediate(obj);
        public static T[] FindObjectsOfType<T>() where T : Object { lock (Live) return Live.OfType<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type) { lock (Live) return Live.Where(type.IsInstanceOfType).ToArray(); }
        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode) where T : Object => FindObjectsOfType<T>();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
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
        public GameObject() : this("GameObject") { }
        public GameObject(string name) { this.name = name; AddComponent(typeof(Transform)); }
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public Component AddComponent(Type type)
        {
            // [RequireComponent]: a required Transform kind (RectTransform) replaces the plain Transform, others are added first
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.requiredType) != null) continue;
                else if (typeof(Transform).IsAssignableFrom(r.requiredType)) { components.RemoveAt(0); components.Insert(0, (Component)Activator.CreateInstance(r.requiredType)); components[0].gameObject = this; }
                else AddComponent(r.requiredType);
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
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;
        /// <summary>Local → world: scale, rotate, translate.</summary>
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(p, localScale);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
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
        public RequireComponent(Type requiredComponent) { requiredType = requiredComponent; }
    }

    public class Behaviour : Component { public bool enabled { get; set; } = true; }
    public class MonoBehaviour : Behaviour { }
    public class Camera : Behaviour
    {
        public static Camera main, current;
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, RGBA4444 = 13, BGRA32 = 14, RHalf = 15, RGHalf = 16, RGBAHalf = 17, RFloat = 18, RGFloat = 19, RGBAFloat = 20 }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }
        /// <summary>Applied pixels (what the GPU would read), and the pixels set since the last Apply.</summary>
        internal Color[] applied, pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        { this.width = width; this.height = height; format = textureFormat; pixels = new Color[width * height]; applied = (Color[])pixels.Clone(); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height, textureFormat, mipChain) { }
        /// <summary>The pixels in the texture's format (8-bit formats as bytes, RGBAFloat as floats).</summary>
        public byte[] GetRawTextureData()
        {
            if (format == TextureFormat.RGBAFloat) return pixels.SelectMany(c => new[] { c.r, c.g, c.b, c.a }).SelectMany(BitConverter.GetBytes).ToArray();
            return pixels.SelectMany(c => { Color32 b = c; return format == TextureFormat.RGB24 ? new[] { b.r, b.g, b.b } : format == TextureFormat.ARGB32 ? new[] { b.a, b.r, b.g, b.b } : new[] { b.r, b.g, b.b, b.a }; }).ToArray();
        }
        public Color GetPixel(int x, int y) => pixels[y * width + x];
        public void SetPixel(int x, int y, Color color) => pixels[y * width + x] = color;
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
        public Color32[] GetPixels32() => pixels.Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors) => pixels = colors.Select(c => (Color)c).ToArray();
        public void Apply() => applied = (Color[])pixels.Clone();
        public void Apply(bool updateMipmaps) => Apply();
        public bool isReadable => true;
    }

    public class Texture2DArray : Texture
    {
        public int depth { get; }
        public TextureFormat format { get; }
        internal Color[][] slices, applied;
        public Texture2DArray(int width, int height, int depth, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; this.depth = depth; format = textureFormat;
            slices = Enumerable.Range(0, depth).Select(_ => new Color[width * height]).ToArray();
            applied = slices.Select(s => (Color[])s.Clone()).ToArray();
        }
        public Color[] GetPixels(int arrayElement) => (Color[])applied[arrayElement].Clone();
        public void SetPixels(Color[] colors, int arrayElement) => slices[arrayElement] = (Color[])colors.Clone();
        public void SetPixels(Color[] colors, int arrayElement, int miplevel) => SetPixels(colors, arrayElement);
        public Color32[] GetPixels32(int arrayElement) => GetPixels(arrayElement).Select(c => (Color32)c).ToArray();
        public void SetPixels32(Color32[] colors, int arrayElement) => SetPixels(colors.Select(c => (Color)c).ToArray(), arrayElement);
        public void Apply() => applied = slices.Select(s => (Color[])s.Clone()).ToArray();
        public void Apply(bool updateMipmaps) => Apply();
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class ComputeShader : Object { }

    public static class Debug
    {
        public static void Log(object message) => Application.Write(LogType.Log, message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Application.Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Application.Write(LogType.Error, message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Application.Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        public static bool isPlaying { get; set; }
        public static bool isEditor => true;
        /// <summary>The project's Assets folder: Assets/ under the working directory.</summary>
        public static string dataPath => System.IO.Path.Combine(Environment.CurrentDirectory, "Assets").Replace('\\', '/');
        static readonly object gate = new object();
        internal static void Write(LogType type, object message)
        {
            lock (gate) Console.WriteLine("[" + type + "] " + message);
            logMessageReceived?.Invoke(message?.ToString(), "", type);
        }
    }

    public static class Time
    {
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time => (float)clock.Elapsed.TotalSeconds;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static float deltaTime => 0.02f;
        public static float unscaledDeltaTime => 0.02f;
        public static float timeScale = 1;
    }

    public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }
    public enum KeyCode { None = 0, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public class Event
    {
        /// <summary>The event being processed; the host sets it for each pass.</summary>
        public static Event current = new Event();
        public EventType type = EventType.Repaint;
        public int button;
        public Vector2 mousePosition => HostInput.MousePosition;
        public void Use() => type = EventType.Used;
    }

    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => Event.current.type == EventType.MouseDown && Event.current.button == button;
        public static bool GetKeyDown(KeyCode key) => key >= KeyCode.Mouse0 && GetMouseButtonDown(key - KeyCode.Mouse0);
        public static Vector3 mousePosition => HostInput.MousePosition;
    }

    public static class Resources
    {
        /// <summary>Loads from any Assets/**/Resources/ folder through the editor's asset loader (set by the editor stand-in).</summary>
        public static Func<string, Type, Object> Loader;
        public static T Load<T>(string path) where T : Object => Loader?.Invoke(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance) => Loader?.Invoke(path, systemTypeInstance);
    }

    public struct Plane
    {
        public Vector3 normal; public float distance;
        public Plane(Vector3 inNormal, float d) { normal = inNormal; distance = d; }
    }

    public static class GeometryUtility
    {
        /// <summary>The stand-in's cameras have no projection: no planes, so nothing is culled.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera) => new Plane[0];
        /// <summary>True when the box is not wholly behind any plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) => planes.All(p =>
            Vector3.Dot(p.normal, bounds.center) + p.distance + Math.Abs(p.normal.x * bounds.extents.x) + Math.Abs(p.normal.y * bounds.extents.y) + Math.Abs(p.normal.z * bounds.extents.z) >= 0);
    }

    public class PropertyAttribute : Attribute { public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeReference : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    public class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
}
