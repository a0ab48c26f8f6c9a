// Stand-in for the Unity engine's Application, RuntimePlatform, Debug, Physics, Collider and Screen
// (UnityEngine). Logs go to standard output; physics has no colliders, so queries find nothing.
using System;
using System.IO;

namespace UnityEngine
{
    public class Application
    {
        /// <summary>
        /// This is fixed at LinuxPlayer on any machine, while Unity reports the platform the player
        /// is running on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        // Like Unity's, the folder always exists.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Engine.PersistentDataPath);
                return Engine.PersistentDataPath;
            }
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32
    }

    public class Debug
    {
        public static bool isDebugBuild => Engine.DevelopmentBuild;

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius) => new Collider[0];
    }

    public class Collider : Component
    {
    }

    public class Screen
    {
        /// <summary>
        /// The screen size is fixed at 1920 by 1080, while Unity reports the size of the actual
        /// window or display.
        /// </summary>
        public static int width => 1920;

        public static int height => 1080;
    }
}
