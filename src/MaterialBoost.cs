/*
 * Reads one boost: the character type it applies to from "_id", its float value and its material
 * class.
 */
using SimpleJson;
using Braredex.Vikings.Server.API.Dictionary;

public class MaterialBoost
{
    public MaterialBoost(JSONNode data)
    {
        Type = (CharacterType)data["_id"].AsInt;
        Value = data["value"].AsFloat;
        ClassType = (MaterialClassType)data["materialClassType"].AsInt;
    }

    public CharacterType Type { get; private set; }
    public float Value { get; private set; }
    public MaterialClassType ClassType { get; private set; }
}
