/*
 * Files the game keeps between runs, in the application's persistent data folder. A safe write
 * goes through a temporary file so that a cut-off write leaves the old file whole.
 */
using System;
using System.IO;
using UnityEngine;

public static class StorageHelper
{
    private static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    /// <summary>The file's text, or null when there is none (or it can't be read).</summary>
    public static string ReadFile(string name)
    {
        var path = PathOf(name);
        try
        {
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
        catch (Exception e)
        {
            CoreBase.LogError("StorageHelper.ReadFile {0}: {1}", path, e.Message);
            return null;
        }
    }

    public static void WriteFile(string name, string text, bool safe)
    {
        var path = PathOf(name);
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!safe)
            {
                File.WriteAllText(path, text);
                return;
            }
            var temp = path + ".tmp";
            File.WriteAllText(temp, text);
            if (File.Exists(path))
                File.Delete(path);
            File.Move(temp, path);
        }
        catch (Exception e)
        {
            CoreBase.LogError("StorageHelper.WriteFile {0}: {1}", path, e.Message);
        }
    }
}
