/*
 * Checks a clan-creation request and starts the server check chain, and shows the clan fee and the
 * create button caption. CreateButtonClick reads the name, tag and Gerb from the
 * CreateAllianceMenuControl passed to SetMenuControl, so that call must come before any click.
 * Checks run in a fixed order. The first one that fails shows one alert and stops the method.
 * CheckName is sent only when every check passes, and its reply is handled by that menu control.
 */
using System;

public class CreateAllianceConfirmBlock : DynamicControl
{
    private CreateAllianceMenuControl _privateMenuControl;

    /// <summary>
    /// Backs the bindable value: the getter below hands out this object for binding, and the string
    /// accessor reads and writes its value.
    /// </summary>
    private readonly EZData.Property<string> _privateCreateButtonTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privatePriceProperty = new EZData.Property<string>();

    public CreateAllianceConfirmBlock()
        : base("AlliancePanel/CreateAllianceConfirmBlock")
    {
    }
    
    public EZData.Property<string> CreateButtonTextProperty
    {
        get
        {
            return _privateCreateButtonTextProperty;
        }
    }

    public string CreateButtonText
    {
        get
        {
            return CreateButtonTextProperty.GetValue();
        }
        set
        {
            CreateButtonTextProperty.SetValue(value);
        }
    }

    public EZData.Property<string> PriceProperty
    {
        get
        {
            return _privatePriceProperty;
        }
    }

    public string Price
    {
        get
        {
            return PriceProperty.GetValue();
        }
        set
        {
            PriceProperty.SetValue(value);
        }
    }
    
    public void CreateButtonClick()
    {
        if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, (string)Language.Message.Warnings[107], new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
        // Compares against the same CLAN_COST entry that CreateControls shows as the price. Money
        // equal to the cost passes, so 500 against a cost of 500 goes on to the name checks.
        if (CoreBase.Game.User.Money < CoreBase.Game.Dictionary.Commons[Braredex.Vikings.Server.API.Dictionary.CommonConstants.CLAN_COST].Value)
        {
            PanelManager.OpenNotEnoughtMoneyForClanDialog();
            BillingStatistics.SetTriggerType(DepositTriggerType.CreateClan);
            return;
        }

        // Lengths below are measured after Trim and Helper.stripMultipleSpaces. These cleaned
        // copies are local and never written back, so TagChecked cleans the fields again before
        // creating.
        string allyName = Helper.stripMultipleSpaces(_privateMenuControl.AllyName.Trim());
        string allyTag = Helper.stripMultipleSpaces(_privateMenuControl.AllyTag.Trim());

        // The case where both fields are empty must come before the single-field checks, or only
        // the missing name would be reported.
        if (allyName.Length == 0 && allyTag.Length == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterFieldClanNameAndTag, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
        if (allyName.Length == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterFieldClanName, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
        if (allyTag.Length == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.FieldTagIsntFilled, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
        // Bounds are inclusive: names of 3 to 20 characters and tags of 3 to 5 pass, so "Wolf" is
        // a valid tag and "Wolves" (6) is not.
        if (allyName.Length < 3 || allyName.Length > 20)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterAtLeast3Symbols, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
        if (allyTag.Length < 3 || allyTag.Length > 5)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterAtLeast3Symbols, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
       
        // Whitespace inside the tag is rejected even when the length passed: "AB C" has 4
        // characters but fails here.
        for (int i = 0; i < allyTag.Length; i++)
        {
            char symbol = allyTag[i];
            if (char.IsWhiteSpace(symbol))
            {
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouEnteredInvalidSymbol, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
                return;
            }
        }

        // Gerb stays empty until RandomCrest or an emblem selection fills it, so a click before
        // either one stops here.
        if (_privateMenuControl.Gerb.Length == 0)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToCreateClanEmblem, new Action(PanelManager.Back), Language.Common.Close, null, null, false);
            return;
        }
		
		// Only the name is sent at this point. The reply reaches
		// CreateAllianceMenuControl.NameChecked, which goes on to the tag check and then creation.
		CoreBase.Server.Alliance.CheckName(allyName);
    }

    public void SetMenuControl(CreateAllianceMenuControl menuControl)
    {
        _privateMenuControl = menuControl;
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();
        CreateButtonText = Language.Common.CreateClan;
        Price = Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.Commons[Braredex.Vikings.Server.API.Dictionary.CommonConstants.CLAN_COST].Value);
    }
}
