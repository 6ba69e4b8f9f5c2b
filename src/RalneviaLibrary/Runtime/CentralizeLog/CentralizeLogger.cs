/*
 * Wraps a message and a severity level in UCLog and writes it to the Unity console from a
 * thread-pool task, choosing Debug.LogError, LogWarning or Log by level.
 */
using UnityEngine;
namespace CentralizeLog.Log
{
    public enum UCLevel
    {
        Log,
        Warning,
        Error,
    }

    public class UCLog
    {
        public UCLevel level;
        public string message;
        public static UCLog Log(string m) => new UCLog { level = UCLevel.Log, message = m };
        public static UCLog WarnLog(string m) => new UCLog { level = UCLevel.Warning, message = m };
        public static UCLog ErrorLog(string m) => new UCLog { level = UCLevel.Error, message = m };
    }

    public static class CentralizeLogger
    {
        /// <summary>
        /// 不阻塞调用者，后台写入 Unity 控制台
        /// </summary>
        public static System.Threading.Tasks.Task AsyncSendUnityLog(UCLog log)
        {
            // Each call runs as its own task, so messages sent in quick succession may reach the
            // console out of order; awaiting the returned Task waits for the write.
            return System.Threading.Tasks.Task.Run(() =>
            {
                if (log.level == UCLevel.Error)
                {
                    Debug.LogError(log.message);
                }
                else if (log.level == UCLevel.Warning)
                {
                    Debug.LogWarning(log.message);
                }
                else
                {
                    Debug.Log(log.message);
                }
            });
        }
    }
}
