/*
 * Offers layout-group wrappers, button helpers, labelled fields and a reflection-based drawer for
 * the public fields of any object. The area wrappers open a layout group, run the caller's
 * delegate, and close the group in a finally block, so the group count stays balanced when the
 * delegate throws. Each labelled field returns the edited value for the caller to store.
 * `DrawCustomProperties` walks an object's public instance fields and passes each one to
 * `DrawCustomProperty`, which picks a control from the field's current value and writes the
 * result straight back through reflection.
 */
using System;
using System.Reflection;
using RalneviaLibrary.Runtime.MacroLibrary;
using static RalneviaLibrary.Runtime.MacroLibrary.MacroMath;
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;

namespace NorreTor.MacroLibrary
{
    public static class MacroGUILayout
    {
        #region --- Private Fields ---

        #endregion

        #region --- Static Info ---

        /// <summary>
        /// GUI布局换行符长度
        /// </summary>
        private static float LayoutLineBreaksLength = 30;

        /// <summary>
        /// Public and shared, so setting it changes the label column for every later `Layout*Field`
        /// call.
        /// </summary>
        public static float LabelWidth = 120;

        #endregion

        #region --- Public Method ---

        /// <summary>
        /// The exception is logged by its message only and then swallowed, so the caller never sees
        /// it; only `ExitGUIException`, which ends the GUI event, passes on. `EndHorizontal` still
        /// runs, and a null `area` draws an empty group.
        /// </summary>
        public static void HorizontalArea(Action area)
        {
            GUILayout.BeginHorizontal();
            try
            {
                area?.Invoke();
            }
            catch (Exception ex) when (!(ex is ExitGUIException))
            {
                RalneviaLogger.CCError(ex.Message);
            }
            finally
            {
                GUILayout.EndHorizontal();
            }
        }

        /// <summary>
        /// Works like `HorizontalArea`, but stacks the content vertically.
        /// </summary>
        public static void VerticalArea(Action area)
        {
            GUILayout.BeginVertical();
            try
            {
                area?.Invoke();
            }
            catch (Exception ex) when (!(ex is ExitGUIException))
            {
                RalneviaLogger.CCError(ex.Message);
            }
            finally
            {
                GUILayout.EndVertical();
            }
        }

        /// <summary>
        /// The expanded state is passed by ref, so the caller must keep it between GUI events. The
        /// body is drawn only while expanded, and the header group is always ended, even when the
        /// body throws.
        /// </summary>
        public static void FoldoutArea(string name, ref bool foldout, Action area)
        {
            foldout = EditorGUILayout.BeginFoldoutHeaderGroup(foldout, name);
            try
            {
                if (foldout) area?.Invoke();
            }
            catch (Exception ex) when (!(ex is ExitGUIException))
            {
                RalneviaLogger.CCError(ex.Message);
            }
            finally
            {
                EditorGUILayout.EndFoldoutHeaderGroup();
            }
        }

        /// <summary>
        /// Holds the content and layout options for one button. The four constructors differ only
        /// in which `GUIContent` overload they use, and the options array is stored as given.
        /// </summary>
        public class SelectionGroupInfo
        {
            public GUIContent guiContent;
            public GUILayoutOption[] options;

            public SelectionGroupInfo(string name, Texture image, string tooltip, params GUILayoutOption[] options)
            {
                guiContent = new GUIContent(name, image, tooltip);
                this.options = options;
            }

            public SelectionGroupInfo(string name, string tooltip, params GUILayoutOption[] options)
            {
                guiContent = new GUIContent(name, tooltip);
                this.options = options;
            }

            public SelectionGroupInfo(string name, Texture image, params GUILayoutOption[] options)
            {
                guiContent = new GUIContent(name, image);
                this.options = options;
            }

            public SelectionGroupInfo(string name, params GUILayoutOption[] options)
            {
                guiContent = new GUIContent(name);
                this.options = options;
            }

            public void DrawButtonLayout()
            {
                GUILayout.Button(guiContent, options);
            }
        }

