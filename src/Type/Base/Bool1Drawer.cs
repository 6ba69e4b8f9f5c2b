/*
 * Inspector drawer for Bool1 that reads the packed int field "axis" and shows one toggle for the
 * value GetEnumIndex(0) returns. It packs the toggle back through the Bool1 constructor and its
 * conversion to int. The label sits in the standard label column, with the toggle just after it.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime;
using NorreTor.MacroLibrary;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type;

namespace NorreTor.Type.Base
{
    [CustomPropertyDrawer(typeof(Bool1))]
    public class Bool1Drawer : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            // BeginProperty and EndProperty bracket the drawing so prefab override marking and the
            // property context menu apply to the whole rect.
            EditorGUI.BeginProperty(position, label, property);

            SerializedProperty axisProp = property.FindPropertyRelative("axis");

            // 计算各个字段的宽度
            float labelWidth = EditorGUIUtility.labelWidth;
            float boolWidth = 30; // 调整布尔值复选框的宽度

            // 绘制标签
            EditorGUI.LabelField(new Rect(position.x, position.y, labelWidth, position.height), label);

            float currentX = position.x + labelWidth;

            // 绘制布尔值复选框
            Rect boolRect = new Rect(currentX, position.y, boolWidth, position.height);
            // The toggle result is wrapped in a Bool1 and converted to int so it can be compared
            // with, and stored into, the serialized int.
            int packed = new Bool1(EditorGUI.Toggle(boolRect, axisProp.intValue.GetEnumIndex(0)));
            // Written only when changed, so several selected objects keep their own values.
            if (packed != axisProp.intValue)
            {
                axisProp.intValue = packed;
            }

            EditorGUI.EndProperty();
        }
    }
}
