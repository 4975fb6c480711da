/*
 * Shows a fixed message that the stone is already at its top class. The localized text starts in
 * the main color. Its single format argument is an entry from the material names list in its own
 * color tag, followed by the main color again. MainTextColor is virtual so subclasses can change
 * the base color.
 */
using EZData;

public class MaxJewelClassErrorBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateInfoTextProperty = new EZData.Property<string>();

    public MaxJewelClassErrorBlock()
        : base("BuildingsPanel/Jewelry/Combination/InfoControl/States/ClassError")
    {
        InfoText = string.Format(MainTextColor() + Language.Jewellery_Dialog.CannotUpgradeStoneMaxLevel, "[efba00]" + (string)Language.Materials.Name[6] + MainTextColor());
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

    protected virtual string MainTextColor()
    {
        return "[DCA563]";
    }
}
