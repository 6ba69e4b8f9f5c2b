/*
 * Inspector drawer for Bool2 that shows two labelled toggles, X and Y, after the standard label
 * column. Each toggle reads its value from the packed int field "axis" through GetEnumIndex(i),
 * and the two are written back packed through the Bool2 constructor. Each toggle's label text and
 * colour come from parallel arrays indexed by the same i, with the colours taken from
 * MacroGUIEditor's shared axis styles.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime;
using NorreTor.MacroLibrary;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type;

namespace NorreTor.Type.Base
{
    [CustomPropertyDrawer(typeof(Bool2))]
    public class Bool2Drawer : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);

            SerializedProperty axisProp = property.FindPropertyRelative("axis");

            // 计算各个字段的宽度
            float labelWidth = EditorGUIUtility.labelWidth;
            float boolWidth = 30; // 调整布尔值复选框的宽度

            // 绘制标签
            EditorGUI.LabelField(new Rect(position.x, position.y, labelWidth, position.height), label);

            bool[] bools = new bool[2];

            // Each step advances boolWidth + 2 = 32 pixels: with a 150-pixel label column and
            // position.x 0, X starts at 150 and Y at 182, and each toggle sits 12 pixels right of
            // its letter.
            for (int i = 0; i < bools.Length; i++)
            {
                // 计算当前字段的X坐标
                float currentX = position.x + labelWidth + (boolWidth + 2) * i;

                // 绘制布尔值的前缀标签
                EditorGUI.PrefixLabel(new Rect(currentX, position.y, boolWidth, position.height), GUIUtility.GetControlID(FocusType.Passive), labels[i], axisStyles[i]);

                // 绘制布尔值的复选框字段
                Rect boolRect = new Rect(currentX + 12, position.y, boolWidth, position.height);
                // Both toggles read the int as it stood before this pass, and the packed value is
                // built only after the loop, so one write covers both.
                bools[i] = EditorGUI.Toggle(boolRect, axisProp.intValue.GetEnumIndex(i));
            }

            // 将布尔值打包成 Bool2 对象并保存到 property 中
            int packed = new Bool2(bools[0], bools[1]);
            // Written only when changed, so several selected objects keep their own values.
            if (packed != axisProp.intValue)
            {
                axisProp.intValue = packed;
            }


            EditorGUI.EndProperty();
        }

        // 标签
        private readonly GUIContent[] labels = { new GUIContent("X"), new GUIContent("Y") };
        /// <summary>
        /// Must stay the same length as labels and at least as long as bools, since the loop
        /// indexes all three by i.
        /// </summary>
        private readonly GUIStyle[] axisStyles = { MacroGUIEditor.XAxisStyle, MacroGUIEditor.YAxisStyle };
    }
}
