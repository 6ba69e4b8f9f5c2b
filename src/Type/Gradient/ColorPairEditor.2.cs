/*
 * Inspector drawer for ColorPair, laid out on one line: the label column, a 60-pixel float field
 * for "x", then a colour field for "color" in most of the remaining width. Each value is written
 * back only when it differs from the stored one.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime;
using RalneviaLibrary.Runtime.Type.LinearColorGradient;
using System;

namespace NorreTor.Type.Gradient
{
    [CustomPropertyDrawer(typeof(ColorPair))]
    internal class ColorPairEditor : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);

            SerializedProperty xProp = property.FindPropertyRelative("x");
            SerializedProperty colorProp = property.FindPropertyRelative("color");

            float labelWidth = EditorGUIUtility.labelWidth;
            float xWidth = 60; // 调整X输入框的宽度

            EditorGUI.LabelField(new Rect(position.x, position.y, labelWidth, position.height), label);
            Rect xRect = new Rect(position.x + labelWidth, position.y, xWidth, position.height);
            float newX = EditorGUI.FloatField(xRect, xProp.floatValue);
            // Written only when changed, so several selected objects keep their own values.
            if (newX != xProp.floatValue)
            {
                xProp.floatValue = newX;
            }



            // The colour field starts 20 pixels after the float field and is 30 pixels narrower
            // than what remains after the label and float field: with width 400 and a 150-pixel
            // label from x 0, it spans 230 to 390.
            Rect colorRect = new Rect(xRect.xMax+20,position.y, position.width-labelWidth-xRect.width-30, position.height);
            
            Color newColor = EditorGUI.ColorField(colorRect, colorProp.colorValue);
            // Written only when changed, so several selected objects keep their own values.
            if (newColor != colorProp.colorValue)
            {
                colorProp.colorValue = newColor;
            }

            EditorGUI.EndProperty();

        }
    }
}
