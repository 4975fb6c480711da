// Stands in for the Unity engine: Resources. Assets are files in Host.ResourcesFolder; the extension
// tells the kind (.txt/.json/.bytes... a TextAsset, .png/.jpg a Texture2D, .prefab a prefab...).
// A prefab or art that isn't there is a blank placeholder; a missing TextAsset is null.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        internal static Object Load(string path, Type type)
        {
            string key = path + "|" + type.FullName;
            Object asset;
            if (_loaded.TryGetValue(key, out asset) && asset) return asset;
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (file != null)
                asset = Assets.Make(name, Path.GetExtension(file), () => File.ReadAllBytes(file), type);
            else
                asset = Assets.Blank(name, type == typeof(Object) ? typeof(GameObject) : type);
            if (asset != null) _loaded[key] = asset;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var list = new List<T>();
            string dir = Path.Combine(Host.ResourcesFolder, path);
            if (Directory.Exists(dir))
                foreach (string file in Directory.GetFiles(dir))
                    if (Load(Path.Combine(path, Path.GetFileNameWithoutExtension(file)), typeof(T)) is T t) list.Add(t);
            return list.ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // The request is done at once and holds the same asset Load would give; in Unity an
            // async load finishes over later frames, with isDone false until then.
            return new ResourceRequest { _asset = Load(path, typeof(T)), _isDone = true };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(_loaded))
                if (pair.Value == assetToUnload) _loaded.Remove(pair.Key);
        }

        /// <summary>
        /// Frees nothing and keeps every cached asset, reporting done at once; Unity unloads the
        /// assets nothing references and finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { _isDone = true }; }

        // The file for a resource path, the name matched without its extension and regardless of case.
        static string FindFile(string path)
        {
            string dir = Path.Combine(Host.ResourcesFolder, Path.GetDirectoryName(path) ?? string.Empty);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(file), name, StringComparison.OrdinalIgnoreCase))
                    return file;
            return null;
        }
    }

    // Makes engine assets from named files, for Resources and AssetBundle.
    internal static class Assets
    {
        internal static Type TypeOf(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".prefab": return typeof(GameObject);
                case ".png": case ".jpg": case ".jpeg": case ".tga": return typeof(Texture2D);
                case ".ogg": case ".wav": case ".mp3": return typeof(AudioClip);
                case ".mat": return typeof(Material);
                case ".ttf": case ".otf": return typeof(Font);
                default: return typeof(TextAsset);
            }
        }

        internal static Object Make(string name, string extension, Func<byte[]> bytes, Type wanted)
        {
            Type kind = TypeOf(extension);
            if (wanted == typeof(Object) || wanted.IsAssignableFrom(kind)) wanted = kind;
            if (wanted == typeof(TextAsset)) return new TextAsset(bytes()) { name = name };
            if (wanted == typeof(Texture2D) || wanted == typeof(Texture)) return Texture2D.FromImage(name, bytes());
            if (wanted == typeof(Sprite))
            {
                Texture2D texture = Texture2D.FromImage(name, bytes());
                return new Sprite(new Rect(0f, 0f, texture.width, texture.height)) { name = name };
            }
            return Blank(name, wanted);
        }

        // A blank placeholder for a prefab or art that isn't there; null for anything else.
        internal static Object Blank(string name, Type type)
        {
            if (type == typeof(GameObject)) return new GameObject(name, true) { _placeholder = true };
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
            if (type == typeof(Sprite)) return new Sprite(new Rect(0f, 0f, 2f, 2f)) { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Font)) return new Font { name = name, material = new Material((Shader)null) { name = name } };
            return null;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;

        internal TextAsset(byte[] bytes) { _bytes = bytes; }

        public byte[] bytes { get { return _bytes; } }

        public string text
        {
            get
            {
                int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
            }
        }

        public override string ToString() { return text; }
    }

    public class ScriptableObject : Object
    {
    }
}
