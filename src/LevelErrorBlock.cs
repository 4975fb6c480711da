/*
 * Tells the user which jewelry building level is needed for a given material class. The
 * constructor reads the class from PanelData under "classType" and finds the jewelry building in
 * the building dictionary. It walks that building's levels for the first one whose maximum jewel
 * quality bonus reaches the class value. The class name and level are then formatted into the
 * localized message with color tags.
 */
using System;
using System.Linq;

using EZData;

public class LevelErrorBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateInfoTextProperty = new EZData.Property<string>();

    public LevelErrorBlock(PanelData data)
        : base("BuildingsPanel/Jewelry/Combination/InfoControl/States/LevelError")
    {
        // The PanelData must hold this key. It is read once in the constructor.
        var classType = data.Get<MaterialClassType>("classType");

        var level = 0;
        DictionaryInfo.Building jewelBuilding = null;
        
        // If several buildings have the Jewelry type, the last one enumerated is used.
        foreach (var building in CoreBase.Game.Dictionary.Buildings.Where(s=>s.Value.Type == DictionaryInfo.BuildingType.Jewelry))
        {
            jewelBuilding = building.Value;
        }

        // Levels are scanned in enumeration order and the first match is taken. For example,
        // bonuses 1, 2, 3 and 4 at levels 1 to 4 and a class value of 3 give level 3. With no
        // match the level stays 0.
        foreach (var jewelBuildingLvl in jewelBuilding.Levels)
        {
            var bonus = jewelBuildingLvl.Value.Bonuses[DictionaryInfo.BuildingBonusType.JewelryMaxQuality];
            if (bonus >= (int) classType)
            {
                level = jewelBuildingLvl.Key;
                break;
            }
        }

        // The whole message starts in the main color. The first argument is the class name in its
        // class color followed by the main color again; the second is the level.
        InfoText = string.Format(MainTextColor() + Language.Jewellery_Dialog.ForGetStoneYouMustHaveLevelBuilding,
                                 GetColorByMaterialClass(classType) +
                                 (string)Language.Forge_Dialog.Material_Types[(int) classType] + MainTextColor(),
                                 level);
    }
    
    #region Properties

    public Property<string> InfoTextProperty
    {
        get { return _privateInfoTextProperty; }
    }

    public string InfoText
    {
        get { return InfoTextProperty.GetValue(); }
        set { InfoTextProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// Maps each class to a color tag. Any other value yields an empty string.
    /// </summary>
    private string GetColorByMaterialClass(MaterialClassType classType)
    {
        switch (classType)
        {
            case MaterialClassType.Legendary:
                return "[efba00]";
            case MaterialClassType.Epic:
                return "[84268f]";
            case MaterialClassType.Magic:
                return "[1860aa]";
            case MaterialClassType.Unusual:
                return "[46870d]";
            case MaterialClassType.Usual:
                return "[ffffff]";
            case MaterialClassType.Simple:
                return "[7d7d7d]";
            default:
                return string.Empty;
        }

    }

    /// <summary>
    /// Virtual, so a subclass can supply a different base text color tag.
    /// </summary>
    protected virtual string MainTextColor()
    {
        return "[DCA563]";
    }
}