        /// <summary>
        /// Draws the buttons in enumeration order inside whatever layout group is current, without
        /// opening one of its own.
        /// </summary>
        public static void ButtonGroup(System.Collections.Generic.IEnumerable<SelectionGroupInfo> buttons)
        {
            foreach (var button in buttons)
            {
                button.DrawButtonLayout();
            }
        }

        /// <summary>
        /// The action runs during the same GUI event in which the click is detected, before the
        /// method returns.
        /// </summary>
        public static bool Button(string name, Action pressedTodo, params GUILayoutOption[] options)
        {
            bool result = GUILayout.Button(name, options);
            if (result) pressedTodo?.Invoke();
            return result;
        }

        //按钮,用过条件动态执行代码
        public static bool Button(string name, Action pressedTodo, Func<bool, bool> condition, params GUILayoutOption[] options)
        {
            // The condition receives the raw click result and decides whether the action runs. For
            // example, `r => !r` runs the action on every GUI event in which the button is not
            // clicked. A null condition throws.
            bool result = GUILayout.Button(name, options);
            if (condition(result)) pressedTodo?.Invoke();
            return result;
        }

        public static void LayoutShadowLabel(Rect position, Vector2 shadowOffset, string text, string shadowText)
        {
            // Moving `xMin` and `yMin` shrinks the rectangle rather than shifting it: (10, 10,
            // 100, 20) with offset (2, 2) becomes (12, 12, 98, 18). The shadow is drawn first so
            // that the main text lands on top of it.
            Rect boundsShadow = position;
            boundsShadow.xMin += shadowOffset.x;
            boundsShadow.yMin += shadowOffset.y;
            GUILayout.BeginArea(boundsShadow);
            GUILayout.Label(shadowText);
            GUILayout.EndArea();
            GUILayout.BeginArea(position);
            GUILayout.Label(text);
            GUILayout.EndArea();
        }

