/*
 * Inspector drawer for Booln, a boolean list of variable length stored as an int array "boolean"
 * plus a count "length". For each of length entries, Booln.GetBoolIndexAt32BitArray maps the flat
 * index to an array element and an offset. A toggle shows GetEnumIndex(offset) of that element,
 * MacroMath.SetEnumIndex updates the element, and the element is stored back only when it changed.
 */
using UnityEditor;
using UnityEditorInternal;
using UnityEngine;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type.Base;
using NorreTor.MacroLibrary;

namespace NorreTor.Type.Base
{
    [CustomPropertyDrawer(typeof(Booln))]
    public class BoolnDrawer : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);

            // 获取属性
            SerializedProperty booleanValueProp = property.FindPropertyRelative("boolean");
            SerializedProperty lengthProp = property.FindPropertyRelative("length");

            // 计算每个布尔值复选框的宽度
            float labelWidth = EditorGUIUtility.labelWidth;
            // Toggles are placed 20 pixels apart with no wrapping, so entry i sits at labelWidth +
            // 20 × i and a length of 16 needs 320 pixels past the label column. Entries beyond
            // position's width are still drawn.
            float boolWidth = 20; // 调整布尔值复选框的宽度
                                  // 绘制标签
            EditorGUI.LabelField(new Rect(position.x, position.y, labelWidth, position.height), label);
            // 绘制布尔值数组元素

            for (int i = 0; i < lengthProp.intValue; i++)
            {
                // 计算当前字段的X坐标

                float currentX = position.x + labelWidth + i * boolWidth;

                Rect boolRect = new Rect(currentX, position.y, boolWidth, position.height);

                int index = Booln.GetBoolIndexAt32BitArray(i, out int offset);
                int intValue = booleanValueProp.GetArrayElementAtIndex(index).intValue;
                bool bol = EditorGUI.Toggle(boolRect, booleanValueProp.GetArrayElementAtIndex(index).intValue
                       .GetEnumIndex(offset));
                // intValue was read before the toggle, so only the entry at offset changes, and
                // the other entries in the same element keep their values.
                MacroMath.SetEnumIndex(ref intValue, offset, bol);

                // Written only when changed, so several selected objects keep their own values.
                if (intValue != booleanValueProp.GetArrayElementAtIndex(index).intValue)
                {
                    booleanValueProp.GetArrayElementAtIndex(index).intValue = intValue;
                }
            }

            
            

            // With length 0 the loop is skipped and only the label is drawn.
            EditorGUI.EndProperty();
        }
    }
}
