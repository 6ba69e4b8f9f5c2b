// Stand-in for the Unity editor: AssetDatabase over real files relative to the working directory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
    public static class AssetDatabase
    {
        static readonly Dictionary<string, UnityEngine.Object> loaded = new Dictionary<string, UnityEngine.Object>();
        static string Norm(string p) => p.Replace('\\', '/');

        /// <summary>
        /// Writes the asset to a real file: first line its type, then its serialized fields as JSON.
        /// </summary>
        public static void CreateAsset(UnityEngine.Object asset, string path)
        {
            path = Norm(path);
            var dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir))
            {
                // Missing folders are created here; Unity's CreateAsset does not create folders
                // and fails when the target folder does not exist.
                Directory.CreateDirectory(dir);
            }
            var fields = SerializedObject.Fields(asset.GetType()).ToDictionary(f => f.Name, f => f.GetValue(asset));
            // a texture array keeps the pixels it was last applied with
            if (asset is Texture2DArray array)
            {
                fields = new Dictionary<string, object>
                {
                    ["width"] = array.width,
                    ["height"] = array.height,
                    ["format"] = array.format,
                    ["slices"] = Enumerable.Range(0, array.depth).Select(array.GetPixels).ToArray(),
                };
            }
            File.WriteAllText(
                path,
                asset.GetType().AssemblyQualifiedName + "\n"
                    + System.Text.Json.JsonSerializer.Serialize(fields, new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
            loaded[path] = asset;
            asset.name = Path.GetFileNameWithoutExtension(path);
            Console.WriteLine("asset created: " + path);
        }

        public static UnityEngine.Object LoadAssetAtPath(string assetPath, Type type)
        {
            assetPath = Norm(assetPath);
            if (!loaded.TryGetValue(assetPath, out var o) && File.Exists(assetPath))
            {
                var lines = File.ReadAllText(assetPath).Split('\n', 2);
                var t = lines.Length == 2 ? Type.GetType(lines[0]) : null;
                if (t == typeof(Texture2DArray))
                {
                    using var doc = System.Text.Json.JsonDocument.Parse(lines[1]);
                    var slices = System.Text.Json.JsonSerializer.Deserialize<Color[][]>(
                        doc.RootElement.GetProperty("slices"),
                        new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
                    var array = new Texture2DArray(
                        doc.RootElement.GetProperty("width").GetInt32(),
                        doc.RootElement.GetProperty("height").GetInt32(),
                        slices.Length,
                        (TextureFormat)doc.RootElement.GetProperty("format").GetInt32(),
                        false);
                    for (int i = 0; i < slices.Length; i++)
                    {
                        array.SetPixels(slices[i], i);
                    }
                    array.Apply();
                    o = array;
                }
                else if (t != null && typeof(UnityEngine.Object).IsAssignableFrom(t))
                {
                    o = typeof(ScriptableObject).IsAssignableFrom(t)
                        ? ScriptableObject.CreateInstance(t)
                        : (UnityEngine.Object)Activator.CreateInstance(t);
                    using var doc = System.Text.Json.JsonDocument.Parse(lines[1]);
                    foreach (var f in SerializedObject.Fields(t))
                    {
                        if (doc.RootElement.TryGetProperty(f.Name, out var v))
                        {
                            f.SetValue(o, System.Text.Json.JsonSerializer.Deserialize(
                                v,
                                f.FieldType,
                                new System.Text.Json.JsonSerializerOptions { IncludeFields = true }));
                        }
                    }
                }
                else if (assetPath.EndsWith(".mat", StringComparison.OrdinalIgnoreCase))
                {
                    // Any .mat file loads as a fresh Standard-shader material with its file
                    // contents ignored, unlike Unity, which restores the saved shader and
                    // properties.
                    o = new Material(Shader.Find("Standard"));
                }
                else if (new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(assetPath).ToLowerInvariant()))
                {
                    // an image file: decoded RGBA, rows bottom-up as Unity keeps them
                    StbImageSharp.StbImage.stbi_set_flip_vertically_on_load(1);
                    var image = StbImageSharp.ImageResult.FromMemory(
                        File.ReadAllBytes(assetPath),
                        StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                    // Images load as uncompressed RGBA32 without mipmaps whatever the file,
                    // whereas Unity applies the texture importer's settings.
                    var texture = new Texture2D(image.Width, image.Height, TextureFormat.RGBA32, false);
                    texture.SetPixels32(Enumerable.Range(0, image.Width * image.Height)
                        .Select(i => new Color32(image.Data[4 * i], image.Data[4 * i + 1], image.Data[4 * i + 2], image.Data[4 * i + 3]))
                        .ToArray());
                    texture.Apply();
                    o = texture;
                }
                if (o != null)
                {
                    o.name = Path.GetFileNameWithoutExtension(assetPath);
                    loaded[assetPath] = o;
                }
            }
            return o != null && type.IsInstanceOfType(o) ? o : null;
        }
        public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object => (T)LoadAssetAtPath(assetPath, typeof(T));
        public static UnityEngine.Object LoadMainAssetAtPath(string assetPath) => LoadAssetAtPath(assetPath, typeof(UnityEngine.Object));

        /// <summary>
        /// Sub-assets of the file; the stand-in's assets have none beside the main one.
        /// </summary>
        public static UnityEngine.Object[] LoadAllAssetRepresentationsAtPath(string assetPath) => new UnityEngine.Object[0];

        /// <summary>
        /// The stand-in's GUID of an asset is its path.
        /// </summary>
        public static string GUIDToAssetPath(string guid) => guid;
    }

    /// <summary>
    /// Menu check marks: each change is printed.
    /// </summary>
    public static class Menu
    {
        public static void SetChecked(string menuPath, bool isChecked) => Console.WriteLine("menu checked: " + menuPath + " = " + isChecked);
    }

    public static class EditorPrefs
    {
        /// <summary>
        /// Persists in EditorPrefs.txt in the working directory (key=value per line).
        /// </summary>
        public static string FilePath = "EditorPrefs.txt";
        static Dictionary<string, string> Load() => File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('=', 2)).Where(a => a.Length == 2).ToDictionary(a => a[0], a => a[1])
            : new Dictionary<string, string>();
        static void Save(string key, string value)
        {
            var d = Load();
            d[key] = value;
            File.WriteAllLines(FilePath, d.Select(p => p.Key + "=" + p.Value));
        }
        static string Get(string key) => Load().TryGetValue(key, out var v) ? v : null;
        public static bool GetBool(string key, bool defaultValue = false) => Get(key) is string v ? bool.Parse(v) : defaultValue;
        public static void SetBool(string key, bool value) => Save(key, value.ToString());
    }

    [Flags]
    public enum SelectionMode
    {
        DeepAssets = 32,
    }

    public static class Selection
    {
        public static UnityEngine.Object[] objects = new UnityEngine.Object[0];
        /// <summary>
        /// Paths of the selected assets (the stand-in's GUIDs are paths).
        /// </summary>
        public static string[] assetGUIDs = new string[0];
        public static UnityEngine.Object activeObject
        {
            get => objects.FirstOrDefault();
            set => objects = value == null ? new UnityEngine.Object[0] : new[] { value };
        }
        /// <summary>
        /// mode is ignored, so DeepAssets does not reach into selected folders as it does in Unity;
        /// only the entries already in objects are filtered.
        /// </summary>
        public static UnityEngine.Object[] GetFiltered(Type type, SelectionMode mode) => objects.Where(type.IsInstanceOfType).ToArray();
        public static event Action selectionChanged;
        /// <summary>
        /// Assigning objects or activeObject raises nothing here; selectionChanged fires only when
        /// the host calls RaiseChanged, while Unity raises it on every selection change.
        /// </summary>
        public static void RaiseChanged() => selectionChanged?.Invoke();
    }

    /// <summary>
    /// Nothing is kept to undo: a recorded change is printed, as Unity marks the object dirty.
    /// </summary>
    public static class Undo
    {
        public static void RecordObject(UnityEngine.Object objectToUndo, string name) => HostInput.Trace("undo: " + name + " on " + objectToUndo?.name);
    }

    public static class EditorUtility
    {
        static readonly Dictionary<int, UnityEngine.Object> ids = new Dictionary<int, UnityEngine.Object>();
        /// <summary>
        /// Host side: gives the object an instance id InstanceIDToObject finds.
        /// </summary>
        public static int Register(UnityEngine.Object o)
        {
            int id = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o);
            ids[id] = o;
            return id;
        }
        /// <summary>
        /// Only objects passed to Register are found, whereas in Unity every object has an instance
        /// id that this lookup resolves.
        /// </summary>
        public static UnityEngine.Object InstanceIDToObject(int instanceID) => ids.TryGetValue(instanceID, out var o) ? o : null;
        /// <summary>
        /// Only prints the name and nothing is written later, whereas Unity marks the object so
        /// that the next save writes it.
        /// </summary>
        public static void SetDirty(UnityEngine.Object target) => Console.WriteLine("dirty: " + target?.name);
        /// <summary>
        /// Answers from the host's queued dialog answers; cancel when none queued.
        /// </summary>
        public static bool DisplayDialog(string title, string message, string ok, string cancel)
        {
            bool yes = HostInput.NextDialog();
            HostInput.Trace("dialog \"" + title + "\": " + message + " -> " + (yes ? ok : cancel));
            return yes;
        }
    }

    public enum PlayModeStateChange
    {
        EnteredEditMode,
        ExitingEditMode,
        EnteredPlayMode,
        ExitingPlayMode,
    }

    public static class EditorApplication
    {
        public delegate void CallbackFunction();
        public delegate void HierarchyWindowItemCallback(int instanceID, Rect selectionRect);
        public static event Action<PlayModeStateChange> playModeStateChanged;
        public static CallbackFunction update;
        public static CallbackFunction delayCall;
        public static HierarchyWindowItemCallback hierarchyWindowItemOnGUI;
        public static bool isPlaying { get; private set; }

        /// <summary>
        /// Host side: play / stop raise the two play-mode changes each.
        /// </summary>
        public static void SetPlaying(bool play)
        {
            playModeStateChanged?.Invoke(play ? PlayModeStateChange.ExitingEditMode : PlayModeStateChange.ExitingPlayMode);
            isPlaying = play;
            playModeStateChanged?.Invoke(play ? PlayModeStateChange.EnteredPlayMode : PlayModeStateChange.EnteredEditMode);
        }
        public static void RaiseUpdate()
        {
            var d = delayCall;
            delayCall = null;
            d?.Invoke();
            update?.Invoke();
            foreach (var w in EditorWindow.OpenWindows.ToArray())
            {
                w.GetType().GetMethod("Update", EditorWindow.Flags, null, Type.EmptyTypes, null)?.Invoke(w, null);
            }
        }
    }
}

