// Stands in for Unity's Debug: messages go to the console (when EngineHost.EchoLog) and to EngineHost.Log.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message) { Engine.Write("", message); }

        public static void LogFormat(string format, params object[] args) { Engine.Write("", string.Format(format, args)); }

        public static void LogWarning(object message) { Engine.Write("Warning: ", message); }

        public static void LogWarningFormat(string format, params object[] args) { Engine.Write("Warning: ", string.Format(format, args)); }

        public static void LogError(object message) { Engine.Write("Error: ", message); }

        public static void LogErrorFormat(string format, params object[] args) { Engine.Write("Error: ", string.Format(format, args)); }

        public static void LogException(Exception exception) { Engine.Write("Exception: ", exception); }

        /// <summary>
        /// Both draw methods are empty here, unlike Unity, which draws in the Scene view for
        /// duration seconds.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
        {
        }
    }
}
