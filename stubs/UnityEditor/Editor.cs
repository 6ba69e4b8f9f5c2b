// Stand-in for the Unity editor: Editor (inspector), PropertyDrawer, EditorWindow and friends.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
    public class Editor : ScriptableObject
    {
        UnityEngine.Object[] m_Targets;
        SerializedObject m_SerializedObject;
        public UnityEngine.Object target
        {
            get => m_Targets?.FirstOrDefault();
            set => m_Targets = new[] { value };
        }
        public SerializedObject serializedObject => m_SerializedObject ??= new SerializedObject(target);
        public static Editor CreateEditor(UnityEngine.Object targetObject, Type editorType)
        {
            editorType ??= FindEditorType(targetObject.GetType()) ?? typeof(Editor);
            var e = (Editor)CreateInstance(editorType);
            e.m_Targets = new[] { targetObject };
            return e;
        }
        /// <summary>
        /// The [CustomEditor] type registered for this inspected type, searched in all loaded assemblies.
        /// </summary>
        public static Type FindEditorType(Type inspected)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (var t in SafeTypes(a))
                {
                    foreach (CustomEditor c in t.GetCustomAttributes(typeof(CustomEditor), false))
                    {
                        if (c.inspectedType == inspected || (c.editorForChildClasses && c.inspectedType.IsAssignableFrom(inspected)))
                        {
                            return t;
                        }
                    }
                }
            }
            return null;
        }
        internal static IEnumerable<Type> SafeTypes(System.Reflection.Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
        public virtual void OnInspectorGUI() => DrawDefaultInspector();
        public bool DrawDefaultInspector()
        {
            // Nothing is drawn or editable here: each field's value is traced and false is
            // returned, whereas Unity draws the fields and returns whether any changed.
            foreach (var f in SerializedObject.Fields(target.GetType()))
            {
                HostInput.Trace("field " + f.Name + " = " + f.GetValue(target));
            }
            return false;
        }
    }

    public abstract class GUIDrawer
    {
    }

    public class PropertyDrawer : GUIDrawer
    {
        public System.Reflection.FieldInfo m_FieldInfo;
        public System.Reflection.FieldInfo fieldInfo => m_FieldInfo;
        /// <summary>
        /// Draws nothing by default, whereas Unity's base OnGUI shows a label saying no GUI is
        /// implemented.
        /// </summary>
        public virtual void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
        }
        public virtual float GetPropertyHeight(SerializedProperty property, GUIContent label) => 18f;
    }

    public class EditorWindow : ScriptableObject
    {
        /// <summary>
        /// Windows open now (the host draws these on each GUI pass).
        /// </summary>
        public static readonly List<EditorWindow> OpenWindows = new List<EditorWindow>();
        public GUIContent titleContent = new GUIContent("");
        public Rect position = new Rect(0, 0, 640, 480);
        public Vector2 minSize;
        public static T GetWindow<T>(string title) where T : EditorWindow => GetWindow<T>(title, true);
        /// <summary>
        /// focus is ignored here, whereas Unity gives the window focus when it is true.
        /// </summary>
        public static T GetWindow<T>(string title, bool focus) where T : EditorWindow => (T)GetWindow(typeof(T), false, title);
        public static EditorWindow GetWindow(Type t, bool utility, string title)
        {
            var w = OpenWindows.FirstOrDefault(x => t.IsInstanceOfType(x));
            if (w == null)
            {
                w = (EditorWindow)CreateInstance(t);
                w.titleContent = new GUIContent(title ?? t.Name);
                w.Show();
            }
            else if (title != null)
            {
                w.titleContent = new GUIContent(title);
            }
            return w;
        }
        public void Show()
        {
            if (OpenWindows.Contains(this))
            {
                return;
            }
            OpenWindows.Add(this);
            Console.WriteLine("window open: " + titleContent.text);
            // Here OnEnable runs on first Show, whereas Unity calls it when the window object is
            // created, shown or not.
            GetType().GetMethod("OnEnable", Flags)?.Invoke(this, null);
        }
        public void Repaint()
        {
        }
        public void Close()
        {
            if (!OpenWindows.Remove(this))
            {
                return;
            }
            Console.WriteLine("window closed: " + titleContent.text);
            GetType().GetMethod("OnDisable", Flags)?.Invoke(this, null);
            GetType().GetMethod("OnDestroy", Flags)?.Invoke(this, null);
        }
        internal const System.Reflection.BindingFlags Flags =
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
    }

    public class SearchableEditorWindow : EditorWindow
    {
    }

    public class SceneView : EditorWindow
    {
        public static SceneView lastActiveSceneView;
        public Camera camera;
    }
}

// Namespaces the code imports without using a member of them: one internal marker type keeps each namespace present.
namespace UnityEditor.Experimental.GraphView
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEditor.EditorTools
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEditorInternal
{
    /// <summary>
    /// The project's named layers are Unity's built-in ones; layer 3 has no name.
    /// </summary>
    public static class InternalEditorUtility
    {
        static readonly int[] layerNumbers = { 0, 1, 2, 4, 5 };

        public static string[] layers => new[] { "Default", "TransparentFX", "Ignore Raycast", "Water", "UI" };

        /// <summary>
        /// Bit i of the result is the bit of the i-th named layer in the mask.
        /// </summary>
        public static int LayerMaskToConcatenatedLayersMask(LayerMask mask)
        {
            int concatenated = 0;
            for (int i = 0; i < layerNumbers.Length; i++)
            {
                if ((mask.value & (1 << layerNumbers[i])) != 0)
                {
                    concatenated |= 1 << i;
                }
            }
            return concatenated;
        }

        /// <summary>
        /// The named layers' bits, spread back from bit i to the i-th named layer.
        /// </summary>
        public static LayerMask ConcatenatedLayersMaskToLayerMask(int concatenatedLayersMask)
        {
            int mask = 0;
            for (int i = 0; i < layerNumbers.Length; i++)
            {
                if ((concatenatedLayersMask & (1 << i)) != 0)
                {
                    mask |= 1 << layerNumbers[i];
                }
            }
            return mask;
        }
    }
}
