// Stand-in for the Unity engine: immediate-mode GUI (GUI, GUILayout, styles, Gizmos). Nothing is drawn;
// each control prints one trace line and answers the host's queued input (see HostInput).
using System;
using System.Linq;

namespace UnityEngine
{
    public enum FocusType
    {
        Passive,
    }

    public class GUIContent
    {
        /// <summary>
        /// A new, separate instance on every read, unlike Unity, where GUIContent.none is one
        /// shared static object.
        /// </summary>
        public static GUIContent none => new GUIContent("");
        public string text;
        public string tooltip;
        public Texture image;
        public GUIContent() : this("")
        {
        }
        public GUIContent(string text)
        {
            this.text = text;
        }
        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
        public GUIContent(string text, Texture image)
        {
            this.text = text;
            this.image = image;
        }
        public GUIContent(string text, Texture image, string tooltip)
        {
            this.text = text;
            this.image = image;
            this.tooltip = tooltip;
        }
        public GUIContent(Texture image)
        {
            text = "";
            this.image = image;
        }
        public override string ToString() => text;
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset border = new RectOffset();
        public RectOffset margin = new RectOffset();
        public RectOffset padding = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public bool richText;
        public bool wordWrap;
        public int fontSize;
        public float fixedHeight;
        public GUIStyle()
        {
        }
        public GUIStyle(string styleName)
        {
            name = styleName;
        }
        public static implicit operator GUIStyle(string str) => new GUIStyle(str);
        /// <summary>
        /// Always 7 pixels per character by 18 high, with font, size and padding ignored, unlike
        /// Unity, which measures the content with the style; "abc" gives (21, 18).
        /// </summary>
        public Vector2 CalcSize(GUIContent content) => new Vector2((content.text?.Length ?? 0) * 7, 18);
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle("label");
    }

    /// <summary>
    /// A layout option: the stand-in lays nothing out, so it carries nothing.
    /// </summary>
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }

    /// <summary>
    /// Thrown to end the current GUI event, as a picker control does.
    /// </summary>
    public class ExitGUIException : Exception
    {
    }

    public static class GUIUtility
    {
        static int next;
        /// <summary>
        /// Counts up for the whole process, unlike Unity, where the same order of calls in each GUI
        /// event gives back the same IDs.
        /// </summary>
        public static int GetControlID(FocusType focus) => ++next;
    }

    public static class GUI
    {
        public static bool enabled = true;
        public static bool changed;
        public static Color color = Color.white;
        public static Color backgroundColor = Color.white;
        public static GUISkin skin = new GUISkin();
        public static bool Button(Rect position, string text) => HostInput.Button(text);
        public static bool Button(Rect position, GUIContent content) => HostInput.Button(string.IsNullOrEmpty(content.text) ? content.tooltip : content.text);
        public static void Box(Rect position, string text) => Box(position, new GUIContent(text), null);
        public static void Box(Rect position, GUIContent content, GUIStyle style)
        {
            if (!string.IsNullOrEmpty(content.text))
            {
                HostInput.Trace("box " + content.text);
            }
        }
    }

    public static class GUILayout
    {
        /// <summary>
        /// The width, height and expand values are dropped, unlike Unity, whose options carry them
        /// into the layout.
        /// </summary>
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
        public static GUILayoutOption MaxWidth(float w) => new GUILayoutOption();
        public static GUILayoutOption MaxHeight(float h) => new GUILayoutOption();
        public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption();
        public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption();

        public static void Label(string text, params GUILayoutOption[] options) => HostInput.Trace("label " + text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => Label(text);
        public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Box(default, text);
        public static bool Button(string text, params GUILayoutOption[] options) => HostInput.Button(text);
        public static bool Button(GUIContent content, params GUILayoutOption[] options) => GUI.Button(default, content);
        public static bool RepeatButton(string text, params GUILayoutOption[] options) => HostInput.Button(text);
        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) => HostInput.Toggle(text, value);
        public static string TextField(string text, params GUILayoutOption[] options) => HostInput.Field("textfield", null, text);
        public static string TextArea(string text, params GUILayoutOption[] options) => HostInput.Field("textarea", null, text);
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => HostInput.Field("textarea", null, text);
        public static void Space(float pixels)
        {
        }
        public static void FlexibleSpace()
        {
        }
        /// <summary>
        /// Group calls do nothing and are not checked for pairing, unlike Unity, which reports a
        /// Begin without its End.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }
        public static void EndHorizontal()
        {
        }
        public static void BeginVertical(params GUILayoutOption[] options)
        {
        }
        public static void EndVertical()
        {
        }
        public static void BeginArea(Rect screenRect)
        {
        }
        public static void EndArea()
        {
        }
        /// <summary>
        /// Returns the position it was given, so the view never scrolls.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView()
        {
        }
    }

    /// <summary>
    /// Scene gizmos: each draw call prints one trace line.
    /// </summary>
    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) => HostInput.Trace("gizmo line " + from + " " + to);
        public static void DrawWireCube(Vector3 center, Vector3 size) => HostInput.Trace("gizmo wirecube " + center + " " + size);
        public static void DrawWireSphere(Vector3 center, float radius) => HostInput.Trace("gizmo wiresphere " + center + " " + radius);
    }
}

// UIElements: only the name the code aliases.
namespace UnityEngine.UIElements
{
    public class Box
    {
    }
}
