#if UNITY_EDITOR
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.Type.LinearColorGradient;

namespace NorreTor.Type.Gradient
{
    [CustomPropertyDrawer(typeof(ColorPair))]
    class ColorPairEditor : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);

            SerializedProperty x = property.FindPropertyRelative("x");
            SerializedProperty color = property.FindPropertyRelative("color");

            float defaultLabelWidth = EditorGUIUtility.labelWidth;

            EditorGUI.LabelField(new Rect(position.x, position.y,
                defaultLabelWidth, position.height), label);

            Rect fieldRect_x = new Rect(position.x + defaultLabelWidth,
                position.y, 60f, position.height);

            x.floatValue = EditorGUI.FloatField(fieldRect_x, x.floatValue);

            Rect fieldRect_color = new Rect(fieldRect_x.xMax + 20f, position.y,
                position.width - defaultLabelWidth - fieldRect_x.width - 30f, position.height);

            color.colorValue = EditorGUI.ColorField(fieldRect_color, color.colorValue);

            EditorGUI.EndProperty();
        }
    }
}
#endif
