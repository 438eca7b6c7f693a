// Stand-in for the Unity engine's Application, Screen, SystemInfo and Debug.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

    public sealed class Application
    {
        private static string s_persistentDataPath;

        private Application() { }

        // GAME_PERSISTENT_DATA_PATH, else <temp>/game-persistent; the folder is created when read.
        public static string persistentDataPath
        {
            get
            {
                string path = s_persistentDataPath
                    ?? Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Path.GetTempPath(), "game-persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            // Unity has no setter here, since its persistentDataPath is read-only. A value set
            // here wins over the environment variable and the temp folder.
            set { s_persistentDataPath = value; }
        }

        // Set by Quit; the process keeps running.
        public static bool quitRequested { get; set; }
        public static void Quit() { quitRequested = true; }

        /// <summary>
        /// Settable and fixed at "1.0" by default here, while Unity's version is read-only and
        /// taken from the player settings.
        /// </summary>
        public static string version { get; set; } = "1.0";

        /// <summary>
        /// Chosen once from the host OS and settable here, while Unity's platform is read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } =
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer
            : RuntimePlatform.LinuxPlayer;
    }

    public sealed class Screen
    {
        private Screen() { }

        /// <summary>
        /// These values are fixed and settable here, while Unity's Screen.width and height are
        /// read-only and report the actual window size.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public sealed class SystemInfo
    {
        private SystemInfo() { }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

        // A stable id for this machine and user.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    // Writes to standard error, leaving standard output to the host.
    public sealed class Debug
    {
        private Debug() { }

        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }
}
