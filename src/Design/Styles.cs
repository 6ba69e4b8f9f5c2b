/*
 * Draws a style's background over a rectangle by drawing an empty GUI.Box in that style.
 */
using UnityEngine;
namespace NorreTor.Design
{
    public static class Styles
    {
        /// <summary>
        /// 用样式绘制背景
        /// </summary>
        public static void Draw(Rect position, GUIStyle style)
        {
            GUI.Box(position, GUIContent.none, style);
        }
    }
}
