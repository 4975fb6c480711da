/*
 * Builds a crest colour from JSON, holding its id, its "color" asset string and its forms, each
 * parsed into a CrestForm and stored by form id.
 */
using System.Collections.Generic;
using SimpleJson;

public class CrestColor : ICrest 
{
    public CrestColor(JSONNode json)
    {
        Id = json["id"].AsInt;
        AssetId = (string) json["color"];

        var forms = json["forms"].AsArray;
        foreach (var item in forms)
        {
            var form = new CrestForm(item);
            // Dictionary.Add throws when two forms share an id.
            Forms.Add(form.Id,form);
        }
    }
    public enum ContainerType
    {
        Icons,
        Forms,
        Colors
    }

    public int Id { get; private set; }
    public string AssetId { get; private set; }
    public readonly Dictionary<int, CrestForm> Forms = new Dictionary<int, CrestForm>();
}
