/*
 * Reports whether the current GUI event presses the given mouse button; with no current event,
 * false.
 */
using UnityEngine;

namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class MacroKey
    {
        /// <summary>
        /// 当前事件是否为该鼠标键按下
        /// </summary>
        public static bool GetMouseDown(int button) => Event.current != null && Event.current.type == EventType.MouseDown && Event.current.button == button;
    }
}
