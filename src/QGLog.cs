/*
 * Forwards info, warning and error messages unchanged to UnityEngine.Debug, the editor's console,
 * so callers need only this class.
 */
namespace QGMiniGameCore
{
    using UnityEngine;

    public class QGLog
    {
        public static void Log(string log)
        {
            Debug.Log(log);
        }

        public static void LogWarning(string log)
        {
            Debug.LogWarning(log);
        }

        public static void LogError(string log)
        {
            Debug.LogError(log);
        }
    }
}
