/*
 * Tracks the editor's play-mode transitions and warns at load time when the user is not
 * authorised. OnLoad runs as the editor loads scripts, subscribes OnPlayModeStateChanged and
 * queries WeaklyMonoBase through reflection. Each later transition updates the static flags and
 * logs the new state.
 */
using System;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.MacroLibrary;
using RalneviaLibrary.Runtime.Type;

namespace NorreTor
{
    /// <summary>
    /// 运行模式
    /// </summary>
    public class EditorPlayMode
    {
        /// <summary>
        /// 枚举
        /// </summary>
        [Obsolete("功能仅装饰")]
        public static PlayModeStateChange PlayModeState => playModeState;

        /// <summary>
        /// 只读
        /// </summary>
        [Obsolete("功能仅装饰")]
        public static bool IsPlayMode { get; private set; } = false;

        /// <summary>
        /// 只读
        /// </summary>
        [Obsolete("功能仅装饰")]
        public static bool IsEditorMode { get; private set; } = false;

        private static string UnFilteringRuleHelloWord = "当前用户未授权";

        /// <summary>
        /// Unity calls this after each script reload, so the subscription is made again whenever
        /// the static state is rebuilt.
        /// </summary>
        [InitializeOnLoadMethod]
        static void OnLoad()
        {
            EditorApplication.playModeStateChanged += OnPlayModeStateChanged;

            if (!IsFilteringRuleObject()) RalneviaLogger.CCWarning(UnFilteringRuleHelloWord, null); //设备未授权过时，提示
        }

        /// <summary>
        /// 扩展检查用户是否授权
        /// </summary>
        /// <returns></returns>
        protected static bool IsFilteringRuleObject()
        {
            // Looks up a non-public static method by name; if it is absent the result is false,
            // and a null return also converts to false.
            System.Reflection.MethodInfo methodInfo = typeof(WeaklyMonoBase).GetMethod("IsFilteringRuleObject",
            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

            return methodInfo != null && Convert.ToBoolean(methodInfo.Invoke(null, null));
        }

        private static void OnPlayModeStateChanged(PlayModeStateChange state)
        {
            // ExitingEditMode already counts as play, and ExitingPlayMode already counts as edit.
            if (state == PlayModeStateChange.EnteredPlayMode || state == PlayModeStateChange.ExitingEditMode)
            {
                IsPlayMode = true;
                IsEditorMode = false;
            }

            if (state == PlayModeStateChange.EnteredEditMode || state == PlayModeStateChange.ExitingPlayMode)
            {
                IsEditorMode = true;
                IsPlayMode = false;
            }

            playModeState = state;
            RalneviaLogger.BeginRalneviaDebug();
            UnityEngine.Debug.Log($">>>>>>> {Enum.GetName(typeof(PlayModeStateChange), state)} <<<<<<<");
            RalneviaLogger.EndRalneviaDebug();
        }


        /// <summary>
        /// PlayModeState reports EnteredEditMode until the first transition arrives.
        /// </summary>
        private static PlayModeStateChange playModeState = PlayModeStateChange.EnteredEditMode;
    }
}
