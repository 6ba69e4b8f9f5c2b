/*
 * Extension methods draw the matching `EditorGUILayout` field with the attribute's `name` as its
 * label and return the edited value.
 */
using UnityEngine;
using UnityEditor;
using RalneviaLibrary.Runtime.CustomEditor;

namespace NorreTor.MacroLibrary
{
    public static class MacroReName
    {
        /// <summary>
        /// A null attribute throws when its `name` is read.
        /// </summary>
        public static int IntField(this RenameAttribute rename, int value, params GUILayoutOption[] options) => EditorGUILayout.IntField(rename.name, value, options);
        public static double DoubleField(this RenameAttribute rename, double value, params GUILayoutOption[] options) => EditorGUILayout.DoubleField(rename.name, value, options);
        public static float FloatField(this RenameAttribute rename, float value, params GUILayoutOption[] options) => EditorGUILayout.FloatField(rename.name, value, options);
        public static long LongField(this RenameAttribute rename, long value, params GUILayoutOption[] options) => EditorGUILayout.LongField(rename.name, value, options);
        public static bool Toggle(this RenameAttribute rename, bool value, params GUILayoutOption[] options) => EditorGUILayout.Toggle(rename.name, value, options);
    }
}
