using UnityEngine;
namespace NorreTor.Design
{
    public static class Styles
    {
        // 用样式绘制背景
        public static void Draw(Rect position, GUIStyle style) { GUI.Box(position, GUIContent.none, style); }
    }
}
