// Stands in for the Unity engine: AssetBundle. A bundle here is a zip archive of named asset files
// (the stand-in's own form); an asset's kind comes from its file's extension as in Resources.
// The main asset is the archive's first file.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> _order = new List<string>();
        readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        AssetBundle() { }

        // Null (with an error logged) when the bytes aren't a bundle.
        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            try
            {
                var bundle = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/")) continue;
                        using (var s = entry.Open())
                        using (var m = new MemoryStream())
                        {
                            s.CopyTo(m);
                            bundle._files[entry.FullName] = m.ToArray();
                        }
                        bundle._order.Add(entry.FullName);
                    }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to read data for the AssetBundle.");
                return null;
            }
        }

        public Object mainAsset { get { return _order.Count == 0 ? null : Asset(_order[0], typeof(Object)); } }

        public bool Contains(string name) { return FileOf(name) != null; }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        public Object LoadAsset(string name, Type type)
        {
            string file = FileOf(name);
            return file == null ? null : Asset(file, type);
        }

        // Unloads the bundle; with true, the assets made from it are destroyed too.
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in _assets.Values) DestroyImmediate(o);
            _assets.Clear();
            _files.Clear();
            _order.Clear();
        }

        // A name matches a file by its full path, its file name, or either without the extension.
        string FileOf(string name)
        {
            foreach (string file in _order)
                if (string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(file), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.ChangeExtension(file, null), name, StringComparison.OrdinalIgnoreCase))
                    return file;
            return null;
        }

        Object Asset(string file, Type type)
        {
            string key = file + "|" + type.FullName;
            Object asset;
            if (_assets.TryGetValue(key, out asset) && asset) return asset;
            byte[] data = _files[file];
            asset = Assets.Make(Path.GetFileNameWithoutExtension(file), Path.GetExtension(file), () => data, type);
            if (asset != null) _assets[key] = asset;
            return asset;
        }
    }
}