        //让其在编辑器的右侧绘制Label
        public static void LayoutRightLabel(string label, params GUILayoutOption[] options)
        {
            GUILayout.BeginHorizontal();
            // The flexible space takes up all remaining width, which pushes the label against the
            // right edge.
            GUILayout.FlexibleSpace();// 自动填充多余的空间
            GUILayout.Label(label, options);
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// 浮点数输入框
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float LayoutFloatField(string label, float value)
        {
            EditorGUILayout.BeginHorizontal();
            // The label keeps the fixed `LabelWidth`, and the field fills the rest of the row. The
            // return value is the edited value, or the input when nothing changed.
            GUILayout.Label(label, GUILayout.Width(LabelWidth));
            value = EditorGUILayout.FloatField(value);
            EditorGUILayout.EndHorizontal();
            return value;
        }

        /// <summary>
        /// 字符串输入框
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string LayoutStringField(string label, string value)
        {
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(label, GUILayout.Width(LabelWidth));
            value = EditorGUILayout.TextField(value);
            EditorGUILayout.EndHorizontal();
            return value;
        }

        /// <summary>
        /// 选择框
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool LayoutBoolField(string label, bool value)
        {
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(label, GUILayout.Width(LabelWidth));
            value = EditorGUILayout.Toggle(value);
            EditorGUILayout.EndHorizontal();
            return value;
        }

        /// <summary>
        /// Only public instance fields are drawn; properties and non-public fields are skipped.
        /// `GUI.changed` is not reset here, so a change made earlier in the same event also marks
        /// `setDirty`. The edited object can be a plain class, while the Unity object passed in is
        /// the one marked dirty. A null `obj` throws.
        /// </summary>
        public static void DrawCustomProperties(object obj, UnityEngine.Object setDirty = null)
        {
            // 获取类型中的所有字段
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

            // 遍历每个字段
            foreach (FieldInfo field in fields)
            {
                DrawCustomProperty(field, obj);
            }

            // 标记对象为已修改

            if (GUI.changed && setDirty != null)
            {
                EditorUtility.SetDirty(setDirty);
            }
        }

        /// <summary>
        /// The control is chosen from the runtime value, not the declared type. A null value
        /// therefore matches no typed case: a null string field falls through to the unsupported
        /// label, while a null `UnityEngine.Object` field still gets an ObjectField.
        /// </summary>
        public static void DrawCustomProperty(FieldInfo field, object obj)
        {
            if (field == null) return;

            // The value is boxed. If `obj` is itself a boxed struct, `SetValue` writes into that
            // box.
            object value = field.GetValue(obj);
            switch (value)
            {
                case int intValue:
                    field.SetValue(obj, EditorGUILayout.IntField(field.Name, intValue));
                    break;

                case float floatValue:
                    field.SetValue(obj, EditorGUILayout.FloatField(field.Name, floatValue));
                    break;

                case string stringValue:
                    field.SetValue(obj, EditorGUILayout.TextField(field.Name, stringValue));
                    break;

                case bool boolValue:
                    field.SetValue(obj, EditorGUILayout.Toggle(field.Name, boolValue));
                    break;

                case Color colorValue:
                    field.SetValue(obj, EditorGUILayout.ColorField(field.Name, colorValue));
                    break;

                case Vector2 vector2Value:
                    field.SetValue(obj, EditorGUILayout.Vector2Field(field.Name, vector2Value));
                    break;

                case Vector3 vector3Value:
                    field.SetValue(obj, EditorGUILayout.Vector3Field(field.Name, vector3Value));
                    break;

                case LayerMask layerMaskValue:
                    // `MaskField` edits the named layers' bits packed together; they are spread
                    // back to layer bits before the mask is stored.
                    int concatenated = EditorGUILayout.MaskField(field.Name, InternalEditorUtility.LayerMaskToConcatenatedLayersMask(layerMaskValue), InternalEditorUtility.layers);
                    field.SetValue(obj, InternalEditorUtility.ConcatenatedLayersMaskToLayerMask(concatenated));
                    break;

                case Vector4 vector4Value:
                    field.SetValue(obj, EditorGUILayout.Vector4Field(field.Name, vector4Value));
                    break;

                case Vector2Int vector2IntValue:
                    field.SetValue(obj, EditorGUILayout.Vector2IntField(field.Name, vector2IntValue));
                    break;

                case Vector3Int vector3IntValue:
                    field.SetValue(obj, EditorGUILayout.Vector3IntField(field.Name, vector3IntValue));
                    break;

                case Rect rectValue:
                    field.SetValue(obj, EditorGUILayout.RectField(field.Name, rectValue));
                    break;

                case RectInt rectIntValue:
                    field.SetValue(obj, EditorGUILayout.RectIntField(field.Name, rectIntValue));
                    break;

                case Bounds boundsValue:
                    field.SetValue(obj, EditorGUILayout.BoundsField(field.Name, boundsValue));
                    break;

                case BoundsInt boundsIntValue:
                    field.SetValue(obj, EditorGUILayout.BoundsIntField(field.Name, boundsIntValue));
                    break;

                case Enum enumValue:
                    // Finds the popup index by comparing the current value with each defined value
                    // in turn. If several names share one value, the last match wins. A value that
                    // matches no defined member leaves the popup on the first entry.
                    Array enumValues = field.FieldType.GetEnumValues();
                    int enumIndex = 0;
                    for (int i = 0; i < enumValues.Length; i++)
                    {
                        if (enumValue.CompareTo(enumValues.GetValue(i)) == 0) enumIndex = i;
                    }
                    // `GetEnumNames` and `GetEnumValues` list members in the same order, so the
                    // chosen index maps back through the same values array.
                    enumIndex = EditorGUILayout.Popup(field.Name, enumIndex, field.FieldType.GetEnumNames());
                    field.SetValue(obj, enumValues.GetValue(enumIndex));
                    break;

                default:
                    // 如果字段是类类型或特殊类型（如Texture2D、ScriptableObject等)，展示其字段值
                    if (field.FieldType.IsClass && typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(obj, EditorGUILayout.ObjectField(field.Name, (UnityEngine.Object)value, field.FieldType));
                    }
                    else
                    {
                        // 对于尚未支持的类型，提示其不受支持
                        GUILayout.Label($"{field.Name} (Unsupported Type: {field.FieldType})");
                    }
                    break;
            }
        }

        #endregion
    }
}
