// Stand-in for the Unity editor: EditorGUI, EditorGUILayout, EditorStyles, Handles, HandleUtility.
// Nothing is drawn; each control prints one trace line and answers the host's queued input (see HostInput).
using System;
using UnityEngine;

namespace UnityEditor
{
    public enum MessageType
    {
        Info,
        Warning,
        Error,
    }

    public static class EditorStyles
    {
        public static GUIStyle boldLabel = new GUIStyle("BoldLabel");
        public static GUIStyle textArea = new GUIStyle("TextArea");
    }

    public static class EditorGUIUtility
    {
        public static float labelWidth = 150;
        /// <summary>
        /// A fixed width here, where Unity reports the width of the view being drawn.
        /// </summary>
        public static float currentViewWidth = 400;
        public static Texture2D whiteTexture = new Texture2D(4, 4);
    }

    public static class EditorGUI
    {
        public static int indentLevel;
        public class ChangeCheckScope : IDisposable
        {
            readonly bool outer;
            public ChangeCheckScope()
            {
                outer = GUI.changed;
                GUI.changed = false;
            }
            public bool changed => GUI.changed;
            public void Dispose() => GUI.changed |= outer;
        }
        public static GUIContent BeginProperty(Rect totalPosition, GUIContent label, SerializedProperty property) => label;
        public static void EndProperty()
        {
        }
        public static void LabelField(Rect position, string label) => HostInput.Trace("label " + label);
        public static void LabelField(Rect position, GUIContent label) => LabelField(position, label.text);
        public static Rect PrefixLabel(Rect totalPosition, GUIContent label)
        {
            HostInput.Trace("label " + label.text);
            return totalPosition;
        }
        public static Rect PrefixLabel(Rect totalPosition, int id, GUIContent label, GUIStyle style) => PrefixLabel(totalPosition, label);
        /// <summary>
        /// Unlabelled controls take the name "#N" (Nth unlabelled control of the pass).
        /// </summary>
        public static bool Toggle(Rect position, bool value) => HostInput.Toggle(null, value);
        public static bool Foldout(Rect position, bool foldout, GUIContent content, bool toggleOnLabelClick) => HostInput.Toggle(content.text, foldout);
        public static Color ColorField(Rect position, Color value) => HostInput.Field("color", null, value);
        public static float FloatField(Rect position, float value) => HostInput.Field("float", null, value);
        public static string TextArea(Rect position, string text) => HostInput.Field("textarea", null, text);
        public static void ObjectField(Rect position, SerializedProperty property, GUIContent label) => property.objectReferenceValue = Obj(label.text, property.objectReferenceValue);
        internal static UnityEngine.Object Obj(string label, UnityEngine.Object obj)
        {
            HostInput.Trace("object " + HostInput.Name(label) + " = " + (obj == null ? "None" : obj.ToString()));
            return obj;
        }
        /// <summary>
        /// A generic field: shows the property's value; typed text sets simple values.
        /// </summary>
        public static bool PropertyField(Rect position, SerializedProperty property, GUIContent label, bool includeChildren)
        {
            var v = property.boxedValue;
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum || v is Color || v is Vector2 || v is Vector3)
            {
                var nv = HostInput.Field("property", label?.text ?? property.name, v);
                if (!Equals(nv, v))
                {
                    property.boxedValue = nv;
                }
            }
            else
            {
                HostInput.Trace("property " + HostInput.Name(label?.text ?? property.name) + " = " + v);
            }
            // Always false in this stub; Unity's returns true when the property has children, is
            // expanded and includeChildren is false.
            return false;
        }
    }

    public static class EditorGUILayout
    {
        public static bool Toggle(bool value, params GUILayoutOption[] options) => HostInput.Toggle(null, value);
        public static bool Toggle(string label, bool value, params GUILayoutOption[] options) => HostInput.Toggle(label, value);
        public static float FloatField(float value, params GUILayoutOption[] options) => HostInput.Field("float", null, value);
        public static float FloatField(string label, float value, params GUILayoutOption[] options) => HostInput.Field("float", label, value);
        public static int IntField(string label, int value, params GUILayoutOption[] options) => HostInput.Field("int", label, value);
        public static long LongField(string label, long value, params GUILayoutOption[] options) => HostInput.Field("long", label, value);
        public static double DoubleField(string label, double value, params GUILayoutOption[] options) => HostInput.Field("double", label, value);
        public static string TextField(string label, string text, params GUILayoutOption[] options) => HostInput.Field("textfield", label, text);
        public static string TextField(string text, params GUILayoutOption[] options) => HostInput.Field("textfield", null, text);
        public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) => HostInput.Field("textarea", null, text);
        public static void LabelField(string label, params GUILayoutOption[] options) => HostInput.Trace("label " + label);
        public static void LabelField(string label, GUIStyle style, params GUILayoutOption[] options) => HostInput.Trace("label " + label);
        public static void HelpBox(string message, MessageType type) => HostInput.Trace("helpbox " + type + ": " + message);
        /// <summary>
        /// A popup: typed text is the chosen index.
        /// </summary>
        public static int Popup(string label, int selectedIndex, string[] displayedOptions, params GUILayoutOption[] options)
        {
            var name = HostInput.Name(label);
            if (HostInput.Typed(name, out var text))
            {
                selectedIndex = int.Parse(text);
                GUI.changed = true;
            }
            HostInput.Trace("popup " + name + " = " + selectedIndex + " [" + string.Join(", ", displayedOptions) + "]");
            return selectedIndex;
        }
        public static UnityEngine.Object ObjectField(string label, UnityEngine.Object obj, Type objType, bool allowSceneObjects, params GUILayoutOption[] options) => EditorGUI.Obj(label, obj);
        public static UnityEngine.Object ObjectField(string label, UnityEngine.Object obj, Type objType, params GUILayoutOption[] options) => EditorGUI.Obj(label, obj);
        public static Color ColorField(string label, Color value, params GUILayoutOption[] options) => HostInput.Field("color", label, value);
        public static int MaskField(string label, int mask, string[] displayedOptions, params GUILayoutOption[] options) => HostInput.Field("mask", label, mask);
        public static Vector2 Vector2Field(string label, Vector2 value, params GUILayoutOption[] options) => HostInput.Field("vector2", label, value);
        public static Vector3 Vector3Field(string label, Vector3 value, params GUILayoutOption[] options) => HostInput.Field("vector3", label, value);
        public static Vector4 Vector4Field(string label, Vector4 value, params GUILayoutOption[] options) => HostInput.Field("vector4", label, value);
        public static Vector2Int Vector2IntField(string label, Vector2Int value, params GUILayoutOption[] options) => HostInput.Field("vector2int", label, value);
        public static Vector3Int Vector3IntField(string label, Vector3Int value, params GUILayoutOption[] options) => HostInput.Field("vector3int", label, value);
        public static Rect RectField(string label, Rect value, params GUILayoutOption[] options) => HostInput.Field("rect", label, value);
        public static RectInt RectIntField(string label, RectInt value, params GUILayoutOption[] options) => HostInput.Field("rectint", label, value);
        public static Bounds BoundsField(string label, Bounds value, params GUILayoutOption[] options) => HostInput.Field("bounds", label, value);
        public static BoundsInt BoundsIntField(string label, BoundsInt value, params GUILayoutOption[] options) => HostInput.Field("boundsint", label, value);
        /// <summary>
        /// The layout calls in this class do nothing here: no group is opened or closed and no
        /// space is added, unlike Unity, which arranges the controls.
        /// </summary>
        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }
        public static void EndHorizontal()
        {
        }
        public static void Space()
        {
        }
        public static bool BeginFoldoutHeaderGroup(bool foldout, string content, GUIStyle style = null, Action<Rect> menuAction = null, GUIStyle menuIcon = null) => HostInput.Toggle(content, foldout);
        public static void EndFoldoutHeaderGroup()
        {
        }
    }

    /// <summary>
    /// Scene-view handles: drawing prints a trace line; a handle answers the next queued `handle X,Y,Z` move.
    /// </summary>
    public static class Handles
    {
        public delegate void CapFunction(int controlID, Vector3 position, Quaternion rotation, float size, EventType eventType);
        public static Color color = Color.white;
        public static void DrawLine(Vector3 p1, Vector3 p2) => HostInput.Trace("handles line " + p1 + " " + p2);
        /// <summary>
        /// The thickness is ignored and the line traces the same as the two-point overload, where
        /// Unity draws a line of that width.
        /// </summary>
        public static void DrawLine(Vector3 p1, Vector3 p2, float thickness) => DrawLine(p1, p2);
        public static void DrawAAPolyLine(params Vector3[] points) => HostInput.Trace("handles polyline " + string.Join(" ", points));
        public static void Label(Vector3 position, string text) => HostInput.Trace("handles label " + position + " " + text);
        public static Vector3 PositionHandle(Vector3 position, Quaternion rotation)
        {
            bool moved = HostInput.NextHandle(out var p);
            HostInput.Trace("handles position " + position + (moved ? " -> " + p : ""));
            if (moved)
            {
                GUI.changed = true;
            }
            return moved ? p : position;
        }
        /// <summary>
        /// Returns the rotation unchanged and takes no queued input, unlike Unity, where the user
        /// can turn the handle.
        /// </summary>
        public static Quaternion RotationHandle(Quaternion rotation, Vector3 position) => rotation;
        /// <summary>
        /// Returns the position unchanged and never calls capFunction, so nothing is drawn or
        /// traced, unlike Unity's draggable slider.
        /// </summary>
        public static Vector3 Slider(Vector3 position, Vector3 direction, float size, CapFunction capFunction, float snap) => position;
        public static void SphereHandleCap(int controlID, Vector3 position, Quaternion rotation, float size, EventType eventType) => HostInput.Trace("handles sphere " + position);
        public static void CubeHandleCap(int controlID, Vector3 position, Quaternion rotation, float size, EventType eventType) => HostInput.Trace("handles cube " + position);
        public static void ArrowHandleCap(int controlID, Vector3 position, Quaternion rotation, float size, EventType eventType) => HostInput.Trace("handles arrow " + position);
    }

    public static class HandleUtility
    {
        /// <summary>
        /// World → GUI point: the stand-in's scene camera looks down -z with 1 world unit = 1 GUI pixel.
        /// </summary>
        public static Vector2 WorldToGUIPoint(Vector3 world) => new Vector2(world.x, world.y);
        /// <summary>
        /// Always 1 in this stub, where Unity scales the size with the handle's distance from the
        /// scene camera.
        /// </summary>
        public static float GetHandleSize(Vector3 position) => 1f;
    }
}
