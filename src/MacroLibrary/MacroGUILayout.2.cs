/*
 * IMGUI layout wrappers that pair Begin and End calls around a callback, run an action when a
 * button is clicked, and draw labelled fields whose label column width comes from the shared
 * LabelWidth. Each wrapper closes what it opens before returning, so callbacks can draw inside
 * without managing the group. The field helpers return the edited value rather than writing
 * anything, so callers must assign the result back.
 */
using System;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type;
using NorreTor.Debug;

namespace NorreTor.MacroLibrary
{
    /// <summary>
    /// 辅助Layout快速绘制
    /// </summary>
    public static class MacroGUILayout
    {


        ///<summary>
        ///换行符占据一些距离；在一些自动的换行长度底色距离判断中用到
        ///</summary>
        private static float LayoutLineBreaksLength = 30;
        /// <summary>
        /// Public and static, so setting it changes the label column for every LayoutFloatField,
        /// LayoutStringField and LayoutBoolField call drawn afterwards.
        /// </summary>
        public static float LabelWidth = 120;

        public static void HorizontalArea(Action area)
        {
            GUILayout.BeginHorizontal();
            // A null area still produces an empty, balanced horizontal group.
            if (area != null)
                area.Invoke();
            GUILayout.EndHorizontal();
        }

        public static void VerticalArea(Action area)
        {
            GUILayout.BeginVertical();
            if (area != null)
                area.Invoke();
            GUILayout.EndVertical();
        }

        public static void FoldoutArea(string name, ref bool foldout, Action area)
        {
            // The returned state is written back through ref so the caller keeps it between
            // repaints. The body is drawn only while expanded, but EndFoldoutHeaderGroup runs
            // either way to balance the Begin call.
            foldout = EditorGUILayout.BeginFoldoutHeaderGroup(foldout, name);
            if (foldout && area != null)
                area.Invoke();
            EditorGUILayout.EndFoldoutHeaderGroup();
        }


        /// <summary>
        /// 绘制一个函数：条件为：点击了控件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pressedTodo"></param>
        /// <returns></returns>
        public static bool Button(string name, Action pressedTodo, params GUILayoutOption[] options)
        {
            // Returns the click state whether or not an action was given.
            bool result = GUILayout.Button(name, options);
            if (result && pressedTodo != null)
                pressedTodo.Invoke();
            return result;
        }

        /// <summary>
        /// 绘制一个函数：条件为：条件的判断
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pressedTodo"></param>
        /// <returns></returns>
        public static bool Button(string name, Action pressedTodo, Func<bool, bool> condition, params GUILayoutOption[] options)
        {
            bool result = GUILayout.Button(name, options);
            // The condition receives the click result and alone decides whether the action runs,
            // so r => !r runs it on every pass without a click. A null condition throws. The
            // return value is the raw click state, not the condition's.
            if (condition(result) && pressedTodo != null)
                pressedTodo.Invoke();
            return result;
        }

        /// <summary>
        /// 使用不在控制框中的文字设置阴影
        /// </summary>
        /// <param name="position"></param>
        /// <param name="shadowOffset"></param>
        /// <param name="text"></param>
        /// <param name="shadowText"></param>
        public static void LayoutShadowLabel(Rect position, Vector2 shadowOffset, string text, string shadowText)
        {
            // 计算阴影文本和普通文本的位置和大小
            Rect shadowPosition = position;
            // Raising xMin and yMin moves only the left and top edges, so the shadow area also
            // shrinks by the offset: Rect(0, 0, 100, 20) with offset (2, 2) becomes Rect(2, 2, 98,
            // 18).
            shadowPosition.xMin += shadowOffset.x;
            shadowPosition.yMin += shadowOffset.y;

            // The shadow is drawn first so the main text painted after it sits on top.
            GUILayout.BeginArea(shadowPosition);
            GUILayout.Label(shadowText);
            GUILayout.EndArea();

            // 绘制普通文本
            GUILayout.BeginArea(position);
            GUILayout.Label(text);
            GUILayout.EndArea();

        }


        public static void LayoutRightLabel(string label, params GUILayoutOption[] options)
        {
            GUILayout.BeginHorizontal();
            // The flexible space takes the spare width, pushing the label to the right edge.
            GUILayout.FlexibleSpace();
            GUILayout.Label(label, options);
            GUILayout.EndHorizontal();
        }


        /// <summary>
        /// 自定义的Float组件：可以Label左对齐
        /// </summary>
        /// <param name="label"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float LayoutFloatField(string label, float value)
        {
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(label, GUILayout.Width(LabelWidth));
            // The field takes the width left after the fixed label column.
            value = EditorGUILayout.FloatField(value);
            EditorGUILayout.EndHorizontal();
            return value;
        }

        public static string LayoutStringField(string label, string value)
        {
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(label, GUILayout.Width(LabelWidth));
            value = EditorGUILayout.TextField(value);
            EditorGUILayout.EndHorizontal();
            return value;
        }


        public static bool LayoutBoolField(string label, bool value)
        {
            EditorGUILayout.BeginHorizontal();
            GUILayout.Label(label, GUILayout.Width(LabelWidth));
            value = EditorGUILayout.Toggle(value);
            EditorGUILayout.EndHorizontal();
            return value;
        }

    }
}
