using System;
using System.Collections;
using System.Collections.Generic;
using BundleCaching;

/// <summary>
/// Loads assets of one kind out of the bundles of the bundle cache, by file name (see
/// Bundles.Files). An asset stays loaded while it is asked for: each Load counts a use, each
/// UnloadAsset ends one. With UnloadType.Normal the unused asset's bundle is unloaded at the next
/// FlushUnloading, with Immediately at once; NormalSkipUnload keeps it loaded.
/// </summary>
public class AssetsLoader<T> where T : class
{
    private class Entry
    {
        public Bundle Bundle;
        public T Asset;
        public bool IsLoaded;
        public int Uses;
        // What to call, and whether it was a preload, when the bundle's load under way is over
        // (Bundle.Load takes no second callback meanwhile).
        public List<KeyValuePair<Action, bool>> Pending;
    }

    private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();
    private readonly List<string> _toUnload = new List<string>();

    /// <summary>
    /// Hands the asset to the waiter once its bundle is loaded (null if it fails or no path is given). A preload only
    /// brings the bundle into the cache and hands on null. Loads start at once, whatever their
    /// priority.
    /// </summary>
    public void Load(LoadWaiter<T> waiter, string path, bool preload = false, int priority = 0)
    {
        Request(waiter, path, preload || waiter.Preload);
    }

    public void Load<TAsset>(LoadWaiter<TAsset> waiter, string path) where TAsset : class
    {
        Request(waiter, path, waiter.Preload);
    }

    private void Request<TAsset>(LoadWaiter<TAsset> waiter, string path, bool preload) where TAsset : class
    {
        Entry entry = GetEntry(path);
        if (entry == null)
        {
            waiter.Complete(null);
            return;
        }
        if (!preload)
        {
            entry.Uses++;
            _toUnload.Remove(path);
        }
        if (entry.IsLoaded)
        {
            waiter.Complete(preload ? null : entry.Asset as TAsset);
            return;
        }
        StartLoad(entry, () => waiter.Complete(preload ? null : entry.Asset as TAsset), preload);
    }

    /// <summary>
    /// Starts loading the assets that aren't loaded; true if all of them are.
    /// </summary>
    public bool TryPreload(IEnumerable<string> paths)
    {
        bool allLoaded = true;
        foreach (string path in paths)
        {
            Entry entry = GetEntry(path);
            if (entry == null || entry.IsLoaded)
            {
                continue;
            }
            allLoaded = false;
            StartLoad(entry, null, false);
        }
        return allLoaded;
    }

    /// <summary>
    /// Waits, in a coroutine, until the loads of the assets are over.
    /// </summary>
    public IEnumerator WaitForPreload(IEnumerable<string> paths)
    {
        foreach (string path in paths)
        {
            Entry entry;
            while (_entries.TryGetValue(path, out entry) && !entry.IsLoaded)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// A loaded asset; null if it isn't loaded or failed to load.
    /// </summary>
    public T GetAsset(string path)
    {
        Entry entry;
        return _entries.TryGetValue(path, out entry) && entry.IsLoaded ? entry.Asset : null;
    }

    public void UnloadAsset(string path, UnloadType type = UnloadType.Normal)
    {
        Entry entry;
        if (string.IsNullOrEmpty(path) || !_entries.TryGetValue(path, out entry))
        {
            return;
        }
        if (entry.Uses > 0)
        {
            entry.Uses--;
        }
        if (type == UnloadType.Immediately)
        {
            Unload(path);
        }
        else if (type == UnloadType.Normal && entry.Uses == 0 && !_toUnload.Contains(path))
        {
            _toUnload.Add(path);
        }
    }

    public void FlushUnloading()
    {
        foreach (string path in _toUnload)
        {
            Entry entry;
            if (_entries.TryGetValue(path, out entry) && entry.Uses == 0)
            {
                Unload(path);
            }
        }
        _toUnload.Clear();
    }

    public void Clean()
    {
        foreach (string path in new List<string>(_entries.Keys))
        {
            Unload(path);
        }
        _toUnload.Clear();
    }

    private Entry GetEntry(string path)
    {
        Entry entry;
        if (path == null)
        {
            return null; // no asset named (a hero skin the dictionary lacks): the waiter gets null
        }
        if (_entries.TryGetValue(path, out entry))
        {
            return entry;
        }
        Bundle bundle = BundleCache.Instance.Get(Bundles.GetUrl(path));
        if (bundle == null)
        {
            CoreBase.LogWarning("The bundle cache is not ready for {0}", path);
            return null;
        }
        entry = new Entry { Bundle = bundle };
        _entries[path] = entry;
        return entry;
    }

    private static void StartLoad(Entry entry, Action loaded, bool preload)
    {
        if (entry.Pending != null)
        {
            entry.Pending.Add(new KeyValuePair<Action, bool>(loaded, preload));
            return;
        }
        entry.Pending = new List<KeyValuePair<Action, bool>> { new KeyValuePair<Action, bool>(loaded, preload) };
        entry.Bundle.Load(bundle =>
        {
            Loaded(entry, bundle);
            List<KeyValuePair<Action, bool>> pending = entry.Pending;
            entry.Pending = null;
            foreach (KeyValuePair<Action, bool> request in pending)
            {
                // A load asked for while only a preload was under way starts once that is over.
                if (!request.Value && !entry.IsLoaded)
                {
                    StartLoad(entry, request.Key, false);
                }
                else if (request.Key != null)
                {
                    request.Key();
                }
            }
        }, preload);
    }

    private static void Loaded(Entry entry, Bundle bundle)
    {
        if (bundle.IsError)
        {
            CoreBase.LogWarning("Failed to load {0}: {1}", bundle.Url, bundle.Error);
        }
        else if (bundle.Asset != null)
        {
            entry.Asset = bundle.Asset.mainAsset as T;
        }
        else if (!bundle.IsCreated)
        {
            return;
        }
        entry.IsLoaded = true;
    }

    private void Unload(string path)
    {
        Entry entry = _entries[path];
        _entries.Remove(path);
        entry.Bundle.Unload();
        // A load under way is over: its waiters get nothing (the preloader's dictionary clears its mark for the next
        // start); the bundle's callback, kept for its next load, finds none left.
        List<KeyValuePair<Action, bool>> pending = entry.Pending;
        entry.Pending = new List<KeyValuePair<Action, bool>>();
        foreach (KeyValuePair<Action, bool> request in pending ?? entry.Pending)
        {
            if (request.Key != null)
            {
                request.Key();
            }
        }
    }
}
