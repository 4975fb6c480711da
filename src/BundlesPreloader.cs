/*
 * Downloads and prepares the game's remote content before play starts. It fetches a main.json for
 * this version and platform, applies its settings, and reads the files list that main.json points
 * to. It then works out which bundles are missing locally, downloads them with at most ten in
 * flight, and finally loads the shared data bundle. MainJsonLoadCoroutine drives these stages in a
 * fixed order, and the stages signal each other through shared fields: a null _mainJson or
 * _filesJson, an empty _filesAssetUrl, a raised _errorFlag or an unset Bundles.IsPreloadDone makes
 * it stop without calling the callback. CoreBase.Params.CustomCaching chooses between two
 * pipelines, one on Unity's built-in WWW cache and one on BundleCaching.BundleCache, and a
 * dictionary download runs alongside, tracked by _isDictionaryLoad.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BundlesPreloader : MonoBehaviour
{
    /// <summary>
    /// Cap on concurrent downloads; the loading loops wait while _currLoadingCount is at this
    /// value. RemoveUnusedAssets also uses it as the removal count at which the whole Unity cache
    /// is cleaned.
    /// </summary>
    private const int MAX_LOADING_COUNT = 10;
    /// <summary>
    /// Total tries per file in LoadFileCoroutine: the first attempt plus two retries.
    /// </summary>
    private const int MAX_ATTEMPTS_COUNT = 3;

    private const string SHARED_DATA_URL = "resources/buildings/shared_data.unity3d";

    /// <summary>
    /// Downloads started but not yet succeeded. It is incremented before each download starts and
    /// decremented only on success, so a file that fails keeps its slot.
    /// </summary>
    private int _currLoadingCount = 0;
    /// <summary>
    /// Count of files whose download succeeded; the loading loops wait until it equals
    /// _filesForLoading.Count.
    /// </summary>
    private int _loadedCount = 0;
    /// <summary>
    /// Files that must be downloaded in this run, filled by PreloadAssets or
    /// PreloadAssets_v2_PrepareLoading and dropped when the run ends.
    /// </summary>
    private List<FileDefinition> _filesForLoading = null;
    /// <summary>
    /// Sum in bytes of the Size of every queued file; zero means there is nothing to download, and
    /// it is the divisor of the progress bar fraction.
    /// </summary>
    private ulong _totalMemory = 0;
    /// <summary>
    /// Bytes counted as loaded so far. The v2 loader also adds partial progress of files still
    /// downloading, so the value moves up and down during a file but ends each successful file at
    /// its full size.
    /// </summary>
    private ulong _loadedMemory = 0;

    /// <summary>
    /// Shared failure signal, set by any stage or download coroutine and polled by the loops
    /// running alongside them. Several stages reset it to false on entry, so it only reflects
    /// failures since the latest reset.
    /// </summary>
    private bool _errorFlag = false;

    private SimpleJson.JSONNode _mainJson = null;
    private string _filesAssetUrl = string.Empty;
    private SimpleJson.JSONArray _filesJson = null;

    /// <summary>
    /// Fastest and slowest single-file download times in seconds for the v2 loader, reset at the
    /// start of each loading pass so the first finished file sets both.
    /// </summary>
    private double _minTime = float.MaxValue;
    private double _maxTime = float.MinValue;

    /// <summary>
    /// Logs a start event, then either calls callback at once when bundles are loaded locally, or
    /// starts the asynchronous pipeline, which calls callback only if every stage succeeds.
    /// </summary>
    public void Preload(Action callback)
    {
        CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "000_main_start", string.Empty, 0);

        CoreBase.Log("Start preloading");

        if (Bundles.IsLocalLoading)
        {
            callback();

            return;
        }

        StartCoroutine(MainJsonLoadCoroutine(callback));
    }

    private IEnumerator MainJsonLoadCoroutine(Action callback)
    {
        // Work starts on the frame after Preload returns.
        yield return null;

        // Counters and the error flag go back to zero so a repeated call to Preload starts fresh;
        // the list is reused if it still exists.
        _loadedCount = 0;
        _totalMemory = 0;
        _loadedMemory = 0;
        _currLoadingCount = 0;
        _errorFlag = false;

        if(_filesForLoading == null)
            _filesForLoading = new List<FileDefinition>();
        else
            _filesForLoading.Clear();

        // Stays false until the shared data bundle loads; the check before callback depends on
        // this reset.
        Bundles.IsPreloadDone = false;

        _filesJson = null;

        Coroutine coroutine = StartCoroutine(LoadMainJson());
        yield return coroutine;

        // LoadMainJson leaves _mainJson null on a failed download and has already shown a
        // connection error, so the pipeline just stops.
        if (_mainJson == null) yield break;

        coroutine = StartCoroutine(ParseMainJson());
        yield return coroutine;

        // ParseMainJson clears _filesAssetUrl first and sets it only after the maintenance, update
        // and cdn checks pass, so an empty value means one of them ended the flow.
        if (string.IsNullOrEmpty(_filesAssetUrl)) yield break;

        // The custom cache needs more than 1 MiB (1,048,576 bytes) of free disk and a successful
        // Create before anything is read from it; either failure reports a free-space error and
        // ends the run.
        if (CoreBase.Params.CustomCaching)
        {
            if (BundleCaching.BundleCache.GetDiskFreeSpace() <= 1024*1024)
            {
                _errorFlag = true;
                CoreBase.Game.FreeSpaceError(100);
                yield break;
            }
            if (!BundleCaching.BundleCache.Create())
            {
                _errorFlag = true;
                CoreBase.Game.FreeSpaceError(100);
                yield break;
            }
            while (!BundleCaching.BundleCache.Instance.IsReady) yield return null;
        }
        // When no version is stored, CheckVersion clears the folder through BundleCache.Instance;
        // in the custom-cache path that instance has been created and is ready by this point.
        CheckVersion();
        coroutine = CoreBase.Params.CustomCaching ? StartCoroutine(LoadFilesAsset_v2()) : StartCoroutine(LoadFilesAsset());
        yield return coroutine;

        if (_filesJson == null) yield break;

        // Only the custom cache is pruned, and pruning finishes before the scan for missing files
        // and its free-space check.
        if (CoreBase.Params.CustomCaching)
        {
            coroutine = StartCoroutine(RemoveUnusedAssets());
            yield return coroutine;
        }


        coroutine = CoreBase.Params.CustomCaching ? StartCoroutine(PreloadAssets_v2()) : StartCoroutine(PreloadAssets());
        yield return coroutine;

        // References to the parsed JSON and the download list are dropped so the collection that
        // follows can reclaim them, whether or not the preload succeeded.
        _filesForLoading = null;
        _mainJson = null;
        _filesJson = null;

        CoreBase.GCCollect();
        CoreBase.UnloadUnusedAssets();

        // IsPreloadDone is set only at the end of a preload path, so a failure in an earlier stage
        // ends here without calling callback.
        if (!Bundles.IsPreloadDone) yield break;

        callback();
    }

    private void CheckVersion()
    {
        // Builds "Major.Minor.Build", e.g. 2.3.17, for comparison with the value stored by the
        // previous run.
        string version = string.Format("{0}.{1}.{2}", CoreBase.Params.Version.Major, CoreBase.Params.Version.Minor, CoreBase.Params.Version.Build);
        string lastVersion = PlayerPrefs.GetString("BuildVersion", string.Empty);
        // Only a change of version does anything. An empty stored value, as on a first run, clears
        // the bundle cache folder; "1.1.1" is accepted silently; any other previous value is only
        // logged. In every changed case the new version is stored and saved.
        if (version != lastVersion)
        {
            switch (lastVersion)
            {
                case "":
                    BundleCaching.BundleCache.Instance.ClearCacheFolder();
                    break;
                case "1.1.1":
                    break;
                default:
                    CoreBase.LogWarning("Strange version: lastVersion = {0}, currentVersion = {1}", lastVersion, version);
                    break;
            }

            PlayerPrefs.SetString("BuildVersion", version);
            PlayerPrefs.Save();
        }
    }

    private IEnumerator LoadMainJson()
    {
        // Cleared first so the caller sees null after any early exit.
        _mainJson = null;
        string mainJsonUrl = CoreBase.Params.MainJsonRoot;
        string version = string.Empty;
        if (CoreBase.Params.Version != null)
            version = string.Format("versions/{0}.{1}.{2}", CoreBase.Params.Version.Major, CoreBase.Params.Version.Minor, CoreBase.Params.Version.Build);
        mainJsonUrl += version;
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                mainJsonUrl += "/ios_pvrtc";
                if (CoreBase.Params.LowTexturesConfig)
                    mainJsonUrl += "_low";
                break;
            case RuntimePlatform.WebGLPlayer:
                mainJsonUrl += "/webgl";
                break;
            default:
                mainJsonUrl += "/and_" + CoreBase.Params.TextureCompression;
                break;
        }
        mainJsonUrl += "/main.json";

        Ngui.gui.LoadScreenPanel.Progress = 0;
        Ngui.gui.LoadScreenPanel.Text = string.Empty;
        Ngui.gui.LoadScreenPanel.ProgressVisible = true;
        Ngui.gui.LoadScreenPanel.WaitAnimationVisible = true;
        Ngui.gui.LoadScreenPanel.Color = Color.white;

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = "Downloading main.json";

        // One frame passes so the reset loading screen can draw before the request starts.
        yield return null;

        // Appending the current tick count makes each request URL unique, so an HTTP cache along
        // the way cannot serve an older main.json.
        string uniqueUrl = mainJsonUrl + "?hash=" + DateTime.UtcNow.Ticks;

        CoreBase.Log("Downloading main.json: {0}", uniqueUrl);
        using(WWW www = new WWW(uniqueUrl))
        {
            yield return www;

            // A failed request shows a connection error and an analytics event and leaves
            // _mainJson null.
            if(www.error != null)
            {
                CoreBase.LogWarning("WWW download:'{0}'.\nMain JSON: '{1}'", www.error, mainJsonUrl);
                CoreBase.Game.ConnectionError("Failed to load resources", string.Format("'{0}'.\nMain JSON: '{1}'", www.error, mainJsonUrl));

                CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "020_main_failed", string.Format("Failed to load resources '{0}'. Main JSON: '{1}'", www.error, mainJsonUrl), 0);
                yield break;
            }

            CoreBase.Log("Parsing main.json");

            if (CoreBase.Params.IsDebug)
                Ngui.gui.LoadScreenPanel.DebugText = "Parsing main.json";
            
            yield return null;

            // The bytes are copied into a local before the job starts, so the worker thread never
            // touches the WWW object. The coroutine polls the job each frame instead of blocking
            // the main thread.
            byte[] bytes = www.bytes;
            ThreadObject thread = ThreadHelper.CreateJob(delegate
            {
                return SimpleJson.JSON.Parse(bytes);
            });
            
            while(!thread.IsDone)
                yield return null;

            // A parse result that is not a JSONNode gives null here, which the caller treats like
            // a failed download.
            _mainJson = thread.Result as SimpleJson.JSONNode;

            Ngui.gui.LoadScreenPanel.IncrementStep(0.1f);
        }
    }

    /// <summary>
    /// Applies main.json to global settings. A maintenance window, or an update the user accepts,
    /// stops this before cdn and files are read, which leaves _filesAssetUrl empty and ends the
    /// pipeline. Only cdn and files are required; the other keys are optional.
    /// </summary>
    private IEnumerator ParseMainJson()
    {
        // обнуляем статус покупки на всякий случай
        if (InAppBilling.instance != null)
            InAppBilling.instance.IsProcessing = false;

        // Both values are cleared so that any early exit leaves them empty for the caller's check.
        Bundles.RootPath = string.Empty;
        _filesAssetUrl = string.Empty;

        if (_mainJson.ContainsKey("maintenance"))
        {
            SimpleJson.JSONNode maintenance = _mainJson["maintenance"];

            // Maintenance needs both enabled set to true and a time; enabled without a time is
            // ignored and loading continues.
            bool isMaintenance = maintenance.ContainsKey("enabled") && maintenance["enabled"].AsBool;

            if (isMaintenance && maintenance.ContainsKey("time"))
            {
                int maintenanceTime = maintenance["time"].AsInt;
                PanelManager.ShowMaintenance(maintenanceTime);
                yield break;
            }
        }

        if (_mainJson.ContainsKey("fbGroup"))
            HelpBlock.FBGroupnUrl = _mainJson["fbGroup"].Value;
        if (_mainJson.ContainsKey("helpRu"))
            HelpBlock.HelpUrlRu = _mainJson["helpRu"].Value;
        if (_mainJson.ContainsKey("helpEn"))
            HelpBlock.HelpUrlEn = _mainJson["helpEn"].Value;
        if (_mainJson.ContainsKey("supportEn"))
            HelpBlock.QuestionUrlEn = _mainJson["supportEn"].Value;
        if (_mainJson.ContainsKey("supportRu"))
            HelpBlock.QuestionUrlRu = _mainJson["supportRu"].Value;

        if (_mainJson.ContainsKey("bankUpdateTime"))
            BankManager.TimeToRefreshAvailable = _mainJson["bankUpdateTime"].AsInt;


        if (_mainJson.ContainsKey("supportTiketSystem"))
        {
            SimpleJson.JSONNode sts = _mainJson["supportTiketSystem"];
            // The flag and URL are set only when enabled is true; otherwise the existing HelpBlock
            // values stay as they were.
            if (sts.ContainsKey("enabled") && sts["enabled"].AsBool)
            {
                HelpBlock.SupportTiketSystemEnabled = sts["enabled"].AsBool;
                if (sts.ContainsKey("stsUrl"))
                    HelpBlock.SupportTiketSystemUrl = sts["stsUrl"].Value;
            }
        }

        if (_mainJson.ContainsKey("newHelpURL"))
            HelpBlock.SetNewHelpURL(_mainJson["newHelpURL"]);

        if (_mainJson.ContainsKey("newQuestionURL"))
            HelpBlock.SetNewnewQuestionURL(_mainJson["newQuestionURL"]);

        if (_mainJson.ContainsKey("update"))
        {
            SimpleJson.JSONNode update = _mainJson["update"];
            // The dialog shows only when enabled is true and both url and required are present.
            if(update.ContainsKey("enabled") && update["enabled"].AsBool && 
                update.ContainsKey("url") && update.ContainsKey("required") && update["enabled"].AsBool)
            {
                PanelManager.ShowUpdate(update["url"], update["required"].AsBool);
                // Waits frame by frame until the dialog closes. If the user chose to update, the
                // app quits and this coroutine stops; otherwise loading continues.
                while (UpdateDialog.IsOpened)
                {
                    yield return new WaitForEndOfFrame();
                }

                if (UpdateDialog.IsNotUpdateClicked)
                {
                    // юзер нажал на "Позже"
                    yield return null;
                }
                else
                {
                    // юзер нажал "Обновить"
                    Application.Quit();
                    yield break;
                }
            }
        }

        yield return null;

        // Backslashes become forward slashes so the root joins cleanly with file URLs; later
        // download URLs begin with this root.
        Bundles.RootPath = _mainJson["cdn"].Value.Replace('\\', '/');
        if(string.IsNullOrEmpty(Bundles.RootPath))
        {
            CoreBase.Game.ConnectionError("Empty root CDN path", string.Empty);
            yield break;
        }

        yield return null;

        CoreBase.Log("CDN root : {0}", Bundles.RootPath);

        yield return null;

        // Path of the files list. LoadFilesAsset joins it with Bundles.RootPath, while
        // LoadFilesAsset_v2 passes it unchanged to the bundle cache.
        _filesAssetUrl = _mainJson["files"].Value;
        if(string.IsNullOrEmpty(_filesAssetUrl))
        {
            CoreBase.Game.ConnectionError("Empty asset file path", string.Empty);
            yield break;
        }

        yield return null;

        CoreBase.Log("Asset file path: {0}", _filesAssetUrl);

        yield return null;

        // The server block's ip and port are read without further key checks.
        if (_mainJson.ContainsKey("server"))
        {
            CoreBase.Params.Ip = _mainJson["server"]["ip"].Value;
            CoreBase.Params.Port = _mainJson["server"]["port"].AsInt;
        }

        if (_mainJson.ContainsKey("brokenProfiles"))
            CoreBase.Params.BrokenProfiles = _mainJson["brokenProfiles"].AsArray;

        // The rate block is read as enabled plus star URLs keyed "1" to "5".
        if (_mainJson.ContainsKey("rate"))
        {
            CoreBase.Params.RateUsEnabled = _mainJson["rate"]["enabled"].AsBool;
            RateUsContent.OneStarUrl = _mainJson["rate"]["stars"]["1"].Value;
            RateUsContent.TwoStarUrl = _mainJson["rate"]["stars"]["2"].Value;
            RateUsContent.ThreeStarUrl = _mainJson["rate"]["stars"]["3"].Value;
            RateUsContent.FourStarUrl = _mainJson["rate"]["stars"]["4"].Value;
            RateUsContent.FiveStarUrl = _mainJson["rate"]["stars"]["5"].Value;
        }

        // An empty faq value keeps the previous FaqUrl, which is logged in either case.
        if (_mainJson.ContainsKey("faq"))
        {
            string faq = _mainJson["faq"].Value;
            if (!string.IsNullOrEmpty(faq))
                CoreBase.Params.FaqUrl = faq;
        }

        CoreBase.LogWarning("Use faq url: {0}", CoreBase.Params.FaqUrl);

        yield return null;
    }

    /// <summary>
    /// Without the custom cache, files.json arrives as an asset bundle whose main asset is a
    /// TextAsset. It is fetched through Unity's cache with version 1, parsed on a worker thread
    /// into a JSON array, and stored in _filesJson; every failure shows a connection error and
    /// leaves _filesJson null.
    /// </summary>
    private IEnumerator LoadFilesAsset()
    {
        CoreBase.Log("Downloading or loading from cache files.json : {0}", _filesAssetUrl);

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = string.Format("Downloading files.json : {0}", _filesAssetUrl);
        
        yield return null;

        using (WWW md5_www = WWW.LoadFromCacheOrDownload(Bundles.RootPath + _filesAssetUrl, 1))
        {
            yield return md5_www;

            if(md5_www.error != null)
            {
                CoreBase.LogWarning("WWW download:'{0}'.\nMD5Files JSON: '{1}'", md5_www.error, _filesAssetUrl);
                CoreBase.Game.ConnectionError("Failed to load resources", string.Format("'{0}'.\nMD5Files JSON: '{1}'", md5_www.error, _filesAssetUrl));

                yield break;
            }

            if(md5_www.assetBundle == null)
            {
                CoreBase.LogWarning("Empty MD5 file bundle: {0}", _filesAssetUrl);
                CoreBase.Game.ConnectionError("Failed to load resources", string.Format("Empty MD5 file bundle: {0}", _filesAssetUrl));

                yield break;
            }

            CoreBase.Log("Parsing files.json");

            if (CoreBase.Params.IsDebug)
                Ngui.gui.LoadScreenPanel.DebugText = "Parsing files.json";

            TextAsset textAssets = md5_www.assetBundle.mainAsset as TextAsset;
            if(!textAssets)
            {
                // A loaded bundle is unloaded together with its assets here and again after
                // parsing.
                md5_www.assetBundle.Unload(true);
                CoreBase.LogWarning("MD5 file bundle is not text asset: {0}", _filesAssetUrl);
                CoreBase.Game.ConnectionError("Failed to load resources", string.Format("MD5 file bundle is not text asset: {0}", _filesAssetUrl));

                yield break;
            }

            // The bytes are read on the main thread, since Unity objects are not used from worker
            // threads; only the parse itself runs off-thread.
            byte[] assetContent = textAssets.bytes;
            ThreadObject thread = ThreadHelper.CreateJob(delegate
            {
                return SimpleJson.JSON.Parse(assetContent).AsArray;
            });

            while (!thread.IsDone)
                yield return null;

            md5_www.assetBundle.Unload(true);

            _filesJson = thread.Result as SimpleJson.JSONArray;
            Ngui.gui.LoadScreenPanel.IncrementStep(0.2f);

            // An empty array also counts as failure, since there would be nothing to check or
            // download.
            if(_filesJson == null || _filesJson.Count == 0)
            {
                _filesJson = null;

                CoreBase.LogWarning("Failed to parse MD5 file or MD5 file is empty:{0}", _filesAssetUrl);
                CoreBase.Game.ConnectionError("Failed to load resources", string.Format("Failed to parse MD5 file or MD5 file is empty:{0}", _filesAssetUrl));
            }
        }
    }

    /// <summary>
    /// Maps every files.json entry into Bundles.Files and queues each one whose version-1 cache
    /// entry is missing. After a disk space check it downloads the queue with at most ten in
    /// flight, then opens the shared data bundle and marks the preload done.
    /// </summary>
    private IEnumerator PreloadAssets()
    {
        Bundles.Files = new Dictionary<string, FileDefinition>(_filesJson.Count);

        CoreBase.Log("Composing CDN files download list");

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = "Composing CDN files download list";

        yield return null;

        var progress = 0.2f;
        int last_progress = 20;
        // The scan moves the bar from 0.2 toward 0.6. With 200 entries delta is 0.002, so the
        // whole percent rises about every five entries and the loop yields that often, keeping
        // frames short.
        float delta = 0.4f / _filesJson.Count;
        for(var i = 0; i < _filesJson.Count; ++i)
        {
            var node = _filesJson[i];
            var fileDef = new FileDefinition(node);
            // Entries are keyed by their "file" value, and a repeated key overwrites the earlier
            // entry.
            Bundles.Files[node["file"]] = fileDef;

            var uri = new Uri(Bundles.RootPath + fileDef.Url);
            // Version 1 is the same version LoadFileCoroutine downloads with, so a finished
            // download is recognised on the next run.
            if(!Caching.IsVersionCached(uri.AbsoluteUri, 1))
            {
                _filesForLoading.Add(fileDef);
                _totalMemory += (ulong)fileDef.Size;
            }
            
            progress += delta;
            int curr_progress = (int)(progress * 100);
            if (curr_progress - last_progress > 0)
            {
                last_progress = curr_progress;
                Ngui.gui.LoadScreenPanel.IncrementStep(progress);
                yield return null;
            }
        }

        CoreBase.Log(string.Format("Total files: {0}. Files for loading: {1}. Total memory for loading: {2}", _filesJson.Count, _filesForLoading.Count, _totalMemory));

        var freeSpace = BundleCaching.BundleCache.GetDiskFreeSpace();
        // Free space must be more than twice the download size: 300 MB to fetch needs more than
        // 600 MB free, and the error reports 600. With nothing to download the check is skipped.
        if(_totalMemory > 0 && 2 * _totalMemory > freeSpace)
        {
            CoreBase.LogWarning("Not enough disk space for loading all content. You have : {0}. You need : 2x{1}.", BytesToMBString(freeSpace), BytesToMBString(_totalMemory));
            CoreBase.Game.FreeSpaceError((ulong)BytesToMB(2 * _totalMemory));

            yield break;
        }

        yield return null;

        if(_totalMemory > 0)
        {
            Ngui.gui.LoadScreenPanel.Color = Color.yellow;
            Ngui.gui.LoadScreenPanel.Progress = 0;
            Ngui.gui.LoadScreenPanel.Text = string.Empty;

            // Starts downloads one per frame. Each LoadFile adds to _currLoadingCount, and the
            // inner wait holds the loop while ten are in flight.
            for(var i = 0; i < _filesForLoading.Count; ++i)
            {
                if (_errorFlag) yield break;
                Ngui.gui.LoadScreenPanel.SetProgress("Updating resources... ", _loadedMemory / (float)_totalMemory);
                
                while(_currLoadingCount >= MAX_LOADING_COUNT)
                    yield return new WaitForSeconds(0.5f);

                var file = _filesForLoading[i];
                CoreBase.LogVerbose("Downloading {0}", file.Url);

                if(CoreBase.Params.IsDebugVerbose)
                    Ngui.gui.LoadScreenPanel.DebugText = string.Format("Downloading {0}", file.Url);
                
                LoadFile(Bundles.RootPath + file.Url, file.Size);

                yield return null;
            }

            // All downloads have started; this waits until every one succeeds, or stops as soon as
            // one gives up after its retries.
            while(_loadedCount < _filesForLoading.Count)
            {
                if (_errorFlag) yield break;
                yield return null;
            }
        }

        yield return null;

        CoreBase.Log("Finish preloading");

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = "Finish preloading";

        Ngui.gui.LoadScreenPanel.Color = Color.white;
        Ngui.gui.LoadScreenPanel.IncrementStep(0.6f);

        yield return null;

        // Loading shared skinned atlas asset
        var bundleUrl = Bundles.RootPath + Bundles.Files[SHARED_DATA_URL].Url;
        // The shared data entry must be listed in files.json, because the dictionary lookup above
        // throws when the key is absent. The bundle is opened only to check that it loads; a
        // failure shows a connection error and leaves IsPreloadDone false.
        CoreBase.Log("Downloading or loading from cache skinned-atlas : {0}", bundleUrl);

        using (WWW www_f = WWW.LoadFromCacheOrDownload(bundleUrl, 1))
        {
            
            yield return www_f;
            if (string.IsNullOrEmpty(www_f.error) && www_f.assetBundle != null)
            {
                CoreBase.Log("Done loading");
                var bundle = www_f.assetBundle;
            }
            else
            {
                Debug.LogError("Error loading" + www_f.error + " : " + (www_f.assetBundle == null));
                CoreBase.Game.ConnectionError("Failed to load resources", string.Format("file: '{0}'", bundleUrl));
                yield break;
            }

        }
            yield return null;

        // This flag lets MainJsonLoadCoroutine call its callback.
        Bundles.IsPreloadDone = true;

        yield return null;

        Destroy(gameObject);
    }

    /// <summary>
    /// Takes a download slot before the coroutine starts, so the throttling loop sees it at once.
    /// </summary>
    private void LoadFile(string url, int size)
    {
        ++_currLoadingCount;
        StartCoroutine(LoadFileCoroutine(url, size, 1));
    }

    /// <summary>
    /// Downloads one file through Unity's cache. A failure retries in a new coroutine with attempt
    /// + 1 while the slot stays taken. After the third failed attempt it raises _errorFlag, which
    /// stops the loops waiting on _loadedCount. Success frees the slot and adds the file's size to
    /// the progress.
    /// </summary>
    private IEnumerator LoadFileCoroutine(string url, int size, int attempt)
    {
        var uri = new Uri(url);
        CoreBase.LogVerbose("Downloading {0}. Step: {1}, uri={2}", url, attempt, uri.AbsoluteUri);

        using(WWW www = WWW.LoadFromCacheOrDownload(uri.AbsoluteUri, 1))
        {
            yield return www;

            if(www.error != null)
            {
                CoreBase.LogWarning("WWW download:'{0}'.\nfile path: '{1}'. Attempt: {2}", www.error, url, attempt);
                
                if(attempt < MAX_ATTEMPTS_COUNT)
                {
                    StartCoroutine(LoadFileCoroutine(url, size, attempt + 1));
                }
                else
                {
                    _errorFlag = true;
                    CoreBase.LogWarning("Failed to download file: '{0}'. Verify your Internet connection.", url);
                    CoreBase.Game.ConnectionError("Failed to load resources", string.Format("file: '{0}'", url));
                }

                yield break;
            }

            --_currLoadingCount;
            ++_loadedCount;
            _loadedMemory += (ulong)size;

            Ngui.gui.LoadScreenPanel.SetProgress("Updating resources... ", _loadedMemory / (float)_totalMemory);
        }
    }

    /// <summary>
    /// E.g. 3,145,728 bytes gives 3.0.
    /// </summary>
    private float BytesToMB(ulong bytes)
    {
        return bytes / 1024.0f / 1024.0f;
    }

    private string BytesToMBString(ulong bytes)
    {
        // Two decimals, e.g. 1,572,864 bytes gives "1.50".
        return (BytesToMB(bytes)).ToString("0.00");
    }

    // this field use to mark, that we already plan to load configs
    private volatile bool _isDictionaryLoad;

    /// <summary>
    /// Starts the dictionary config download unless one is already running. The flag stays true
    /// until a failed load or the parse job's completion delegate clears it.
    /// CoreBase.Game.Dictionary is set to null first, so once the flag drops,
    /// WaitDownloadDictionaryCoroutine can tell success (non-null) from failure (null).
    /// </summary>
    public void StartDownloadDictionary()
    {
        if (_isDictionaryLoad) return;

        CoreBase.Log("Download Dictionary");
        CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "061_dict_start", string.Empty, 0);

        _isDictionaryLoad = true;
        CoreBase.Game.Dictionary = null;

        var configs = Bundles.Configs;
        configs.Load(new LoadWaiter<TextAsset>
        {
            Preload = false,
            sender = this,
            Callback = delegate(TextAsset dictionary)
            {
                if (dictionary == null)
                {
                    CoreBase.LogWarning("Failed to load dictionary");
                    _isDictionaryLoad = false;
                    return;
                }

                CoreBase.Log("Parsing dictionary");

                // The bytes are taken before the config bundle asset is unloaded, and only this
                // copy reaches the parse job.
                var dictionaryBytes = dictionary.bytes;
                Bundles.Configs.UnloadAsset(CoreBase.Params.DictionaryBundleUrl);

                // The first delegate assigns Dictionary before parsing into it and then fills data
                // that depends on it; the second logs and clears the flag. Because a non-null
                // Dictionary may still be mid-parse, readers wait on the flag rather than testing
                // for non-null.
                ThreadHelper.WaitJob(
                    () =>
                    {
                        CoreBase.Game.Dictionary = new DictionaryInfo.Dictionary();
                        CoreBase.Game.Dictionary.Parse(dictionaryBytes);
                        FillDependentData();
                    },
                    () =>
                    {
                        CoreBase.Log("Dictionary parsed");
                        _isDictionaryLoad = false;
                    }
                    );

            }
        }, CoreBase.Params.DictionaryBundleUrl
        );

    }

    /// <summary>
    /// Waits for any dictionary download in flight, then raises _errorFlag if no dictionary
    /// resulted. If no download was started, the flag is already false and only the null check
    /// runs.
    /// </summary>
    public IEnumerator WaitDownloadDictionaryCoroutine()
    {
        _errorFlag = false;

        while (_isDictionaryLoad)
        {
            yield return null;
        }

        if (CoreBase.Game.Dictionary == null)
        {
            _errorFlag = true;
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "064_dict_failed", "Dictionary is null", 0);
        }
      
    }

    private static void FillDependentData()
    {
        Assets.Core.Scripts.Helpers.ReportBonuses.ReportBonusHelper.FillAll();
    }

    //Optimization. We use custom unity caching system
    private IEnumerator LoadFilesAsset_v2()
    {
        // Custom-cache counterpart of LoadFilesAsset. The cache bundle is loaded by its relative
        // URL and polled until created, then checked for an error, a free-space error, a missing
        // asset and non-text content, and its JSON is parsed on a worker thread. Each failure
        // shows an error, logs an analytics event and leaves _filesJson null.
        CoreBase.Log("Loading files asset");

        var bundle = BundleCaching.BundleCache.Instance.Get(_filesAssetUrl);
        bundle.Load();

        while (!bundle.IsCreated)
        {
            yield return null;
        }

        if (bundle.IsError)
        {
            // Out-of-space errors get the free-space dialog instead of a connection error.
            if (bundle.IsFreeSpaceError)
            {
                CoreBase.Game.FreeSpaceError(100);
                yield break;
            }

            CoreBase.LogWarning("WWW download:'{0}'.\nMD5Files JSON: '{1}'", bundle.Error, _filesAssetUrl);
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("'{0}'.\nMD5Files JSON: '{1}'", bundle.Error, _filesAssetUrl));

            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "020_main_failed", string.Format("Failed to load resources '{0}'. MD5Files JSON: '{1}'", bundle.Error, _filesAssetUrl), 0);
            yield break;
        }

        if (bundle.Asset == null)
        {
            CoreBase.LogWarning("Empty MD5 file bundle: {0}", _filesAssetUrl);
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("Empty MD5 file bundle: {0}", _filesAssetUrl));

            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "020_main_failed", string.Format("Failed to load resources '{0}'. Empty MD5 file bundle", _filesAssetUrl), 0);
            yield break;
        }
        yield return null;

        CoreBase.Log("Parsing files.json");

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = "Parsing files.json";

        yield return null;

        TextAsset textAssets = bundle.Asset.mainAsset as TextAsset;
        if (!textAssets)
        {
            bundle.Unload();
            CoreBase.LogWarning("MD5 file bundle is not text asset: {0}", _filesAssetUrl);
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("MD5 file bundle is not text asset: {0}", _filesAssetUrl));

            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "020_main_failed", string.Format("Failed to load resources '{0}'. MD5 file bundle is not text asset", _filesAssetUrl), 0);
            yield break;
        }

        byte[] assetContent = textAssets.bytes;
        ThreadObject thread = ThreadHelper.CreateJob(delegate
        {
            return SimpleJson.JSON.Parse(assetContent).AsArray;
        });

        while (!thread.IsDone)
        {
            yield return null;
        }

        // Unloaded after the parse, once the text bytes have been copied out.
        bundle.Unload();
        yield return null;

        _filesJson = thread.Result as SimpleJson.JSONArray;
        Ngui.gui.LoadScreenPanel.IncrementStep(0.2f);

        if (_filesJson == null || _filesJson.Count == 0)
        {
            _filesJson = null;

            CoreBase.LogWarning("Failed to parse MD5 file or MD5 file is empty:{0}", _filesAssetUrl);
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("Failed to parse MD5 file or MD5 file is empty:{0}", _filesAssetUrl));

            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "020_main_failed", string.Format("Failed to load resources '{0}'. Failed to parse MD5 file or MD5 file is empty", _filesAssetUrl), 0);
        }
        else
        {
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "020_main_success", string.Empty, 0);
        }
    }

    /// <summary>
    /// Removes cached bundles that the new files.json no longer lists. Listed URLs go into a set,
    /// and cache entries to drop are gathered in a separate list, so the cache map is not changed
    /// while it is being enumerated. Entries whose key ends in "files.unity3d" are always kept.
    /// </summary>
    private IEnumerator RemoveUnusedAssets()
    {
        Dictionary<string, bool> dict = new Dictionary<string, bool>();
        for (var i = 0; i < _filesJson.Count; ++i)
            dict[_filesJson[i]["url"].Value] = true;

        yield return null;

        List<BundleCaching.Bundle> bundlesToRemove = new List<BundleCaching.Bundle>();
        IDictionary<string, BundleCaching.Bundle> bundles = BundleCaching.BundleCache.Instance.Bundles;

        int counter = 0;
        foreach (var bundlePair in bundles)
        {
            counter++;
            // In case of complex computation every 100 item we will yield out this coroutine to unlock game thread
            if (counter % 100 == 0)
            {
                yield return null;
            }

            if (dict.ContainsKey(bundlePair.Key)) continue;
            if (bundlePair.Key.EndsWith("files.unity3d")) continue;
            bundlesToRemove.Add(bundlePair.Value);
        }

        yield return null;

        CoreBase.Log("RemoveUnusedAssets: {0}", bundlesToRemove.Count);
        for (var i = 0; i < bundlesToRemove.Count; ++i)
        {
            var bundle = bundlesToRemove[i];
            CoreBase.Log("Remove asset: {0}", bundle);
            BundleCaching.BundleCache.Instance.Remove(bundle);
            yield return null;
        }

        // Fewer than ten removals end here; ten or more also clear Unity's built-in cache and wait
        // one second.
        if (bundlesToRemove.Count < MAX_LOADING_COUNT) yield break;
        CoreBase.LogWarning("Clear cache!");
        Caching.CleanCache();
        yield return new WaitForSeconds(1.0f);
    }

    /// <summary>
    /// Runs in this order: build Bundles.Files, check it, find missing files when the app can write
    /// to disk, start the dictionary download alongside, download the missing files, load the
    /// shared data bundle, and flush the cache. Without write permission no file is queued,
    /// _totalMemory stays zero and the download stage is skipped.
    /// </summary>
    private IEnumerator PreloadAssets_v2()
    {
        CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "030_cdn_start", string.Empty, 0);

        Coroutine coroutine = StartCoroutine(PreloadAssets_v2_PrepareList());
        yield return coroutine;

        if (_errorFlag)
        {
            CoreBase.Game.ConnectionError("Failed to load resources", "PreloadAssets_v2_PrepareList");
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", "Failed to load resources. PreloadAssets_v2_PrepareList", 0);
            yield break;
        }
        if (Bundles.Files == null || Bundles.Files.Count == 0)
        {
            CoreBase.Game.ConnectionError("Failed to load resources", "PreloadAssets_v2(1)");
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", "Failed to load resources. PreloadAssets_v2(1)", 0);
            yield break;
        }

        if (_filesJson == null || string.IsNullOrEmpty(Bundles.RootPath))
        {
            CoreBase.Game.ConnectionError("Failed to load resources", "PreloadAssets_v2(2)");
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", "Failed to load resources. PreloadAssets_v2(2)", 0);
            yield break;
        }

        if (CoreBase.Params.HaveWritePermissions)
        {
            coroutine = StartCoroutine(PreloadAssets_v2_PrepareLoading());
            yield return coroutine;

            if (_errorFlag)
            {
                CoreBase.Game.ConnectionError("Failed to load resources", "PreloadAssets_v2_PrepareLoading");
                CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", "Failed to load resources. PreloadAssets_v2_PrepareLoading", 0);
                yield break;
            }
        }

        // Started here so the dictionary load overlaps with the bundle downloads;
        // WaitDownloadDictionaryCoroutine is what waits for it.
        StartDownloadDictionary();

        if (_totalMemory > 0)
        {
            coroutine = StartCoroutine(PreloadAssets_v2_Loading());
            yield return coroutine;
        }
        if (_errorFlag)
        {
            // May be we download some assets. We need to flush our list
            BundleCaching.BundleCache.Instance.Flush();
            yield break;
        }

        coroutine = StartCoroutine(PreloadAssets_v2_LoadSharedData());
        yield return coroutine;

        // The flush runs even when the shared data failed. A failed flush is reported as a
        // free-space error and returns before the shared-data error below is shown.
        if (!BundleCaching.BundleCache.Instance.Flush())
        {
            _errorFlag = true;
            CoreBase.Game.FreeSpaceError(100);
            yield break;
        }

        if (_errorFlag)
        {
            CoreBase.Game.ConnectionError("Failed to load resources", "PreloadAssets_v2_LoadSharedData");
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", "Failed to load resources. PreloadAssets_v2_LoadSharedData", 0);
        }
        else
        {
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_success", string.Empty, 0);
        }
    }

    /// <summary>
    /// Rebuilds Bundles.Files from files.json on a worker thread, polled each frame. Entries are
    /// keyed by their "file" value; a duplicate is logged and the later entry wins. Raises
    /// _errorFlag only when _filesJson is missing.
    /// </summary>
    private IEnumerator PreloadAssets_v2_PrepareList()
    {
        _errorFlag = false;

        if (_filesJson == null)
        {
            CoreBase.LogError("_filesJson is null");
            _errorFlag = true;
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", "filesJson is null", 0);

            yield break;
        }

        Bundles.Files = new Dictionary<string, FileDefinition>(_filesJson.Count);

        CoreBase.Log("Composing CDN files download list");

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = "Composing CDN files download list";

        yield return null;


        ThreadObject thread = ThreadHelper.CreateJob(delegate 
            {
                for (int i = 0; i < _filesJson.Count; i++)
                {
                    SimpleJson.JSONNode item = _filesJson[i];

                    FileDefinition fileDef = new FileDefinition(item);
                    SimpleJson.JSONNode key = item["file"];
                    if (Bundles.Files.ContainsKey(key))
                    {
                        CoreBase.LogWarning("Duplicated URL: {0}", key);
                    }
                    Bundles.Files[key] = fileDef;
                }
            }
        );
        while (!thread.IsDone)
        {
            yield return null;
        }

    }

    /// <summary>
    /// Decides which entries need downloading. An entry is queued only when it is required, not in
    /// the cache, not shipped as a TextAsset under Resources, and not the first entry whose URL
    /// contains ".dictionary.export"; later matches of that text are handled like any other file.
    /// Queued sizes add up in _totalMemory.
    /// </summary>
    private IEnumerator PreloadAssets_v2_PrepareLoading()
    {
        _errorFlag = false;

        yield return null;

        var progress = 0.2f;
        int last_progress = 20;
        // Same 0.2 to 0.6 bar as the older scan, but it yields only when the percent rises by
        // three or more; with 200 entries that is about every fifteen entries.
        float delta = 0.4f / _filesJson.Count;
        bool searchDictionary = true;
        foreach (var pair in Bundles.Files)
        {
            var fileDef = pair.Value;
            if (fileDef == null || string.IsNullOrEmpty(fileDef.Url))
            {
                CoreBase.LogWarning("Problem with fileDef. It is null: {0}", fileDef == null);
                continue;
            }

            bool isDictionary = searchDictionary && fileDef.Url.Contains(".dictionary.export");
            if (isDictionary) searchDictionary = false;

            // The Resources path is the URL with ".unity3d" removed, e.g. "a/b.unity3d" is looked
            // up as "a/b".
            var internalInstance = Resources.Load(fileDef.Url.Replace(".unity3d", string.Empty)) as TextAsset;
            bool isInternal = internalInstance != null;

            var isCached = BundleCaching.BundleCache.Instance.IsCached(fileDef.Url);

            if (!isDictionary && !isCached && !isInternal && fileDef.Required)
            {
                _filesForLoading.Add(fileDef);
                _totalMemory += (ulong)fileDef.Size;
            }

            progress += delta;
            int curr_progress = (int)(progress * 100);
            if(curr_progress - last_progress > 2)
            {
                last_progress = curr_progress;
                if (Ngui.gui != null && Ngui.gui.LoadScreenPanel != null)
                {
                    Ngui.gui.LoadScreenPanel.IncrementStep(progress);
                }
                yield return null;
            }
        }

        CoreBase.Log(string.Format("Total files: {0}. Files for loading: {1}. Total memory for loading: {2}", _filesJson.Count, _filesForLoading.Count, _totalMemory));

        var freeSpace = BundleCaching.BundleCache.GetDiskFreeSpace();
        // The same twice-the-download rule as the older path; failure raises _errorFlag so
        // PreloadAssets_v2 stops.
        if (_totalMemory > 0 && 2 * _totalMemory > freeSpace)
        {
            CoreBase.LogWarning("Not enough disk space for loading all content. You have : {0}. You need : 2x{1}.", BytesToMBString(freeSpace), BytesToMBString(_totalMemory));
            CoreBase.Game.FreeSpaceError((ulong)BytesToMB(3*_totalMemory));
            CoreBase.GoogleAnalytics.LogEvent(GoogleAnalytics.Category.connect, "060_cdn_failed", string.Format("Not enough disk space for loading all content.  You have : {0}. You need : 2x{1}.", BytesToMBString(freeSpace), BytesToMBString(_totalMemory)), 0);
            _errorFlag = true;
        }
    }

    /// <summary>
    /// Starts one LoadFileCoroutine_v2 per queued file, one per frame, holding at ten in flight and
    /// refreshing the bar every 0.2 s while it waits. It returns when _loadedCount reaches the
    /// queue length, or as soon as _errorFlag is raised, and on completion logs the total time with
    /// the fastest and slowest file.
    /// </summary>
    private IEnumerator PreloadAssets_v2_Loading()
    {
        yield return null;

        DateTime startTime = DateTime.Now;
        _minTime = float.MaxValue;
        _maxTime = float.MinValue;

        Ngui.gui.LoadScreenPanel.Color = Color.yellow;
        Ngui.gui.LoadScreenPanel.Progress = 0;
        Ngui.gui.LoadScreenPanel.Text = string.Empty;

        for (var i = 0; i < _filesForLoading.Count; ++i)
        {
            if (_errorFlag) yield break;

            Ngui.gui.LoadScreenPanel.SetProgress("Updating resources... ", _loadedMemory / (float)_totalMemory);

            while (_currLoadingCount >= MAX_LOADING_COUNT)
            {
                yield return new WaitForSeconds(0.2f);
                if (_errorFlag) yield break;

                Ngui.gui.LoadScreenPanel.SetProgress("Updating resources... ", _loadedMemory / (float)_totalMemory);
            }

            if (_errorFlag) yield break;


            var file = _filesForLoading[i];

            if (CoreBase.Params.IsDebugVerbose)
            {
                CoreBase.LogVerbose("Downloading {0}", file.Url);
                Ngui.gui.LoadScreenPanel.DebugText = string.Format("Downloading {0}", file.Url);
            }

            // The slot is taken here, and LoadFileCoroutine_v2 releases it only on success.
            ++_currLoadingCount;
            StartCoroutine(LoadFileCoroutine_v2(file.Url, file.Size));

            yield return null;
        }

        while (_loadedCount < _filesForLoading.Count)
        {
            Ngui.gui.LoadScreenPanel.SetProgress("Updating resources... ", _loadedMemory / (float)_totalMemory);
            yield return new WaitForSeconds(0.2f);
            if (_errorFlag) yield break;
        }

        CoreBase.Log("Preloading done in {0} seconds. Min time {1:#.##}s. Max time {2:#.##}s", (DateTime.Now - startTime).TotalSeconds.ToString(), _minTime.ToString(), _maxTime.ToString());
    }

    /// <summary>
    /// Loads the shared data bundle through the custom cache and hands it to CityView_v2 instead of
    /// unloading it. A missing entry, a load error or an empty asset raises _errorFlag; success
    /// marks the preload done.
    /// </summary>
    IEnumerator PreloadAssets_v2_LoadSharedData()
    {
        yield return null;

        // Reset so the check in PreloadAssets_v2 sees only failures from this stage.
        _errorFlag = false;

        if (!Bundles.Files.ContainsKey(SHARED_DATA_URL))
        {
            CoreBase.LogError("Can't file shared data item in Bundles list");
            _errorFlag = true;
            yield break;
        }

        var fileDef = Bundles.Files[SHARED_DATA_URL];
        var bundle = BundleCaching.BundleCache.Instance.Get(fileDef.Url);

        // Loading shared skinned atlas asset
        CoreBase.Log("Downloading or loading from cache skinned-atlas : {0}", bundle.Url);


        bundle.Load();
        while (!bundle.IsCreated)
        {
            yield return null;
        }

        CoreBase.Log("Downloading or loading from cache skinned-atlas : {0} finished", bundle.Url);

        if (bundle.IsError)
        {
            _errorFlag = true;
            CoreBase.LogWarning("Failed download:'{0}'.\nUrl: '{1}'", bundle.Error, bundle.Url);
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("'{0}'.\nUrl: '{1}'", bundle.Error, bundle.Url));
            
            yield break;
        }
        else if(bundle.Asset == null)
        {
            _errorFlag = true;
            CoreBase.LogWarning("Empty asset:'{0}'.\nUrl: '{1}'", bundle.Error, bundle.Url);
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("Empty asset:'{0}'.\nUrl: '{1}'", bundle.Error, bundle.Url));
            
            yield break;
        }
        else
        {
            CityView_v2.Instance.SharedAssetsBundle = bundle;
        }

        yield return null;

        if (CoreBase.Params.IsDebug)
            Ngui.gui.LoadScreenPanel.DebugText = "Finish preloading";

        Ngui.gui.LoadScreenPanel.Color = Color.white;
        Ngui.gui.LoadScreenPanel.IncrementStep(0.6f);

        yield return null;
        Bundles.IsPreloadDone = true;

    }

    /// <summary>
    /// Loads one bundle into the custom cache with preload set. While it loads, its partial bytes
    /// are counted in _loadedMemory, replacing the previous frame's share each time. It unloads and
    /// stops early when any other download raises _errorFlag.
    /// </summary>
    private IEnumerator LoadFileCoroutine_v2(string url, int size)
    {
        yield return null;

        DateTime startTime = DateTime.Now;

        var bundle = BundleCaching.BundleCache.Instance.Get(url);
        bundle.Load(null, preload:true);


        int loadingProgress = 0;
        while (!bundle.IsLoaded)
        {
            if (_errorFlag)
            {
                bundle.Unload();
                yield break;
            }

            // For example, with size 1000 a LoadingProgress of 0.3 adds 300; at 0.7 the 300 is
            // taken back and 700 added; on completion the 700 is taken back and, on success, the
            // full 1000 is added.
            _loadedMemory -= (ulong) loadingProgress; 

            loadingProgress = (int)(bundle.LoadingProgress * size);

            _loadedMemory += (ulong) loadingProgress;

            yield return null;
        }

        _loadedMemory -= (ulong) loadingProgress;

        var downloadSeconds = (DateTime.Now - startTime).TotalSeconds;

        // Min and max are shared across all concurrent downloads of the current pass.
        if (downloadSeconds < _minTime)
            _minTime = downloadSeconds;
        if(downloadSeconds > _maxTime)
            _maxTime = downloadSeconds;

        CoreBase.LogVerbose("Download time {0:#.##}s for '{1}'\nMin time {2:#.##}s. Max time {3:#.##}s", downloadSeconds, url, _minTime, _maxTime);

        // A failed bundle raises _errorFlag, which stops the scheduler and makes every other
        // running download unload and exit.
        if (bundle.IsError)
        {
            if (bundle.IsFreeSpaceError)
            {
                _errorFlag = true;
                CoreBase.Game.FreeSpaceError((ulong)BytesToMB(3 * (_totalMemory - _loadedMemory)));
            }

            CoreBase.LogWarning("WWW download:'{0}'.\nfile path: '{1}'", bundle.Error, url);
            _errorFlag = true;
            CoreBase.Game.ConnectionError("Failed to load resources", string.Format("file: '{0}'", url));
        }
        else
        {
            --_currLoadingCount;
            ++_loadedCount;
            _loadedMemory += (ulong)size;
        }

        // Unloaded whether the load succeeded or failed.
        bundle.Unload();
    }

}
