/*
 * Drives the panel for one town-relocation item (MoveCity, NomadItem, KingdomReturn or
 * KingdomSwitcher), filling the EZData properties the prefab binds to with the item's icon, count,
 * price and description. Use and BuyAndUse first ask CityManager whether the current city may move
 * now; if not, they open the relocation-conditions dialog with a callback, and otherwise they call
 * the callback at once. Both callbacks end in UseItem, which asks for confirmation and then sends
 * the server request for the item type. Each request sets _waitingForUse and subscribes
 * WaitUseCommandHandler to the server plugin's Waiting event, which ends the wait and the screen
 * transition. A NomadItem move into another kingdom while in an alliance first leaves the
 * alliance, and AllianceInfoChangedHandler then resumes the move.
 */
using System.Collections;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class WorldKingdomsBattleBlock : WorldLocationDescriptionBlock
{
    /// <summary>
    /// NGUI colour tag that opens every description string; each one is closed by "[-]".
    /// </summary>
    private const string TextColor = "[dca563]";
    private const string ItemMisColor = "[FFFAAD]";
    private const string ItemColor = "[ffe49c]";

    /// <summary>
    /// Fixed at construction; picks the icon, count, price and description that are shown, and the
    /// server request that UseItem sends.
    /// </summary>
    private readonly ItemType _itemType;
    private readonly Property<string> _privateCountProperty = new Property<string>();
    private readonly Property<string> _privateTownNameLabelProperty = new Property<string>();
    private readonly Property<string> _privateTownNameMaxCharsLabelProperty = new Property<string>();
    private readonly Property<string> _privateTownNameInputProperty = new Property<string>();
    private readonly Property<string> _privateBuyAndUseButtonTextProperty = new Property<string>();
    private readonly Property<string> _privateUseButtonTextProperty = new Property<string>();
    private readonly Property<string> _privatePriceProperty = new Property<string>();
    private readonly Property<string> _privateRenameTownItemDescriptionProperty = new Property<string>();
    private readonly Property<bool> _privatehasItemProperty = new Property<bool>();
    private readonly Property<bool> _privateInfoBtnEnabledProperty = new Property<bool>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

    /// <summary>
    /// Set in CreateControls only for a NomadItem the user has none of; Use and UseCallback then
    /// just close the panel, and the use button reads Close.
    /// </summary>
    private bool _noNewbieTeleport;
    /// <summary>
    /// True from sending a relocation request until WaitUseCommandHandler sees a command other than
    /// None; UseCallback ignores calls meanwhile, so a second request is not sent.
    /// </summary>
    private bool _waitingForUse;
    /// <summary>
    /// Destination saved for the request methods that take no argument, including
    /// ReplaceKingdomCity when it runs a frame later after the alliance has been left.
    /// </summary>
    private Point _targetWorldPoint;
    /// <summary>
    /// Set when the user agrees to leave the alliance before a NomadItem move;
    /// AllianceInfoChangedHandler acts only while it is true.
    /// </summary>
    private bool _waitLeaveAlliance;
    /// <summary>
    /// Makes sure each ShowLocationCoroutine start is matched by exactly one HideCloudsCoroutine in
    /// WaitUseCommandHandler.
    /// </summary>
    private bool _fogIsShowing;

    public WorldKingdomsBattleBlock(ItemType itemType)
    : base("World/KingdomsBattle/WorldKingdomsBattleBlock")
    {
        _itemType = itemType;
    }

    public Property<string> CountProperty
    {
        get { return _privateCountProperty; }
    }

    public string Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }

    public Property<string> TownNameLabelProperty
    {
        get { return _privateTownNameLabelProperty; }
    }

    public string TownNameLabel
    {
        get { return TownNameLabelProperty.GetValue(); }
        set { TownNameLabelProperty.SetValue(value); }
    }

    public Property<string> TownNameMaxCharsLabelProperty
    {
        get { return _privateTownNameMaxCharsLabelProperty; }
    }

    public string TownNameMaxCharsLabel
    {
        get { return TownNameMaxCharsLabelProperty.GetValue(); }
        set { TownNameMaxCharsLabelProperty.SetValue(value); }
    }

    public Property<string> TownNameInputProperty
    {
        get { return _privateTownNameInputProperty; }
    }

    public string TownNameInput
    {
        get { return TownNameInputProperty.GetValue(); }
        set { TownNameInputProperty.SetValue(value); }
    }

    public Property<string> BuyAndUseButtonTextProperty
    {
        get { return _privateBuyAndUseButtonTextProperty; }
    }

    public string BuyAndUseButtonText
    {
        get { return BuyAndUseButtonTextProperty.GetValue(); }
        set { BuyAndUseButtonTextProperty.SetValue(value); }
    }

    public Property<string> UseButtonTextProperty
    {
        get { return _privateUseButtonTextProperty; }
    }

    public string UseButtonText
    {
        get { return UseButtonTextProperty.GetValue(); }
        set { UseButtonTextProperty.SetValue(value); }
    }

    public Property<string> PriceProperty
    {
        get { return _privatePriceProperty; }
    }

    public string Price
    {
        get { return PriceProperty.GetValue(); }
        set { PriceProperty.SetValue(value); }
    }

    public Property<string> RenameTownItemDescriptionProperty
    {
        get { return _privateRenameTownItemDescriptionProperty; }
    }

    public string RenameTownItemDescription
    {
        get { return RenameTownItemDescriptionProperty.GetValue(); }
        set { RenameTownItemDescriptionProperty.SetValue(value); }
    }

    public Property<bool> hasItemProperty
    {
        get { return _privatehasItemProperty; }
    }

    public bool hasItem
    {
        get { return hasItemProperty.GetValue(); }
        set { hasItemProperty.SetValue(value); }
    }

    public Property<bool> InfoBtnEnabledProperty
    {
        get { return _privateInfoBtnEnabledProperty; }
    }

    public bool InfoBtnEnabled
    {
        get { return InfoBtnEnabledProperty.GetValue(); }
        set { InfoBtnEnabledProperty.SetValue(value); }
    }

    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }

    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }

    /// <summary>
    /// Opens the item info dialog for this item type; does nothing unless CreateControls enabled
    /// the info button, which it does only for the three kingdom-war item types.
    /// </summary>
    public void ImageClick()
    {
        if (!InfoBtnEnabled)
            return;

        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);

        var panelData = new PanelData();
        panelData.Set("itemType", _itemType);
        PanelManager.Instance.OpenPanel(typeof (WorldItemInfoDialog), panelData, -1);
    }

    /// <summary>
    /// Press start and press end toggle the click highlight, but only while the info button is
    /// enabled, so other item types show no feedback.
    /// </summary>
    public void ImageOnPressStart()
    {
        if (InfoBtnEnabled)
            ClickEffectEnable = true;
    }

    public void ImageOnPressEnd()
    {
        if (InfoBtnEnabled)
            ClickEffectEnable = false;
    }

    /// <summary>
    /// Data.WorldLocationPoint comes from the base location block and is the destination. If the
    /// city cannot move now, the conditions dialog calls BuyAndUseCallback later; otherwise it is
    /// called directly.
    /// </summary>
    public void BuyAndUse()
    {
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(Data.WorldLocationPoint, BuyAndUseCallback);
            return;
        }
        BuyAndUseCallback(Data.WorldLocationPoint);
    }

    /// <summary>
    /// Without the NomadItem this button reads Close, so it only goes back. Otherwise it follows
    /// the same movability check as BuyAndUse, but without the gold check.
    /// </summary>
    public void Use()
    {
        if (_noNewbieTeleport)
        {
            PanelManager.Back();
            return;
        }
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(Data.WorldLocationPoint, UseCallback);
            return;
        }
        UseCallback(Data.WorldLocationPoint);
    }

    /// <summary>
    /// Removes both handlers added by this block, so a closed panel no longer reacts to alliance
    /// changes or server waiting events.
    /// </summary>
    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.AllianceManager.AllianceChanged -= AllianceInfoChangedHandler;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
    }

    /// <summary>
    /// Back closes the not-enough-gold alert first, then the bank opens on top.
    /// </summary>
    public void OpenBankClick()
    {
        PanelManager.Back();
        PanelManager.OpenBank(-1, false);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // Only the kingdom-war items and NomadItem get a clickable info image; MoveCity does not.
        InfoBtnEnabled = _itemType == ItemType.KingdomSwitcher ||
                         _itemType == ItemType.KingdomReturn ||
                         _itemType == ItemType.NomadItem;

        var itemInfo = DataHelper.GetItemInfo(_itemType);

        var itemData = DataHelper.GetUserItem(_itemType);
        // A NomadItem with no copies (no user item, or a count of 0) shows the missing-item text
        // with the item name in bold and switches the block to close-only mode.
        if (_itemType == ItemType.NomadItem)
        {
            if (itemData == null || itemData.Count == 0)
            {
                RenameTownItemDescription = string.Format(TextColor + Language.Locations_Dialog.RequiredItemsIsMissing + "[-]",
                    "[FFFAAD][b]" + (string) Language.Items.Name[itemInfo.Id] + "[/b][-]");
                _noNewbieTeleport = true;
            }
        }

        SetImage(ImageProperty, itemInfo.IconURL);
        // When the item is available, NomadItem gets the general move-city wording and every other
        // type gets the kingdom-war wording, both with the item name in bold.
        if (!_noNewbieTeleport)
        {
            if (_itemType == ItemType.NomadItem)
            {
                RenameTownItemDescription = TextColor +
                                            string.Format(Language.Locations_Dialog.WithHelpOfItemYouAtAnyMomentCanMoveYourCity,
                                                "[ffe49c][b]" + (string) Language.Items.Name[itemInfo.Id] + "[/b][-]") + "[-]";
            }
            else
                RenameTownItemDescription = TextColor +
                                            string.Format(Language.KingdomsWar.WithHelpOfItemNYouAtAnyMomentKindomsWarYouCanTransferTown,
                                                "[ffe49c][b]" + (string) Language.Items.Name[itemInfo.Id] + "[/b][-]") + "[-]";
        }
        var count = itemData != null ? itemData.Count : 0;
        // For example, KingdomSwitcher with count 0 gives false, while NomadItem with count 0
        // gives true because _noNewbieTeleport is set, so the Close button is shown instead of the
        // buy path.
        hasItem = count > 0 || _noNewbieTeleport;

        Count = Language.ItemsOfResourseReplenishment_Dialog.PlayerHas + " x" + count;
        Price = Helper.FormatNumberWithSeparator(itemInfo.RealMoney, 0, ",", false);

        TownNameLabel = Language.Stronghold_Dialog.NameOfCity;
        TownNameMaxCharsLabel = Language.Stronghold_Dialog.MaxLengthOfCityName20symbols;
        TownNameInput = CoreBase.Game.User.CurrentCity.Name;
        BuyAndUseButtonText = Language.Common.BuyAndApply;
        UseButtonText = _noNewbieTeleport
            ? Language.Common.Close
            : Language.Common.Apply;

        // Subscribed for every item type, though only the NomadItem alliance-leave path uses it;
        // Clean removes it.
        CoreBase.Game.AllianceManager.AllianceChanged += AllianceInfoChangedHandler;
    }

    /// <summary>
    /// Checks movability again because this can run a frame after leaving the alliance, when
    /// conditions may have changed. It sends X, Y and Z of the stored target and then waits for the
    /// server.
    /// </summary>
    private void ReplaceKingdomCity()
    {
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(_targetWorldPoint, UseCallback);
            return;
        }

        CoreBase.Server.City.ReplaceKingdomCity(CoreBase.Game.User.CurrentCityId, _targetWorldPoint.X, _targetWorldPoint.Y, _targetWorldPoint.Z);
        _waitingForUse = true;

        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    /// <summary>
    /// Sends the enemy-kingdom move for KingdomSwitcher. It refuses while the kingdom competition
    /// is active with 60 or less remaining, going back after the alert.
    /// </summary>
    private void ReplaceKingdomCityBattle()
    {
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(_targetWorldPoint, UseCallback);
            return;
        }
        if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
        {
            if (CoreBase.Game.CompetitionsManager.KingdomBattleCompetition.RemainingTime <= 60)
            {
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.KingdomsWar.YouCannotRelocateYourTownHereBattleEndsOneMinute, PanelManager.Back, Language.Common.Close);
                return;
            }
        }

        // Starts the screen transition only once per request. StartCoroutine runs the coroutine up
        // to its first yield immediately, so its _waitingForUse check still sees false here.
        if (!_fogIsShowing)
        {
            _fogIsShowing = true;
            CoreBase.Instance.StartCoroutine(ShowLocationCoroutine());
        }

        var itemData = DataHelper.GetUserItem(ItemType.KingdomSwitcher);

        // The last argument is true when the user holds no KingdomSwitcher.
        CoreBase.Server.City.ReplaceKingdomCityBattle(CoreBase.Game.User.CurrentCityId, _targetWorldPoint.X, _targetWorldPoint.Y, _targetWorldPoint.Z,
            CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, itemData == null || itemData.Count == 0);
        _waitingForUse = true;

        Server.BasePlugin.Waiting += WaitUseCommandHandler;

    }

    /// <summary>
    /// Sends the return-home request for KingdomReturn. Unlike the switch, it has no check on the
    /// competition's remaining time, and the target point is not sent, only the city and
    /// competition ids.
    /// </summary>
    private void ReturnKingdomCityBattle()
    {
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(_targetWorldPoint, UseCallback);
            return;
        }
        if (!_fogIsShowing)
        {
            _fogIsShowing = true;
            CoreBase.Instance.StartCoroutine(ShowLocationCoroutine());
        }

        var itemData = DataHelper.GetUserItem(ItemType.KingdomReturn);

        // The last argument is true when the user holds no KingdomReturn.
        CoreBase.Server.City.ReturnKingdomCityBattle(CoreBase.Game.User.CurrentCityId, CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, itemData == null || itemData.Count == 0);
        _waitingForUse = true;

        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    /// <summary>
    /// Plain MoveCity relocation inside the current kingdom: it sends only X and Y, starts no
    /// screen transition, and has the same last-minute guard as the kingdom switch.
    /// </summary>
    private void ReplaceCity(Point worldPoint)
    {
        if (!CoreBase.Game.CityManager.CheckCityMove(CoreBase.Game.User.CurrentCityId))
        {
            PanelManager.OpenCityRelocationConditionsDialog(worldPoint, UseCallback);
            return;
        }
        if (CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
        {
            if (CoreBase.Game.CompetitionsManager.KingdomBattleCompetition.RemainingTime <= 60)
            {
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.KingdomsWar.YouCannotRelocateYourTownHereBattleEndsOneMinute, PanelManager.Back, Language.Common.Close);
                return;
            }
        }
        var itemData = DataHelper.GetUserItem(ItemType.MoveCity);

        // The last argument is true when the user holds no MoveCity item.
        CoreBase.Server.City.ReplaceCity(CoreBase.Game.User.CurrentCityId, worldPoint.X, worldPoint.Y, itemData == null || itemData.Count == 0);
        _waitingForUse = true;

        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    /// <summary>
    /// Moves ChangeScreenState from 0 to 1 and holds for 0.8 s; leaves it alone if another
    /// transition already set it to a nonzero value.
    /// </summary>
    private IEnumerator ShowLocationCoroutine()
    {
        if (_waitingForUse)
            yield break;

        if (Ngui.gui.Common.ChangeScreenState == 0)
        {
            Ngui.gui.Common.ChangeScreenState = 1;

            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// If a transition is showing, after 0.2 s it sets state 2, then after another 0.7 s it resets
    /// to 0. IsSwitching is cleared even when the state was already 0.
    /// </summary>
    private IEnumerator HideCloudsCoroutine()
    {
        if (Ngui.gui.Common.ChangeScreenState > 0)
        {
            yield return new WaitForSeconds(0.2f);

            Ngui.gui.Common.ChangeScreenState = 2;

            yield return new WaitForSeconds(0.7f);

            Ngui.gui.Common.ChangeScreenState = 0;
        }
        ViewSwitcher.Instance.IsSwitching = false;
    }

    /// <summary>
    /// Target of the conditions dialog and of Use; a request already in flight or the close-only
    /// mode stops it before UseItem.
    /// </summary>
    private void UseCallback(Point worldPoint)
    {
        if (_waitingForUse)
        {
            return;
        }
        if (_noNewbieTeleport)
        {
            PanelManager.Back();
            return;
        }
        UseItem(worldPoint);
    }

    /// <summary>
    /// Returns while a panel is still opening, which stops a repeated callback from stacking
    /// alerts. Otherwise it compares gold with the item's RealMoney price: with Money 90 and price
    /// 100 it offers the bank, while with equal amounts it proceeds.
    /// </summary>
    private void BuyAndUseCallback(Point worldPoint)
    {
        if (PanelManager.Instance.IsPanelOpening)
            return;

        var itemInfo = DataHelper.GetItemInfo(_itemType);
        if (CoreBase.Game.User.Money < itemInfo.RealMoney)
        {
            // The billing trigger is recorded as MoveCity with this item's id, whatever the item
            // type.
            BillingStatistics.SetTriggerType(DepositTriggerType.MoveCity, new [] { itemInfo.Id.ToString() });
            PanelManager.OpenAlertDialog(Language.Message.Attention,
                Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold,
                OpenBankClick, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
            return;
        }
        UseItem(worldPoint);
    }

    /// <summary>
    /// Each case shows a Yes/No confirmation. Yes plays the move sound, stores the target, closes
    /// all panels and sends the request. No goes back once, and once more if the
    /// relocation-conditions dialog is now on top, so both layers close. Other item types do
    /// nothing.
    /// </summary>
    private void UseItem(Point worldPoint)
    {
        switch (_itemType)
        {
            case ItemType.MoveCity:
                var actionName = Language.Common.Yes;
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating, () =>
                {
                    SoundManager.Instance.PlaySoundByName("city_moved");
                    PanelManager.CloseAll();
                    ReplaceCity(worldPoint);
                }, actionName, () =>
                {
                    PanelManager.Back();
                    if (PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                    {
                        PanelManager.Back();
                    }
                }, Language.Common.Noo);
                break;

            case ItemType.NomadItem:
                var alliance = CoreBase.Game.User.Alliance;
                // worldPoint.Z is compared with the city's KingdomId. A move into another kingdom
                // while in an alliance (an alliance with Id 0 counts as none) first asks to leave
                // it; the move then continues in AllianceInfoChangedHandler instead of here.
                if ((CoreBase.Game.User.CurrentCity.KingdomId != worldPoint.Z) && (alliance != null) && (alliance.Id != 0))
                {
                    PanelManager.OpenMoveCityWithAllianceDialog(() =>
                    {
                        _waitLeaveAlliance = true;
                        _targetWorldPoint = worldPoint;
                        CoreBase.Game.AllianceManager.LeaveAllianceWithoutDialog();
                    });
                    return;
                }

                actionName = Language.Common.Yes;
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YourCityWillBeRelocatedToNewPlaceOnGlobalMapYouSureYouWantToProceedWithRelocating, () =>
                    {
                        SoundManager.Instance.PlaySoundByName("city_moved");
                        _targetWorldPoint = worldPoint;
                        PanelManager.CloseAll();
                        ReplaceKingdomCity();
                    }, actionName, () =>
                    {
                        PanelManager.Back();
                        if(PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                        { PanelManager.Back(); }
                    }, Language.Common.Noo);
                break;

            case ItemType.KingdomReturn:
                actionName = Language.Common.Yes;
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.KingdomsWar.AreYouSureWantReturnYourTownBackYourHomeKingdom, () =>
                    {
                        SoundManager.Instance.PlaySoundByName("city_moved");
                        _targetWorldPoint = worldPoint;
                        PanelManager.CloseAll();
                        ReturnKingdomCityBattle();
                    }, actionName, () =>
                    {
                        PanelManager.Back();
                        if (PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                        { PanelManager.Back(); }
                    }, Language.Common.Noo);
                break;
            case ItemType.KingdomSwitcher:
                actionName = Language.Common.Yes;
                PanelManager.OpenAlertDialog(Language.Message.Attention, Language.KingdomsWar.AreYouSureWantRelocateYourTownAnEnemyKingdom, () =>
                    {
                        SoundManager.Instance.PlaySoundByName("city_moved");
                        _targetWorldPoint = worldPoint;
                        PanelManager.CloseAll();
                        ReplaceKingdomCityBattle();
                    }, actionName, () =>
                    {
                        PanelManager.Back();
                        if (PanelManager.Instance.ActivePanel is CityRelocationConditionsDialog)
                        { PanelManager.Back(); }
                    }, Language.Common.Noo);
                break;
        }
    }

    /// <summary>
    /// A None command is ignored. Any other command ends the wait, starts hiding the transition and
    /// unsubscribes. Only End also closes the panel with Back.
    /// </summary>
    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.None)
            return;

        if (_fogIsShowing)
        {
            _fogIsShowing = false;
            CoreBase.Instance.StartCoroutine(HideCloudsCoroutine());
        }

        _waitingForUse = false;

        Server.BasePlugin.Waiting -= WaitUseCommandHandler;

        if (command != CommandWaitingType.End)
            return;

        PanelManager.Back();
    }

    /// <summary>
    /// Runs on every alliance update, but acts only after a leave was requested and once the user
    /// has no alliance. It clears the flag first so the move starts once, and delays it a frame
    /// before ReplaceKingdomCity.
    /// </summary>
    private void AllianceInfoChangedHandler(UpdateTypes v)
    {
        if (!_waitLeaveAlliance)
            return;

        if (CoreBase.Game.User.Alliance != null && CoreBase.Game.User.Alliance.Id != 0)
            return;

        _waitLeaveAlliance = false;
        Helper.Wait1Frame(ReplaceKingdomCity);
    }
}
