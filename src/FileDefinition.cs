using SimpleJson;

/// <summary>
/// One entry of the files list (files.unity3d): the file's name, the url of its bundle under the CDN
/// root (Bundles.RootPath), its size in bytes and whether it is loaded before the game starts.
/// </summary>
public class FileDefinition
{
    public FileDefinition(JSONNode node)
    {
        File = node["file"];
        Url = node["url"];
        Size = node["size"].AsInt;
        Required = node["required"].AsBool;
    }

    public string File { get; private set; }

    public string Url { get; private set; }

    public int Size { get; private set; }

    public bool Required { get; private set; }
}
