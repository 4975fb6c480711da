/*
 * Body of the rename-town dialog. The player either applies a new city name with an owned rename
 * item, or, with enough gold, buys and applies one in a single server call. CreateControls loads
 * the item's icon, description, owned count and price, and pre-fills the input with the current
 * name. Use and BuyAndUse both normalize and validate the input, refuse while a request is
 * pending, and send the rename with a flag saying whether to buy. Both then subscribe to the
 * server's waiting event, whose handler clears the pending flag after the Start phase and closes
 * the dialog on End.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class ChangeTownNameBlock : DynamicControl
{
    /// <summary>
    /// True while a rename request is in flight, so repeated clicks send nothing; cleared by the
    /// waiting handlers.
    /// </summary>
    protected bool _waitingForUse;
    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();

    private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateTownNameLabelProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateTownNameMaxCharsLabelProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateTownNameInputProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateBuyAndUseButtonTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<string> _privateUseButtonTextProperty = new EZData.Property<string>();

    private readonly EZData.Property<int> _privatePriceProperty = new EZData.Property<int>();

    private readonly EZData.Property<string> _privateRenameTownItemDescriptionProperty = new EZData.Property<string>();

    private readonly EZData.Property<bool> _privatehasItemProperty = new EZData.Property<bool>();

    public ChangeTownNameBlock() : base("BuildingsPanel/Castle/ChangeTownNameDialog")
    {
    }

    public Property<UnityEngine.Texture2D> ImageProperty
    {
        get
        {
            return _privateImageProperty;
        }
    }

    public UnityEngine.Texture2D Image
    {
        get
        {
            return ImageProperty.GetValue();
        }

        set
        {
            ImageProperty.SetValue(value);
        }
    }

    public Property<string> CountProperty
    {
        get
        {
            return _privateCountProperty;
        }
    }

    public string Count
    {
        get
        {
            return CountProperty.GetValue();
        }

        set
        {
            CountProperty.SetValue(value);
        }
    }

    public Property<string> TownNameLabelProperty
    {
        get
        {
            return _privateTownNameLabelProperty;
        }
    }

    public string TownNameLabel
    {
        get
        {
            return TownNameLabelProperty.GetValue();
        }

        set
        {
            TownNameLabelProperty.SetValue(value);
        }
    }

    public Property<string> TownNameMaxCharsLabelProperty
    {
        get
        {
            return _privateTownNameMaxCharsLabelProperty;
        }
    }

    public string TownNameMaxCharsLabel
    {
        get
        {
            return TownNameMaxCharsLabelProperty.GetValue();
        }

        set
        {
            TownNameMaxCharsLabelProperty.SetValue(value);
        }
    }

    public Property<string> TownNameInputProperty
    {
        get
        {
            return _privateTownNameInputProperty;
        }
    }

    public string TownNameInput
    {
        get
        {
            return TownNameInputProperty.GetValue();
        }

        set
        {
            TownNameInputProperty.SetValue(value);
        }
    }

    public Property<string> BuyAndUseButtonTextProperty
    {
        get
        {
            return _privateBuyAndUseButtonTextProperty;
        }
    }

    public string BuyAndUseButtonText
    {
        get
        {
            return BuyAndUseButtonTextProperty.GetValue();
        }

        set
        {
            BuyAndUseButtonTextProperty.SetValue(value);
        }
    }

    public Property<string> UseButtonTextProperty
    {
        get
        {
            return _privateUseButtonTextProperty;
        }
    }

    public string UseButtonText
    {
        get
        {
            return UseButtonTextProperty.GetValue();
        }

        set
        {
            UseButtonTextProperty.SetValue(value);
        }
    }

    public Property<int> PriceProperty
    {
        get
        {
            return _privatePriceProperty;
        }
    }

    public int Price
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

    public Property<string> RenameTownItemDescriptionProperty
    {
        get
        {
            return _privateRenameTownItemDescriptionProperty;
        }
    }

    public string RenameTownItemDescription
    {
        get
        {
            return RenameTownItemDescriptionProperty.GetValue();
        }

        set
        {
            RenameTownItemDescriptionProperty.SetValue(value);
        }
    }

    public Property<bool> hasItemProperty
    {
        get
        {
            return _privatehasItemProperty;
        }
    }

    public bool hasItem
    {
        get
        {
            return hasItemProperty.GetValue();
        }

        set
        {
            hasItemProperty.SetValue(value);
        }
    }

    public void BuyAndUse()
    {
        // Input is trimmed and passed through Helper.stripMultipleSpaces before validation, and
        // the same normalized string is sent to the server.
        var name = Helper.stripMultipleSpaces(TownNameInput.Trim());
        if (!CorrectName(name))
        {
            return;
        }

        // Checked after validation, so validation alerts still appear while a request is pending.
        if (_waitingForUse)
        {
            return;
        }

        var itemInfo = DataHelper.GetItemInfo(ItemType.RenameCityPlot);
        // Compares the player's money with the item's RealMoney price; when short, it records a
        // billing trigger with the item id and offers the bank, with Yes going to OpenBankClick
        // and No going back.
        if (CoreBase.Game.User.Money < itemInfo.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.ChangeTownName, itemInfo.Id.ToString());
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, OpenBankClick, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
            return;
        }

        // The flag is raised before the request is sent, so a click arriving before the reply is
        // ignored.
        _waitingForUse = true;
        // The true argument asks the server to buy the item as part of the rename; Use passes
        // false.
        CoreBase.Server.City.Rename(CoreBase.Game.User.CurrentCityId, name, true);
        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    public void Use()
    {
        var name = Helper.stripMultipleSpaces(TownNameInput.Trim());
        if (!CorrectName(name))
        {
            return;
        }

        if (_waitingForUse)
        {
            return;
        }

        // Sends the rename with the buy flag off, so an owned item is used; the sound plays at
        // once, not on the server's reply.
        CoreBase.Server.City.Rename(CoreBase.Game.User.CurrentCityId, name, false);
        SoundManager.Instance.PlaySoundByName("construction_destruction", string.Empty);
        _waitingForUse = true;
        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        var itemInfo = DataHelper.GetItemInfo(ItemType.RenameCityPlot);
        var itemData = DataHelper.GetUserItem(ItemType.RenameCityPlot);

        SetImage(ImageProperty, itemInfo.IconURL);
        // Wraps the localized description in NGUI color tags, inserting the item's localized name
        // in bold and a second color.
        RenameTownItemDescription = "[dca563]" + string.Format(Language.Stronghold_Dialog.WithHelpOfItemNYouAtAnyTimeCanChangeNameOfYourCity, "[ffe49c][b]" + ((string)Language.Items.Name[itemInfo.Id]) + "[/b][-]") + "[-]";
        // A player with no record for the item counts as owning zero, which sets hasItem to false.
        var itemCount = itemData == null ? 0 : itemData.Count;
        hasItem = itemCount > 0;
        Count = Language.BuildingInfo.PlayerHas + " x" + Helper.FormatNumberWithSeparator(itemCount, 0, ",");
        Price = itemInfo.RealMoney;
        TownNameLabel = Language.Stronghold_Dialog.NameOfCity;
        TownNameMaxCharsLabel = Language.Stronghold_Dialog.EnterNewNameOfCityUpTo20Symbols;
        // Pre-filling with the current name means an untouched input is rejected by CorrectName as
        // unchanged.
        TownNameInput = CoreBase.Game.User.CurrentCity.Name;
        BuyAndUseButtonText = Language.Common.BuyAndApply;
        UseButtonText = Language.Common.Apply;
    }

    public void OpenBankClick()
    {
        // Leaves the alert via PanelManager.Back, then opens the bank with the arguments given.
        PanelManager.Back();
        PanelManager.OpenBank(-1, false);
    }

    /// <summary>
    /// Unsubscribes itself on the first event it gets; then, on End only, clears the pending flag
    /// and calls Use to rename with the owned item.
    /// </summary>
    private void WaitBuyCommandHandler(string message, CommandWaitingType command, int error)
    {
        Server.BasePlugin.Waiting -= WaitBuyCommandHandler;
        if (command != CommandWaitingType.End)
        {
            return;
        }

        _waitingForUse = false;
        Use();
    }

    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
		// Start events are ignored, so the handler stays subscribed and the flag stays set; any
		// later phase clears the flag and unsubscribes, and only End closes the dialog.
		if (command == CommandWaitingType.Start) return;
        _waitingForUse = false;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
        if (command != CommandWaitingType.End)
        {
            return;
        }

        PanelManager.Back();
    }

    /// <summary>
    /// Checks run in order: unchanged name, empty name, then a length outside 3 to 20 characters,
    /// with a separate alert for a name that is too short and one that is too long. Each failure
    /// opens an alert whose close button goes back and returns false.
    /// </summary>
    private bool CorrectName(string input)
    {
        var name = input.Trim();
        // string.Equals is ordinal and case-sensitive, so a name that changes only letter case
        // passes this check.
        if (name.Equals(CoreBase.Game.User.CurrentCity.Name))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaventMadeAnyChangesToNameOfCity, PanelManager.Back, Language.Common.Close);
            return false;
        }

        if (String.IsNullOrEmpty(name))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.EnterNewNameOfCity, PanelManager.Back, Language.Common.Close);
            return false;
        }

        if (name.Length > 20)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Stronghold_Dialog.EnterNewNameOfCityUpTo20Symbols, PanelManager.Back, Language.Common.Close);
            return false;
        }

        if (name.Length < 3 || name.Length > 20)
        {
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterAtLeast3Symbols, PanelManager.Back, Language.Common.Close);
            return false;
        }

        return true;
    }
}
