/*
 * Property drawers that show packed boolean flags as rows of toggles. Bool1, Bool2 and Bool3 keep
 * their flags in one int field, "axis". Each toggle reads flag i of it through GetEnumIndex, and
 * the drawer packs the toggles back by building a new value of the type and converting it to int.
 * Booln spreads its flags over an int array, "boolean", with a count, "length".
 * GetBoolIndexAt32BitArray maps flag i to an array element plus an index inside it, and
 * SetEnumIndex writes that flag back. Every drawer writes an int back only when it changed.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type;
using RalneviaLibrary.Runtime.Type.LinearColorGradient;
using NorreTor.MacroLibrary;
using NorreTor.Type.Gradient;
using Booln = RalneviaLibrary.Runtime.Type.Base.Booln;

namespace NorreTor.Type.Base
{

    [CustomPropertyDrawer(typeof(Bool1))]
    public class Bool1Drawer : PropertyDrawer
	{
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
		{
			EditorGUI.BeginProperty(position, label, property);

			SerializedProperty _axis = property.FindPropertyRelative("axis");

			float defaultLabelWidth = EditorGUIUtility.labelWidth;

			float width = 30;

			EditorGUI.LabelField(new Rect(position.x, position.y,
				defaultLabelWidth, position.height), label);

			Rect fieldRect_x = new(position.x + defaultLabelWidth, position.y, width, position.height);

			// Flag 0 is read, shown as one toggle and repacked into the int through the Bool1
			// constructor and its conversion to int.
			int packed = new Bool1(EditorGUI.Toggle(fieldRect_x, _axis.intValue.GetEnumIndex(0)));
			// Written only when changed, so several selected objects keep their own values.
			if (packed != _axis.intValue)
			{
				_axis.intValue = packed;
			}

			EditorGUI.EndProperty();
		}
	}

	[CustomPropertyDrawer(typeof(Bool2))]
	public class Bool2Drawer : PropertyDrawer
	{
		/// <summary>
		/// Letters, styles and flags share the index i, so both arrays need as many entries as the
		/// bools array.
		/// </summary>
		readonly GUIContent[] labels = new GUIContent[]
		{
			new GUIContent("X"),
			new GUIContent("Y"),
		};
		/// <summary>
		/// The axis styles are read from MacroGUIEditor's statics when the drawer is constructed.
		/// </summary>
		readonly GUIStyle[] axisStyles = new GUIStyle[]
		{
			MacroGUIEditor.XAxisStyle,
            MacroGUIEditor.YAxisStyle
		};
		public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
		{
			EditorGUI.BeginProperty(position, label, property);

			SerializedProperty _axis = property.FindPropertyRelative("axis");

			float defaultLabelWidth = EditorGUIUtility.labelWidth;

			float width = 30;

			EditorGUI.LabelField(new Rect(position.x, position.y,
				defaultLabelWidth, position.height), label);

			// All toggles are gathered first and packed in one step after the loop.
			bool[] bools = new bool[2];

			for (int i = 0; i < bools.Length; i++)
			{
				// Each column starts 32 pixels (30 wide plus a 2 gap) right of the last, so i = 1
				// begins at labelWidth + 32; its letter sits there and its toggle 12 pixels
				// further right.
				float currentX = position.x + defaultLabelWidth + i * (width + 2);
                // A passive control ID keeps the axis letter out of keyboard focus.
                EditorGUI.PrefixLabel(new Rect(currentX, position.y, width, position.height), GUIUtility.GetControlID(FocusType.Passive), labels[i], axisStyles[i]);
				Rect boolRect = new(currentX + 12, position.y, width, position.height);
				bools[i] = EditorGUI.Toggle(boolRect, _axis.intValue.GetEnumIndex(i));
			}

			int packed = new Bool2(bools[0],bools[1]);
			// Written only when changed, so several selected objects keep their own values.
			if (packed != _axis.intValue)
			{
				_axis.intValue = packed;
			}

			EditorGUI.EndProperty();
		}
	}
    [CustomPropertyDrawer(typeof(Bool3))]
    public class Bool3Drawer : PropertyDrawer
    {
        readonly GUIContent[] labels = new GUIContent[]
		{
			 new GUIContent("X"),
    		 new GUIContent("Y"),
    		 new GUIContent("Z"),
		};
        readonly GUIStyle[] axisStyles = new GUIStyle[]
        {
            MacroGUIEditor.XAxisStyle,
            MacroGUIEditor.YAxisStyle,
            MacroGUIEditor.ZAxisStyle
        };
		public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
		{
			EditorGUI.BeginProperty(position, label, property);

			SerializedProperty _axis = property.FindPropertyRelative("axis");

			float defaultLabelWidth = EditorGUIUtility.labelWidth;

			float width = 30;

			EditorGUI.LabelField(new Rect(position.x, position.y,
				defaultLabelWidth, position.height), label);

			bool[] bools = new bool[3];

            // Same layout as the two-axis drawer, with a third column for Z at labelWidth + 64.
            for (int i = 0;i < bools.Length;i++)
            {
                float currentX = position.x + defaultLabelWidth + i * (width + 2);
                EditorGUI.PrefixLabel(new Rect(currentX, position.y, width, position.height),GUIUtility.GetControlID(FocusType.Passive),labels[i],axisStyles[i]);

				Rect boolRect = new(currentX + 12, position.y, width, position.height);

				bools[i] = EditorGUI.Toggle(boolRect, _axis.intValue.GetEnumIndex(i));
			}

			int packed = new Bool3(bools[0],bools[1],bools[2]);
			// Written only when changed, so several selected objects keep their own values.
			if (packed != _axis.intValue)
			{
				_axis.intValue = packed;
			}

			EditorGUI.EndProperty();
		}
	}
    [CustomPropertyDrawer(typeof(Booln))]
    public class BoolnDrawer : PropertyDrawer
    {
        public override void OnGUI(Rect position, SerializedProperty property, GUIContent label)
        {
            EditorGUI.BeginProperty(position, label, property);

            SerializedProperty _booleans = property.FindPropertyRelative("boolean");
            SerializedProperty _length = property.FindPropertyRelative("length");

            float defaultLabelWidth = EditorGUIUtility.labelWidth;

            // Toggles are 20 pixels wide with no gap or letters, so n flags take n * 20 pixels
            // after the label.
            float width = 20;

            EditorGUI.LabelField(new Rect(position.x, position.y,
                defaultLabelWidth, position.height), label);

            // The loop follows the stored length, not the array size, so the array must have an
            // element for every flag index it maps to.
            for (int i = 0; i < _length.intValue; i++)
            {

                float currentX = position.x + defaultLabelWidth + i * width;
                Rect boolRect = new(currentX, position.y, width, position.height);
                // elementIndex is the array element that holds flag i, and bitIndex is the flag's
                // place inside that element.
                int elementIndex = Booln.GetBoolIndexAt32BitArray(i, out int bitIndex);

                int arrayEnumValue = _booleans.GetArrayElementAtIndex(elementIndex).intValue;

                // SetEnumIndex changes only the flag at bitIndex, and the whole int is written back,
                // so other flags in the same element stay as they were.
                bool enumValue = EditorGUI.Toggle(boolRect, _booleans.GetArrayElementAtIndex(elementIndex).intValue.GetEnumIndex(bitIndex));
                MacroMath.SetEnumIndex(ref arrayEnumValue, bitIndex, enumValue);
                // Written only when changed, so several selected objects keep their own values.
                if (arrayEnumValue != _booleans.GetArrayElementAtIndex(elementIndex).intValue)
                {
                    _booleans.GetArrayElementAtIndex(elementIndex).intValue = arrayEnumValue;
                }
            }

            EditorGUI.EndProperty();
        }

    }
}
