// Plain stand-in of Unity's Time, Debug and Application: clock values set by the frame loop, a log to standard output.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime { get; internal set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float realtimeSinceStartup { get; internal set; }

        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        /// <summary>False, a player's build, unless a test's own call makes a development build; EngineLoop.Reset clears it.</summary>
        public static bool isDebugBuild { get; internal set; }

        /// <summary>Stand-in only: a development build, which only a test makes.</summary>
        public static void MakeDevelopmentBuildForTest() { isDebugBuild = true; }

        public static void Log(object message) { Console.WriteLine(Text(message)); }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogWarning(object message) { Console.WriteLine("[Warning] " + Text(message)); }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message) { Console.WriteLine("[Error] " + Text(message)); }

        public static void LogError(object message, Object context) { LogError(message); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>LinuxPlayer after EngineLoop.Reset; the setter is stand-in only (tests pose as another device).</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }
    }
}
