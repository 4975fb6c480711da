/*
 * Reads a crest form's id and its "assetPath" string from a JSON node.
 */
using SimpleJson;

public class CrestForm:ICrest
{
    public CrestForm(JSONNode json)
    {
        Id = json["id"].AsInt;
        AssetId = (string) json["assetPath"];
    }

    public int Id { get; private set; }
    public string AssetId { get; private set; }
}
