/*
 * Holds one bindable text property for the combine-info state panel and fills it in the
 * constructor with the localized hint about combining stones to raise their class.
 */
using EZData;

public class CombineInfoBlock : DynamicControl
{
    private readonly EZData.Property<string> _privateInfoTextProperty = new EZData.Property<string>();

    public CombineInfoBlock()
        : base("BuildingsPanel/Jewelry/Combination/InfoControl/States/CombineInfo")
    {
        InfoText = Language.Jewellery_Dialog.CombineStoneForUpgradeClass;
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
    
}
