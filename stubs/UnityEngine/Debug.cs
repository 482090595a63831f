// Stand-in for Unity's UnityEngine.Debug: messages go to the console (errors to standard error);
// exceptions are also counted so a test can tell that none was logged.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Always false in this stub; Unity gives true in the Editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;
        public static bool logToConsole = Environment.GetEnvironmentVariable("GAME_LOG") != "0";
        public static int exceptionCount;
        public static Exception lastException;

        public static void Log(object message) { if (logToConsole) Console.WriteLine("[log] " + message); }
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) { if (logToConsole) Console.WriteLine("[warning] " + message); }
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) { if (logToConsole) Console.Error.WriteLine("[error] " + message); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception)
        {
            exceptionCount++;
            lastException = exception;
            Console.Error.WriteLine("[exception] " + exception);
        }
        /// <summary>
        /// These draw nothing in this stub; in Unity they draw the line or ray in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0f) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0f) { }
    }
}
