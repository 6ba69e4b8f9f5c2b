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

            float newX = EditorGUI.FloatField(fieldRect_x, x.floatValue);
            // Written only when changed, so several selected objects keep their own values.
            if (newX != x.floatValue)
            {
                x.floatValue = newX;
            }

            Rect fieldRect_color = new Rect(fieldRect_x.xMax + 20f, position.y,
                position.width - defaultLabelWidth - fieldRect_x.width - 30f, position.height);

            Color newColor = EditorGUI.ColorField(fieldRect_color, color.colorValue);
            // Written only when changed, so several selected objects keep their own values.
            if (newColor != color.colorValue)
            {
                color.colorValue = newColor;
            }

            EditorGUI.EndProperty();
        }
    }
}
#endif
