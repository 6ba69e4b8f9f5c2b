/*
 * Property drawer for a type whose serialized "colorGradient" array holds ColorPair entries with
 * "x" and "color". OnGUI first draws a colour field with a small button for the first entry's
 * colour, then the label. It then copies every entry into the colors array and makes sure a slider
 * texture exists. colorGradient is set at the top of each OnGUI and read by GetColorPairProperty,
 * so that method is only valid after it. Properties that are not Generic fall back to Unity's
 * default field.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime;
using RalneviaLibrary.Runtime.Type.LinearColorGradient;
using System;

namespace NorreTor.Type.Gradient
{
    internal class LinearColorGradientDrawer : PropertyDrawer
    {
        protected SerializedProperty colorGradient;
        private ColorPair[] colors;
        [SerializeField] private Texture2D SliderTexture;
       
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            // Generic is the property type of a serialized struct or class; anything else gets the
            // default field with its children, and the lookup below is not attempted.
            if (property.propertyType != SerializedPropertyType.Generic)
            {
                EditorGUI.PropertyField(position, property, label, true);
                return;
            }

            colorGradient = property.FindPropertyRelative("colorGradient");

            // Draws a color field on the first pair's color before the drawer's own label is
            // drawn in the same rect.
            if (colorGradient.arraySize > 0)
            {
                // Skipped for an empty array, since element 0 would not exist.
                DrawColorFieldWithRedButton(position, colorGradient.GetArrayElementAtIndex(0).FindPropertyRelative("color"), label);
            }


            EditorGUI.BeginProperty(position, label, property);

           float labelWidth = EditorGUIUtility.labelWidth;

            // 绘制标签
           EditorGUI.LabelField(new Rect(position.x, position.y, labelWidth, position.height), label);

            // Copies the current serialized values into colors before DrawSliderColor receives
            // them.
            GetColorPairProperty();
            DrawSliderColor(SliderTexture, 32, colors);
            EditorGUI.EndProperty();
        }


        protected virtual void GetColorPairProperty()
        {
            // The array is reallocated only when the entry count changes, so repeated repaints
            // reuse it.
            if (colors == null || colors.Length != colorGradient.arraySize)
            {
                colors = new ColorPair[colorGradient.arraySize];
            }

            for (int i = 0; i < colorGradient.arraySize; i++)
            {
                SerializedProperty pair = colorGradient.GetArrayElementAtIndex(i);
                // Reads each entry's children by the names "x" and "color", which must match
                // ColorPair's serialized field names.
                colors[i] = new ColorPair {
                    x = pair.FindPropertyRelative("x").floatValue,
                    color = pair.FindPropertyRelative("color").colorValue
                };
            }

        }

        /// <summary>
        /// When no texture is assigned, a new one is made and kept in the field for the next calls.
        /// </summary>
        protected void DrawSliderColor(Texture2D tex, int xSize, ColorPair[] colorPoints)
        {
            // Unity objects overload the bool conversion, so a destroyed texture also counts as
            // missing and gets replaced.
            if (!tex)
            {
                // When called from OnGUI this makes a 32 × 2 texture; later calls find the field
                // set and skip this.
                tex = MakeTexture(xSize, 2);
                SliderTexture = tex;
            }
        }


        /// <summary>
        /// Builds an RGBA32 texture without mipmaps, in linear colour space (the last constructor
        /// argument is true).
        /// </summary>
        public static Texture2D MakeTexture(int width, int height)
        {
            // 创建纹理
            Texture2D tex = new Texture2D(width, height, TextureFormat.RGBA32, false, true)
            {
                hideFlags = HideFlags.HideAndDontSave
            };
            // HideAndDontSave keeps the texture out of the scene and unsaved, so it is not freed
            // with a scene and has to be destroyed explicitly. Clamp stops sampling near one edge
            // from blending with the opposite edge.
            tex.wrapMode = TextureWrapMode.Clamp;
            
            return tex;
        }



        private void DrawColorFieldWithRedButton(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);
            
            // PrefixLabel draws the label and returns the rect to its right. That rect is then
            // split into the colour field and a 20-pixel button at its right end.
            position  = EditorGUI.PrefixLabel(position, label); 
            Color color = property.colorValue;

            float buttonWidth = 20;
            Rect buttonRect = new Rect(position.xMax - buttonWidth, position.y, buttonWidth, position.height);
            Rect colorRect = new Rect(position.x, position.y, position.width - buttonWidth, position.height);

            bool colorChanged = false;
            //控制颜色框
            using (var _ = new EditorGUI.ChangeCheckScope())
            {
                Color newColor = EditorGUI.ColorField(colorRect, color);
                // The scope reports a change only for the colour field inside it, so the button
                // below is handled separately.
                if (_.changed)
                {
                    
                    colorChanged = true;
                    color = newColor;
                }

            }
            //控制按钮点击
            if (GUI.Button(buttonRect, new GUIContent("", "Select Color")))
            {
                // The unlabelled button, with the tooltip "Select Color", sets the colour to pure
                // red.
                color = Color.red;
                colorChanged = true;
            }

            // Writes once, and only on a change, so an unedited colour is not written back on each
            // repaint.
            if (colorChanged)
            {
                property.colorValue = color;
            }
            
            EditorGUI.EndProperty();
        }

    }
}
