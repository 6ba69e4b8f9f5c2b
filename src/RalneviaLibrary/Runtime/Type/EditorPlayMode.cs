/*
 * When the editor loads, registers a listener that tracks play mode transitions in static state
 * and logs each one. It also logs a warning at load if a non-public check on WeaklyMonoBase
 * returns false. Until the first transition, both flags are false and the state reads
 * EnteredEditMode.
 */
using CentralizeLog.Log;
using System;
using UnityEditor;
using UnityEngine;
using RalneviaLibrary.Runtime.Type;
using static CentralizeLog.Log.CentralizeLogger;
using Debug = UnityEngine.Debug;

namespace RalneviaLibrary.Runtime.Type
{
    public class EditorPlayMode
    {

        static string UnFilteringRuleHelloWord = "当前用户未授权";

        [Obsolete("功能仅装饰")]
        public static PlayModeStateChange PlayModeState { get { return playModeState; } }

        [Obsolete("功能仅装饰")]
        public static bool IsPlayMode { get; private set; } = false;
        [Obsolete("功能仅装饰")]
        public static bool IsEditorMode { get; private set; } = false;

        /// <summary>
        /// InitializeOnLoadMethod runs this after each editor script load, so the handler is added
        /// once per load.
        /// </summary>
        [InitializeOnLoadMethod]
        static void OnLoad()
        {
            EditorApplication.playModeStateChanged += OnPlayModeStateChanged;

            if (!IsFilteringRuleObject())
                AsyncSendUnityLog(UCLog.WarnLog(UnFilteringRuleHelloWord));

        }

        protected static bool IsFilteringRuleObject()
        {
            // Finds the method by name through reflection; if it is absent, the check yields false
            // and the warning is logged.
            var methodInfo = (typeof(WeaklyMonoBase).GetMethod("IsFilteringRuleObject", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic));

            return methodInfo != null ? Convert.ToBoolean(methodInfo.Invoke(null, null)) : false;
        }

        // 用于跟踪当前的PlayMode状态
        static PlayModeStateChange playModeState = PlayModeStateChange.EnteredEditMode;


        private static void OnPlayModeStateChanged(PlayModeStateChange state)
        {
            // Each transition sets one flag and clears the other.
            if (state == PlayModeStateChange.EnteredPlayMode
                || state == PlayModeStateChange.ExitingEditMode)
            {
                IsPlayMode = true;
                IsEditorMode = false;
            }
            if (state == PlayModeStateChange.ExitingPlayMode
                || state == PlayModeStateChange.EnteredEditMode)
            {
                IsEditorMode = true;
                IsPlayMode = false;
            }


            // 更新当前PlayMode状态
            playModeState = state;

            // Logs the state name, framed by arrows, on every transition.
            Debug.Log($">>>>>>> {Enum.GetName(typeof(PlayModeStateChange), state)} <<<<<<<");
        }
    }
}
