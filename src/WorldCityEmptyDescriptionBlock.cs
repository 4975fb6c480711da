/*
 * Description block for an empty map spot where the player can move their city. CreateControls
 * picks the relocation item to offer: the regular far-move item, or the no-alliance novice item
 * when the player holds one and the castle is below level 6, or when the spot lies in another
 * kingdom. It then fills in the count, price, text and city-name fields. Use and BuyAndUse pass
 * through a relocation-conditions check and a confirmation alert before a server ReplaceCity or
 * ReplaceKingdomCity request. WaitUseCommandHandler follows the server's waiting event until the
 * request ends. A move into another kingdom while in an alliance first leaves the alliance, and
 * AllianceInfoChangedHandler resumes the move once the alliance is gone.
 */
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using EZData;

using UnityEngine;

public class WorldCityEmptyDescriptionBlock : WorldLocationDescriptionBlock
{
    /// <summary>
    /// NGUI colour tags for the item description text. Each is closed with "[-]" where it is used.
    /// </summary>
    const string TextColor = "[dca563]";
    const string ItemMisColor = "[FFFAAD]";
    const string ItemColor = "[ffe49c]";

    #region Properties

    private readonly Property<string> _privateCountProperty = new Property<string>();
    public Property<string> CountProperty
    {
        get { return _privateCountProperty; }
    }
    public string Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }

    readonly EZData.Property<string> _privateTownNameLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> TownNameLabelProperty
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

    readonly Property<string> _privateTownNameMaxCharsLabelProperty = new Property<string>();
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

    readonly Property<string> _privateTownNameInputProperty = new Property<string>();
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

    readonly Property<string> _privateBuyAndUseButtonTextProperty = new Property<string>();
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

    readonly Property<string> _privateUseButtonTextProperty = new Property<string>();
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

    readonly Property<string> _privatePriceProperty = new Property<string>();
    public Property<string> PriceProperty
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

    readonly Property<string> _privateRenameTownItemDescriptionProperty = new Property<string>();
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

    readonly Property<bool> _privatehasItemProperty = new Property<bool>();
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

    readonly Property<bool> _privateInfoBtnEnabledProperty = new Property<bool>();
    public Property<bool> InfoBtnEnabledProperty
    {
        get
        {
            return _privateInfoBtnEnabledProperty;
        }
    }
    public bool InfoBtnEnabled
    {
        get
        {
            return InfoBtnEnabledProperty.GetValue();
        }
        set
        {
            InfoBtnEnabledProperty.SetValue(value);
        }
    }

    readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    public Property<bool> ClickEffectEnableProperty
    {
        get
        {
            return _privateClickEffectEnableProperty;
        }
    }
    public bool ClickEffectEnable
    {
        get
        {
            return ClickEffectEnableProperty.GetValue();
        }
        set
        {
            ClickEffectEnableProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Set once in CreateControls. While it is still None, ImageClick does nothing.
    /// </summary>
    private ItemType _selectedItemType;

    #endregion

    public WorldCityEmptyDescriptionBlock ()
        : base("BuildingsPanel/Castle/ChangeTownPositionDialog")
	{
	}

    #region Event handlers
    public void ImageClick()
    {
        // The item info dialog opens only when the novice item was selected, because
        // InfoBtnEnabled is true only in that case.
        if (!InfoBtnEnabled || _selectedItemType == ItemType.None)
            return;

        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
        var data = new PanelData();
        data.Set("itemType", _selectedItemType);
        PanelManager.Instance.OpenPanel(typeof(WorldItemInfoDialog), data);
    }

    public void ImageOnPressStart()
    {
        // The press highlight is turned on only when the info button is active, so pressing the
        // image of the regular item shows no effect.
        if (InfoBtnEnabled)
            ClickEffectEnable = true;
    }

    public void ImageOnPressEnd()
    {
        if (InfoBtnEnabled)
            ClickEffectEnable = false;
    }

    /// <summary>
    /// When CheckCityMove fails, the conditions dialog opens with BuyAndUseCallback as its
    /// continuation. Otherwise the callback runs at once with this block's location point.
    /// </summary>
    public void BuyAndUse()
    {
        //проверяем хватает ли ресурсов
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(Data.WorldLocationPoint, BuyAndUseCallback);
        }
        else
        {
            BuyAndUseCallback(Data.WorldLocationPoint);
        }
    }

    public void Use()
    {
        // In this case the button is labelled Close (see CreateControls), so it only goes back.
        if (_noNoviceItems)
        {
            PanelManager.Back();
            return;
        }

        //проверяем хватает ли ресурсов
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(Data.WorldLocationPoint, UseCallback);
        }
        else
        {
            UseCallback(Data.WorldLocationPoint);
        }
    }

    #endregion

    public override void Clean()
    {
        base.Clean();

        // Pairs with the subscription at the end of CreateControls.
        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceInfoChangedHandler;
    }

    public void OpenBankClick()
    {
        // Used as the Yes action of the not-enough-gold alert: it leaves the current panel, then
        // opens the bank.
        PanelManager.Back();
        PanelManager.OpenBank(-1, false);
    }

    #region Private methods

    protected override void CreateControls()
    {
        base.CreateControls();

        var item = DataHelper.GetItemInfo(ItemType.NewPositionFar);
        Data.ItemData userItem = DataHelper.GetUserItem(ItemType.NewPositionFar);
        DictionaryInfo.Item noviceItem = DataHelper.GetItemInfo(ItemType.NewPositionFarNoAlliance);
        Data.ItemData noviceUserItem = DataHelper.GetUserItem(ItemType.NewPositionFarNoAlliance);
        // Example: a player with 2 novice items and a level-4 castle gets the novice item,
        // whichever kingdom the spot is in.
        if (noviceUserItem != null && noviceUserItem.Count > 0 && CoreBase.Game.User.CurrentCity.Castle.Level < 6)
        {
            item = noviceItem;
            userItem = noviceUserItem;
        }
        else if (Data.WorldLocation.Point.Z != CoreBase.Game.User.CurrentCity.KingdomId)
        {
            item = noviceItem;
            userItem = noviceUserItem;
            if (CoreBase.Game.User.CurrentCity.Castle.Level > 5)
            {
                Visible = false;
            }
            else
            {
                SetMoveCityFailText(Language.Items.Name[noviceItem.Id]);
                _noNoviceItems = true;
            }
        }

        _selectedItemType = item.Type;
        // The info button is enabled only for the novice item.
        InfoBtnEnabled = _selectedItemType == ItemType.NewPositionFarNoAlliance;

        SetImage(ImageProperty, item.IconURL, false);

        // When _noNoviceItems is set, the fail text written above stays in place.
        if(!_noNoviceItems)
            SetMoveCityText(Language.Items.Name[item.Id]);

        // A missing user item counts as 0. hasItem is also forced true when _noNoviceItems is set,
        // which is the case where Use acts as Close.
        var count = userItem != null ? userItem.Count : 0;
        SetCountText(count);
        hasItem = count > 0 || _noNoviceItems;

        // Shows the selected item's RealMoney, formatted with a separator.
        Price = Helper.FormatNumberWithSeparator(item.RealMoney, 0);

        TownNameLabel = Language.Stronghold_Dialog.NameOfCity;
        TownNameMaxCharsLabel = Language.Stronghold_Dialog.MaxLengthOfCityName20symbols;
        TownNameInput = CoreBase.Game.User.CurrentCity.Name;

        BuyAndUseButtonText = Language.Common.BuyAndApply;
        UseButtonText = _noNoviceItems ? Language.Common.Close : Language.Common.Apply;

        // Removed again in Clean.
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceInfoChangedHandler;
    }

    protected virtual void SetCountText(int count)
    {
        // For example, a count of 3 gives PlayerHas followed by " x3".
        Count = Language.ItemsOfResourseReplenishment_Dialog.PlayerHas + " x" + count;
    }

    protected virtual void SetMoveCityText(string itemName)
    {
        // The localized template receives the item name at its placeholder, bold and in ItemColor,
        // and the whole line is wrapped in TextColor.
        RenameTownItemDescription = TextColor + string.Format(Language.Locations_Dialog.WithHelpOfItemYouAtAnyMomentCanMoveYourCity + "[-]", ItemColor + "[b]" + itemName + "[/b][-]");
    }

    protected virtual void SetMoveCityFailText(string itemName)
    {
        RenameTownItemDescription = string.Format(TextColor + Language.Locations_Dialog.RequiredItemsIsMissing + "[-]", ItemMisColor + "[b]" + itemName + "[/b][-]");
    }
    
    /// <summary>
    /// Reads _targetWorldPoint, which the callers store first. It sends X, Y and Z to the server,
    /// so the move can cross kingdoms. It then sets _waitingForUse and listens for the waiting
    /// event.
    /// </summary>
    private void ReplaceKingdomCity()
    {
        //проверяем хватает ли ресурсов
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(_targetWorldPoint, UseCallback);
        }
        else
        {
            CoreBase.Server.City.ReplaceKingdomCity(CoreBase.Game.User.CurrentCityId, _targetWorldPoint.X, _targetWorldPoint.Y, _targetWorldPoint.Z);
            _waitingForUse = true;

            Server.BasePlugin.Waiting += WaitUseCommandHandler;
        }
    }

    /// <summary>
    /// The continuation for the Use path. It returns at once while an earlier request is still
    /// pending.
    /// </summary>
    private void UseCallback(Point worldPoint)
    {

        if (_waitingForUse)
            return;

        if (_noNoviceItems)
        {
            PanelManager.Back();
            return;
        }

        var noviceUserItem = DataHelper.GetUserItem(ItemType.NewPositionFarNoAlliance);
        // The novice item applies only with a positive count and a castle below level 6, the same
        // test as in CreateControls.
        if (noviceUserItem != null
            && noviceUserItem.Count > 0
            && CoreBase.Game.User.CurrentCity.Castle.Level < 6)
        {
            Data.AllianceData _userAlliance = CoreBase.Game.User.Alliance;
            // A null alliance or an alliance with Id 0 counts as having none. Moving to another
            // kingdom while in a real alliance first asks the player to leave it. The move itself
            // then waits for AllianceInfoChangedHandler.
            if (CoreBase.Game.User.CurrentCity.KingdomId != worldPoint.Z
                && _userAlliance != null
                && _userAlliance.Id != 0)
            {
                PanelManager.OpenMoveCityWithAllianceDialog(() =>
                                                            {
                                                                waitLeaveAlliance = true;
                                                                _targetWorldPoint = worldPoint;
                                                                CoreBase.Game.AllianceManager.LeaveAllianceWithoutDialog();
                                                            });
            }
            else
            {
                var yesText = Language.Common.Yes;
                PanelManager.OpenAlertDialog(Language.Message.Attention,
                                             Language.Message.YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating,
                                             () =>
                                             {
                                                 SoundManager.Instance.PlaySoundByName("city_moved", string.Empty);
                                                 // The target must be stored before
                                                 // ReplaceKingdomCity runs, because that method reads
                                                 // the field rather than a parameter.
                                                 _targetWorldPoint = worldPoint;
                                                 PanelManager.CloseAll();
                                                 ReplaceKingdomCity();
                                             }
                        , yesText, () =>
                                   {
                                       PanelManager.Back();
                                       // When this flow started from the conditions dialog, a
                                       // second Back removes that dialog as well.
                                       if (PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                                           PanelManager.Back();
                                   }, Language.Common.Noo, false);
            }
        }
        else
        {
            // The regular item path moves the city within its kingdom through ReplaceCity, which
            // sends only X and Y.
            var yesText = Language.Common.Yes;
            PanelManager.OpenAlertDialog(Language.Message.Attention,
                                         Language.Message.YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating,
                                         () =>
                                         {
                                             SoundManager.Instance.PlaySoundByName("city_moved", string.Empty);
                                             PanelManager.CloseAll();
                                             ReplaceCity(worldPoint);
                                         }
                    , yesText, () =>
                               {
                                   PanelManager.Back();
                                   if (PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                                       PanelManager.Back();
                               }, Language.Common.Noo, false);
        }
    }

    /// <summary>
    /// Set only in CreateControls, when the spot is in another kingdom, the player has no usable
    /// novice item and the castle is at level 5 or lower.
    /// </summary>
    bool _noNoviceItems;

    private void BuyAndUseCallback(Point worldPoint)
    {
        if (PanelManager.Instance.IsPanelOpening)
            return;

        var item = DataHelper.GetItemInfo(ItemType.NewPositionFar);
        // Gold is checked against the regular far-move item. For example, 40 gold against a price
        // of 50 shows the bank alert, records the billing trigger with the item id, and stops.
        if(CoreBase.Game.User.Money < item.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.TriggeredOnClickBuyOrSellItem, item.Id.ToString());
            PanelManager.OpenAlertDialog(Language.Message.Attention,
                                      Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold,
                                      OpenBankClick,
                                      Language.Common.Yes,
                                      PanelManager.Back,
                                      Language.Common.Noo, false);
            return;
        }

        var yesText = Language.Common.Yes;
        PanelManager.OpenAlertDialog(Language.Message.Attention,
                                     Language.Message.YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating,
                                     () =>
                                     {
                                         SoundManager.Instance.PlaySoundByName("city_moved", string.Empty);
                                         PanelManager.CloseAll();
                                         ReplaceCityForMoney(worldPoint);
                                     }
                , yesText, () =>
                           {
                               PanelManager.Back();
                               if (PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                                   PanelManager.Back();
                           }, Language.Common.Noo, false);


    }

    /// <summary>
    /// The conditions are checked again when the player confirms. If they fail then, the conditions
    /// dialog reopens with UseCallback.
    /// </summary>
    private void ReplaceCity(Point worldPoint)
    {
        //проверяем хватает ли ресурсов
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(worldPoint, UseCallback);
        }
        else
        {
            CoreBase.Server.City.ReplaceCity(CoreBase.Game.User.CurrentCityId, worldPoint.X, worldPoint.Y, false);
            _waitingForUse = true;

            Server.BasePlugin.Waiting += WaitUseCommandHandler;
        }
    }

    /// <summary>
    /// The same as ReplaceCity except for the final ReplaceCity argument, true here, and for
    /// BuyAndUseCallback as the continuation.
    /// </summary>
    private void ReplaceCityForMoney(Point worldPoint)
    {
        //проверяем хватает ли ресурсов
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(worldPoint, BuyAndUseCallback);
        }
        else
        {
            CoreBase.Server.City.ReplaceCity(CoreBase.Game.User.CurrentCityId, worldPoint.X, worldPoint.Y, true);
            _waitingForUse = true;

            Server.BasePlugin.Waiting += WaitUseCommandHandler;
        }
    }

    /// <summary>
    /// None notifications are ignored. Any other command clears the pending flag and unsubscribes.
    /// Only End goes back, so for an error the panel stays open.
    /// </summary>
    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.None)
            return;

        _waitingForUse = false;

        Server.BasePlugin.Waiting -= WaitUseCommandHandler;

        if (command != CommandWaitingType.End)
            return;

        PanelManager.Back();
    }

    #endregion

    /// <summary>
    /// Set by the leave-alliance confirmation and cleared once the alliance is gone.
    /// </summary>
    private bool waitLeaveAlliance;

    void AllianceInfoChangedHandler(UpdateTypes v)
    {
        // Only alliance changes that follow the leave-alliance confirmation matter here.
        if (!waitLeaveAlliance)
            return;

        var al = CoreBase.Game.User.Alliance;
        // The move waits until the user has no alliance, meaning it is null or has Id 0.
        if (al != null && al.Id != 0)
            return;

        waitLeaveAlliance = false;

        // ReplaceKingdomCity runs one frame later, through Helper.Wait1Frame.
        Helper.Wait1Frame(ReplaceKingdomCity, null);
    }

    /// <summary>
    /// True from the server request until WaitUseCommandHandler sees a command other than None.
    /// </summary>
    bool _waitingForUse;
    Point _targetWorldPoint;
}
