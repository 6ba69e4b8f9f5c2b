/*
 * Extension methods on RenameAttribute that draw EditorGUILayout numeric and toggle fields
 * labelled with the attribute's name, passing layout options through. Each returns the edited
 * value and writes nothing, so the caller stores the result.
 */
using UnityEditor;
using RalneviaLibrary.Runtime.CustomEditor;

namespace NorreTor.MacroLibrary
{
    public static class MacroReName
    {
        public static int IntField(this RenameAttribute rename,int value, params UnityEngine.GUILayoutOption[] options)
        {
            // The label is read from the attribute on each call, so changing its name shows on the
            // next repaint.
            return EditorGUILayout.IntField(rename.name, value, options);
        }

        public static double DoubleField(this RenameAttribute rename, double value, params UnityEngine.GUILayoutOption[] options)
        {
            return EditorGUILayout.DoubleField(rename.name, value, options);
        }

        public static float FloatField(this RenameAttribute rename, float value, params UnityEngine.GUILayoutOption[] options)
        {
            return EditorGUILayout.FloatField(rename.name, value, options);
        }
        public static long LongField(this RenameAttribute rename, long value, params UnityEngine.GUILayoutOption[] options)
        {
            return EditorGUILayout.LongField(rename.name, value, options);
        }

        public static bool Toggle(this RenameAttribute rename, bool value, params UnityEngine.GUILayoutOption[] options)
        {
            return EditorGUILayout.Toggle(rename.name, value, options);
        }


    }
}
