/*
 * Separator row for the alliance store that shows a localized heading for one item group; the
 * group is fixed at construction and turned into the Caption text when controls are created.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

using EZData;

class AllianceMarketSeparatorBlock : DynamicControl
{
    /// <summary>
    /// Set once in the constructor and read only by CreateControls.
    /// </summary>
    readonly Braredex.Vikings.Server.API.Dictionary.ItemGroup _itemGroup;

    #region Constructors

	public AllianceMarketSeparatorBlock (Braredex.Vikings.Server.API.Dictionary.ItemGroup itemGroup) : base ("AlliancePanel/AllianceMarket/AllianceMarketSeparator")
	{
        _itemGroup = itemGroup;
	}

    #endregion

    #region Public Properties

    /// <summary>
    /// CaptionProperty exposes the bindable object itself, while Caption only gets and sets its
    /// value.
    /// </summary>
    private readonly Property<string> _privateCaptionProperty = new Property<string>();
    public Property<string> CaptionProperty
    {
        get
        {
            return _privateCaptionProperty;
        }
    }
    public string Caption
    {
        get
        {
            return CaptionProperty.GetValue();
        }
        set
        {
            CaptionProperty.SetValue(value);
        }
    }
    #endregion

    #region Protected Methods
    protected override void CreateControls()
    {
        base.CreateControls();
        // Armored, Bonus, Booster, Resource and Treasure each map to a store tab caption; any
        // other group matches no case and leaves Caption at the value the property starts with.
        switch (_itemGroup)
        {
            case Braredex.Vikings.Server.API.Dictionary.ItemGroup.Armored:
                Caption = Language.Items_Store_Dialog.Tab_Military;
                break;
            case Braredex.Vikings.Server.API.Dictionary.ItemGroup.Bonus:
                Caption = Language.Items_Store_Dialog.Tab_Bonus;
                break;
            case Braredex.Vikings.Server.API.Dictionary.ItemGroup.Booster:
                Caption = Language.Items_Store_Dialog.Tab_Boost;
                break;
            case Braredex.Vikings.Server.API.Dictionary.ItemGroup.Resource:
                Caption = Language.Items_Store_Dialog.Tab_Resource;
                break;
            case Braredex.Vikings.Server.API.Dictionary.ItemGroup.Treasure:
                Caption = Language.Items_Store_Dialog.Tab_Treasure;
                break;

        }
    }
    #endregion
}
