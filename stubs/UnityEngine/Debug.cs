// Engine stand-in: plain replacements for the Unity engine's Debug, Application and Gizmos (logging only, no drawing) so the client's scripts run without the engine.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    // Writes "Type: message" to Console.Out and raises Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) { Emit(LogType.Log, message, ""); }

        public static void LogWarning(object message) { Emit(LogType.Warning, message, ""); }

        public static void LogError(object message) { Emit(LogType.Error, message, ""); }

        // Used by the stand-in for exceptions thrown by scripts it calls (the engine logs them and goes on).
        internal static void LogException(Exception e)
        {
            Console.Out.WriteLine("Exception: " + e);
            Application.Raise(e.GetType().Name + ": " + e.Message, e.StackTrace ?? "", LogType.Exception);
        }

        private static void Emit(LogType type, object message, string stackTrace)
        {
            string text = message is null ? "Null" : message.ToString();
            Console.Out.WriteLine(type + ": " + text);
            Application.Raise(text, stackTrace, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        // The web page call; the stand-in only logs it.
        public static void ExternalEval(string script) { Debug.Log("Application.ExternalEval: " + script); }
    }

    public static class Gizmos
    {
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        // No drawing: logs the icon and where it would be drawn.
        public static void DrawIcon(Vector3 center, string name) { Debug.Log("Gizmos.DrawIcon " + name + " at " + center); }
    }
}
