/*
 * Shows one jewel bonus as a name and a signed value. The name is looked up by the bonus enum's
 * integer value. The attack speed penalty shows as a minus percentage, edge regeneration per hit
 * as a plus amount followed by the units word, and every other type as a plus percentage.
 */
using Braredex.Vikings.Server.API.Dictionary;
using static Language;
using Helper = Client.Utils.Helper;

public class JewleryInformationBonus : DynamicControl
{
    #region Constructors

    public JewleryInformationBonus(CharacterType bonus, float value)
        : base("BuildingsPanel/Jewelry/JewelInfo/JewelryStoneBonusItem")
    {
        BonusName = (string)Forge_Dialog.BonusesOfMaterialsForCraft[(int)bonus];
        string valueBonus = string.Empty;
        string suffix = string.Empty;

        switch (bonus)
        {
            case CharacterType.AtackSpeedPenalty:
                valueBonus = "-";
                suffix = "%";
                break;
            case CharacterType.EdgeRegenerationForHit:
                valueBonus = "+";
                suffix = " " + Common.Units;
                break;
            default:
                valueBonus = "+";
                suffix = "%";
                break;
        }

        // Percent values go through Helper.FormatPercent on the float's string form, while other
        // values are joined directly; for example, EdgeRegenerationForHit with 3 gives "+3", a
        // space, then Common.Units.
        if (suffix == "%")
            BonusValue = valueBonus + Helper.FormatPercent(value.ToString());
        else
            BonusValue = valueBonus + value + suffix;
    }

    #endregion Constructors

    #region Fields

    /// <summary>
    /// Field initialisers run before the constructor body, so these bindings already exist when the
    /// constructor above sets them.
    /// </summary>
    private readonly EZData.Property<string> _privateBonusNameProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateBonusValueProperty = new EZData.Property<string>();

    #endregion Fields

    /// <summary>
    /// Gets access to BonusValueProperty.
    /// </summary>
    public EZData.Property<string> BonusValueProperty
    {
        get { return _privateBonusValueProperty; }
    }

    /// <summary>
    /// Gets or sets BonusValue.
    /// </summary>
    public string BonusValue
    {
        get { return BonusValueProperty.GetValue(); }
        set { BonusValueProperty.SetValue(value); }
    }

    /// <summary>
    /// Gets access to BonusNameProperty.
    /// </summary>
    public EZData.Property<string> BonusNameProperty
    {
        get { return _privateBonusNameProperty; }
    }

    /// <summary>
    /// Gets or sets BonusName.
    /// </summary>
    public string BonusName
    {
        get { return BonusNameProperty.GetValue(); }
        set { BonusNameProperty.SetValue(value); }
    }
}
