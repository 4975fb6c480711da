/*
 * Holds one jewel type and class pair with its owned count, and decides whether that jewel can be
 * inserted into the given armor.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class InsertJewelryModel
{
    /// <summary>
    /// IsEnabled starts true and is cleared if the class ranks above armorClassType or the armor
    /// already holds a jewel of this type; either rule alone disables it.
    /// </summary>
    public InsertJewelryModel(Data.ArmorData armorData, int type, MaterialClassType classType, int count, MaterialClassType armorClassType)
    {
        Type = type;
        Class = classType;
        Count = count;
        IsEnabled = true;

        if (Class > armorClassType)
        {
            IsEnabled = false;
        }

        foreach (var jewel in armorData.Jewels)
        {
            if (jewel.JewelryType == Type)
            {
                IsEnabled = false;
            }
        }
    }

    public MaterialClassType Class { get; private set; }
    public int Type { get; private set; }
    public int Count { get; private set; }
    public bool IsEnabled { get; private set; }
}
