// Stands in for the Unity engine: what the host program (player/) calls to drive the engine, since
// there is no engine loop and no scene file here.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Host
    {
        // Runs one frame: scene loads asked for, Start, Update, Invoke, coroutines, LateUpdate,
        // end-of-frame coroutines, then the destroys asked for in the frame.
        public static void RunFrame(float deltaTime) { EngineLoop.Frame(deltaTime); }

        // Registers what builds the objects of a scene that Application.LoadLevel* names. The load runs at
        // the start of the next frame; as in a scene, the objects made wake (Awake, OnEnable) once the
        // builder returns, so it can set their fields first. LoadLevel (not additive) first destroys the
        // objects of the scene before, less those kept by DontDestroyOnLoad.
        public static void RegisterScene(string sceneName, Action build) { EngineLoop.Scenes[sceneName] = build; }

        // Folder of Resources.Load (TextAssets are files there); default: "Resources" beside the program.
        public static string ResourcesFolder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // Folder of Application.persistentDataPath (PlayerPrefs are kept there, temporaryCachePath is its
        // Cache folder); default: "PersistentData" in the current folder.
        public static string PersistentDataPath
        {
            get { return _persistentDataPath; }
            set { _persistentDataPath = value; PlayerPrefs.Reload(); }
        }

        static string _persistentDataPath = Path.Combine(Environment.CurrentDirectory, "PersistentData");

        // What Application.platform answers; default Android, as the game ships.
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;

        // True once Application.Quit was called; the quit messages have then been sent at the end of that frame.
        public static bool QuitRequested { get { return EngineLoop.QuitRequested; } }

        // Sends OnApplicationPause / OnApplicationFocus to the scripts, as the device would.
        public static void Pause(bool paused) { EngineLoop.Broadcast("OnApplicationPause", new object[] { paused }); }

        public static void Focus(bool focused) { EngineLoop.Broadcast("OnApplicationFocus", new object[] { focused }); }

        // Ends the run: OnApplicationQuit to the scripts, PlayerPrefs saved.
        public static void Quit()
        {
            if (!EngineLoop.Quitted) EngineLoop.Quit();
        }
    }
}