namespace UnityEditor.PackageManager
{
    public class PackageInfo
    {
        public string name;
        public string version;
    }

    public static class Client
    {
        /// <summary>
        /// Answers from Packages/manifest.json of the working directory.
        /// </summary>
        public static Requests.ListRequest List(bool offlineMode = false, bool includeIndirectDependencies = false)
        {
            // Both flags are ignored and the request is complete at once. Only the manifest's
            // direct dependencies appear, with version set to the raw manifest string, while Unity
            // resolves packages asynchronously and reports installed versions.
            var list = new List<PackageInfo>();
            if (File.Exists("Packages/manifest.json"))
            {
                using var doc = System.Text.Json.JsonDocument.Parse(File.ReadAllText("Packages/manifest.json"));
                if (doc.RootElement.TryGetProperty("dependencies", out var deps))
                {
                    foreach (var p in deps.EnumerateObject())
                    {
                        list.Add(new PackageInfo { name = p.Name, version = p.Value.ToString() });
                    }
                }
            }
            return new Requests.ListRequest { Result = new PackageCollection(list) };
        }
    }

    public class PackageCollection : IEnumerable<PackageInfo>
    {
        readonly List<PackageInfo> items;
        public PackageCollection(List<PackageInfo> items)
        {
            this.items = items;
        }
        public IEnumerator<PackageInfo> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => items.GetEnumerator();
    }
}

namespace UnityEditor.PackageManager.Requests
{
    public class Request
    {
        public bool IsCompleted => true;
        public Error Error => null;
    }

    public class Error
    {
        public string message;
    }

    public class ListRequest : Request
    {
        public PackageCollection Result { get; internal set; }
    }
}
