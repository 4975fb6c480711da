/*
 * Top bar of the alliance store that shows the player's point balance and a link to an explanation
 * panel. The integer substate picks the currency: 1 means valour points with the matching label
 * and icon, and any other value means loyalty points. CreateControls fills the bound texts and
 * subscribes to alliance and user change events, whose handlers recompute the count. Clean removes
 * those subscriptions, and WhatThisClick passes the same substate on to the explanation panel.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

using EZData;

class AllianceMarketTopBarBlock : DynamicControl
{
    /// <summary>
    /// Fixed at construction; read by CreateControls, both change handlers and WhatThisClick.
    /// </summary>
    readonly int _substate;

	#region Constructors

	public AllianceMarketTopBarBlock (int substate) : base ("AlliancePanel/AllianceMarket/AllianceMarketTopBar")
	{
        _substate = substate;
	}

	#endregion

	#region Public Properties

    private readonly Property<string> _privateLoyaltyLabelProperty = new Property<string>();
    public Property<string> LoyaltyLabelProperty
    {
        get
        {
            return _privateLoyaltyLabelProperty;
        }
    }
    public string LoyaltyLabel
    {
        get
        {
            return LoyaltyLabelProperty.GetValue();
        }
        set
        {
            LoyaltyLabelProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateLoyaltyCountProperty = new Property<string>();
    public Property<string> LoyaltyCountProperty
    {
        get
        {
            return _privateLoyaltyCountProperty;
        }
    }
    public string LoyaltyCount
    {
        get
        {
            return LoyaltyCountProperty.GetValue();
        }
        set
        {
            LoyaltyCountProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privateWhatThisLinkTextProperty = new Property<string>();
    public Property<string> WhatThisLinkTextProperty
    {
        get
        {
            return _privateWhatThisLinkTextProperty;
        }
    }
    public string WhatThisLinkText
    {
        get
        {
            return WhatThisLinkTextProperty.GetValue();
        }
        set
        {
            WhatThisLinkTextProperty.SetValue(value);
        }
    }
    private readonly Property<string> _privatePointsIconProperty = new Property<string>();
    public Property<string> PointsIconProperty
    {
        get
        {
            return _privatePointsIconProperty;
        }
    }
    public string PointsIcon
    {
        get
        {
            return PointsIconProperty.GetValue();
        }
        set
        {
            PointsIconProperty.SetValue(value);
        }
    }
    #endregion

    #region Public Methods

    public void WhatThisClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", false);
        PanelData pd = new PanelData();
        // The explanation panel reads this key from its data to choose its texts, so the key name
        // must match on both sides.
        pd.Set("substate", _substate);

        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceMarketWhatThisPanel>(), pd);
    }

    public override void Clean()
    {
        // Detaches the handlers added in CreateControls; without this the game managers keep
        // calling into a cleaned control.
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
        CoreBase.Game.UserManager.UserChanged -= UserChangedHandler;
        base.Clean();
    }

    #endregion

	#region Private Methods

    protected override void CreateControls()
    {
        base.CreateControls();
        LoyaltyLabel = string.Format(_substate == 1 ? Language.Common.PointsOfValour : Language.Common.PointsOfLoyalty);
        // For example, with substate 1 the count shows User.ValourPoints, and with substate 0 or 2
        // it shows User.LoyaltyPoints.
        LoyaltyCount = Helper.ConvertIntNumberToString((_substate == 1) ? CoreBase.Game.User.ValourPoints : CoreBase.Game.User.LoyaltyPoints);
        PointsIcon = _substate == 1 ? "doblest" : "loyalnost";
        WhatThisLinkText = "[u]" + Language.ClanStore_Dialog.WhatsThis + "[/u]";// DynamicText boggles if both tags opened and closed in one lang variable
        // Each subscription here pairs with a removal in Clean.
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
        CoreBase.Game.UserManager.UserChanged += UserChangedHandler;
    }

    void UserChangedHandler()
    {
        LoyaltyCount = Helper.ConvertIntNumberToString((_substate == 1) ? CoreBase.Game.User.ValourPoints : CoreBase.Game.User.LoyaltyPoints);
    }

    /// <summary>
    /// Ignores the update type and recomputes the count exactly as UserChangedHandler does.
    /// </summary>
    void AllianceChangedHandler(UpdateTypes v)
    {
        LoyaltyCount = Helper.ConvertIntNumberToString((_substate == 1) ? CoreBase.Game.User.ValourPoints : CoreBase.Game.User.LoyaltyPoints);
    }

    #endregion
}
