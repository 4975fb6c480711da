/*
 * Builds a boost description from a JSON node. The type and icon path are read directly, and the
 * category is looked up in the game dictionary's boost-category table by that type.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class BoostTypeInfo
{
    public BoostTypeInfo(SimpleJson.JSONNode data)
    {
        Type = (BoostType) data["boostType"].AsInt;
        IconPath = (string) data["icon"];

        BoostCategory category;
        // When the type has no category entry, a warning is logged and Category keeps its default
        // value instead of throwing.
        if (!CoreBase.Game.Dictionary.BoostCategories.TryGetValue(Type, out category))
        {
            CoreBase.SystemLogger.LogMessage(string.Format("No category for boost: {0}", Type), string.Empty, UnityEngine.LogType.Warning);
            return;
        }

        Category = category;
    }

    public BoostType Type { get; private set; }

    public string IconPath { get; private set; }

    public BoostCategory Category { get; private set; }
}
