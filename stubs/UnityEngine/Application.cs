// Stands in for the Unity engine: Application. Paths are folders of this run, the platform is what the
// host set, OpenURL is only logged, and LoadLevel* hands the scene's name to the host's builder.
using System.IO;

namespace UnityEngine
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);

    public static class Application
    {
        internal static LogCallback _logCallback;

        public static RuntimePlatform platform { get { return Host.Platform; } }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform
        {
            get { return Host.Platform == RuntimePlatform.Android || Host.Platform == RuntimePlatform.IPhonePlayer; }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(Host.PersistentDataPath);
                return Host.PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Host.PersistentDataPath, "Cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        // Quits at the end of the frame: the scripts get OnApplicationQuit and Host.QuitRequested turns true.
        public static void Quit() { EngineLoop.QuitRequested = true; }

        public static void RegisterLogCallback(LogCallback handler) { _logCallback = handler; }

        public static void LoadLevel(string name) { EngineLoop.LoadScene(name, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return EngineLoop.LoadScene(name, true); }
    }
}
