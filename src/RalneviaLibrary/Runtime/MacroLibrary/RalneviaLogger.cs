/*
 * Sends warnings, errors, and fixed begin and end markers to the Unity console; a warning's
 * context object is highlighted when its console entry is selected.
 */
namespace RalneviaLibrary.Runtime.MacroLibrary
{
    public static class RalneviaLogger
    {
        public static void CCWarning(string msg, UnityEngine.Object context) => UnityEngine.Debug.LogWarning(msg, context);

        public static void CCError(string msg) => UnityEngine.Debug.LogError(msg);

        public static void BeginRalneviaDebug() => UnityEngine.Debug.Log("[Ralnevia] begin");

        public static void EndRalneviaDebug() => UnityEngine.Debug.Log("[Ralnevia] end");
    }
}
