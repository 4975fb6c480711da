/*
 * The hub: one object in the scene (Core, tagged "Core") holds the game's parts and hands them out
 * statically: the settings, the Game component, the GUI manager, the log, the server connection
 * (Socket) and its router (ServerController). Every frame it raises on the main thread what the
 * connections queued.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoreBase : MonoBehaviour
{
    public static CoreBase Instance { get; private set; }
    public static Parameters Params { get; private set; }
    public static Game Game { get; private set; }
    public static GuiManager GuiManager { get; private set; }
    public static SystemLogger SystemLogger { get; private set; }
    public static GoogleAnalytics GoogleAnalytics { get; private set; }
    public static Server.Socket Socket { get; private set; }
    public static Server.ServerController Server { get; private set; }

    /// <summary>Application.persistentDataPath, read once on the main thread for the worker threads.</summary>
    public static string PersistentDataPath { get; private set; }

    public bool IsPreloading { get; set; }

    protected virtual void Awake()
    {
        Instance = this;
        PersistentDataPath = Application.persistentDataPath;
        Params = GetComponent<Parameters>();
        Game = GetComponent<Game>();
        GuiManager = GetComponent<GuiManager>();
        SystemLogger = new SystemLogger();
        GoogleAnalytics = new GoogleAnalytics();
        Socket = new Server.Socket();
        Server = new Server.ServerController();
    }

    protected virtual void Update()
    {
        Socket.Update();
    }

    /// <summary>Closes the connections: their threads would outlive the game.</summary>
    protected virtual void OnApplicationQuit()
    {
        Socket.Dispose();
    }

    protected virtual void OnDestroy()
    {
        Socket.Dispose();
    }

    private bool _initialized;
    private Coroutine _beginGame;

    protected virtual void Start()
    {
        if (Params.Version == null && !string.IsNullOrEmpty(Params.VersionValue))
        {
            Params.Version = new Version(Params.VersionValue);
        }
        BeginGame();
    }

    /// <summary>(Re)starts the game: the texts, the managers and the GUI once, then main.json, the
    /// bundles and the dictionary, and Game.StartGame (which connects).</summary>
    public void BeginGame()
    {
        if (_beginGame != null)
        {
            StopCoroutine(_beginGame);
            Bundles.Preloader.StopAllCoroutines(); // a preload still running would go on with the new one's state
        }
        if (Game.IsStarted)
        {
            Game.StopGame();
        }
        else
        {
            PanelManager.CloseAll(); // the error or maintenance dialog whose Restart called this
        }
        _beginGame = StartCoroutine(BeginGameCoroutine());
    }

    private IEnumerator BeginGameCoroutine()
    {
        IsPreloading = true;
        if (!_initialized)
        {
            _initialized = true;
            LanguageInitializer.LoadLanguage(LanguageInitializer.currentLang, asset => Language.initialize(asset.text));
            Game.InitStage1();
            ViewSwitcher.Instance.InitViews();
            yield return StartCoroutine(GuiManager.InitNGui());
            PoolManager.Create();
            Game.StartCoroutine(Game.InitStage2());
        }
        while (!Game.IsReady)
        {
            yield return null;
        }
        Bundles.Preloader.Preload(() => Game.StartCoroutine(Game.StartGame()));
    }

    public static void Log(string format, params object[] args)
    {
        Debug.Log(Format(format, args));
    }

    public static void LogWarning(string format, params object[] args)
    {
        Debug.LogWarning(Format(format, args));
    }

    public static void LogError(string format, params object[] args)
    {
        Debug.LogError(Format(format, args));
    }

    public static void LogVerbose(string format, params object[] args)
    {
        if (Params != null && Params.IsDebugVerbose)
            Debug.Log(Format(format, args));
    }

    public static void LogVerbose2(string format, params object[] args)
    {
        LogVerbose(format, args);
    }

    public static void GCCollect()
    {
        GC.Collect();
    }

    public static void UnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }

    private static string Format(string format, object[] args)
    {
        return args == null || args.Length == 0 ? format : string.Format(format, args);
    }
}
