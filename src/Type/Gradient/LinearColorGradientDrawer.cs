/*
 * Draws an inspector row for a property that holds a "colorGradient" array of x/colour pairs.
 * Non-Generic properties get Unity's default field instead. Otherwise OnGUI draws a colour field
 * for the first pair's colour with a small button through DrawColorFieldWithRedButton, then the
 * label. It then copies the array into the cached colors field and passes it to DrawSliderColor.
 * The cache and the slider texture live on the drawer instance and are reused between OnGUI
 * calls.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.Type.LinearColorGradient;
namespace NorreTor.Type.Gradient
{
    [CustomPropertyDrawer(typeof(LinearColorGradient))]
    class LinearColorGradientDrawer : PropertyDrawer
    {
        protected SerializedProperty colorGradient;
        ColorPair[] colors;
        [SerializeField] Texture2D SliderTexture;

        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            // Only struct or class properties carry the colorGradient child; any other kind is
            // drawn by Unity with its children included.
            if (property.propertyType != SerializedPropertyType.Generic)
            {
                EditorGUI.PropertyField(position, property, label, true);
                return;
            }

            colorGradient = property.FindPropertyRelative("colorGradient");

            if (colorGradient.arraySize > 0)
            {
                DrawColorFieldWithRedButton(position, colorGradient.GetArrayElementAtIndex(0).FindPropertyRelative("color"), label);
            }

            EditorGUI.BeginProperty(position, label, property);

            float defaultLabelWidth = EditorGUIUtility.labelWidth;

            EditorGUI.LabelField(new Rect(position.x, position.y,
                defaultLabelWidth, position.height), label);

            GetColorPairProperty();
            DrawSliderColor(SliderTexture, 32, colors);

            EditorGUI.EndProperty();
        }
        protected virtual void GetColorPairProperty()
        {
            // The cache is reallocated only when the length changes, so 3 elements then 4 gives a
            // new array of 4, while equal lengths reuse it and every entry is overwritten below.
            if (colors == null || colors.Length != colorGradient.arraySize)
            {
                colors = new ColorPair[colorGradient.arraySize];
            }
            for (int i = 0; i < colorGradient.arraySize; i++)
            {
                SerializedProperty element = colorGradient.GetArrayElementAtIndex(i);
                colors[i] = new ColorPair()
                {
                    x = element.FindPropertyRelative("x").floatValue,
                    color = element.FindPropertyRelative("color").colorValue,
                };
            }
        }
        protected void DrawSliderColor(Texture2D tex, int xSize, ColorPair[] colorPoints)
        {
            if (!tex)
            {
                // With no texture assigned, a xSize-by-2 texture is made, so the call on OnGUI
                // builds a 32-by-2 one, and kept for the next calls.
                tex = MakeTexture(xSize, 2);
                SliderTexture = tex;
            }
        }
        public static Texture2D MakeTexture(int width, int height)
        {
            // RGBA32 without mipmaps, with the last argument set to linear colour space;
            // HideAndDontSave keeps it out of the hierarchy and out of saved scenes, so it has to
            // be destroyed by hand.
            Texture2D texture2D = new Texture2D(width, height, TextureFormat.RGBA32, false, true)
            {
                hideFlags = HideFlags.HideAndDontSave
            };
            // Clamp stops edge texels from wrapping around when sampled past the texture's ends.
            texture2D.wrapMode = TextureWrapMode.Clamp;
            return texture2D;
        }
        /// <summary>
        /// Draws a prefix label, a colour field, and a 20-pixel button at the right edge that sets
        /// the colour to red. The ChangeCheckScope catches edits to the field. The property is
        /// written only when the field or button changed it, so untouched frames leave the value as
        /// is.
        /// </summary>
        void DrawColorFieldWithRedButton(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);
            position = EditorGUI.PrefixLabel(position, label);

            Color tempColor = property.colorValue;

            Rect buttonRect = new Rect(position.xMax - 20, position.y, 20, position.height);
            Rect valueRect = new Rect(position.x, position.y, position.width - 20, position.height);
            bool modified = false;
            using (var check = new EditorGUI.ChangeCheckScope())
            {
                Color newColorValue = EditorGUI.ColorField(valueRect, tempColor);
                if (check.changed)
                {
                    modified = true;
                    tempColor = newColorValue;
                }
            }
            if (GUI.Button(buttonRect, new GUIContent("", "Select Color")))
            {
                tempColor = Color.red;
                modified = true;
            }
            if (modified)
            {
                property.colorValue = tempColor;
            }
            EditorGUI.EndProperty();
        }
    }
}
