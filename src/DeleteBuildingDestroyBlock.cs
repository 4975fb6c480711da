/*
 * Offers two ways to destroy a building with a torch item: use one already owned, or buy one with
 * real money and use it at once. Both send a server request, set _waitingForUse and listen to the
 * plugin's Waiting event. The buy handler chains into ApplyClick on success, and the use handler
 * returns to the previous panel. FillContainer fills the bound texts from the item data when the
 * controls are created and again on item changes while no request is pending.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class DeleteBuildingDestroyBlock : DynamicControl
{
    /// <summary>
    /// Set while a buy or delete request is pending; it blocks repeated clicks and item-change
    /// refreshes until a Waiting handler receives a state other than Start.
    /// </summary>
    protected bool _waitingForUse;

    public DeleteBuildingDestroyBlock()
        : base("BuildingsPanel/DestroyPanel/DeleteBuildingDialogDestroyBlock")
    {
    }

    public EZData.Property<string> DestroyTextProperty { get { return _privateDestroyTextProperty; } }
    private readonly EZData.Property<string> _privateDestroyTextProperty = new EZData.Property<string>();

    public string DestroyText
    {
        get { return DestroyTextProperty.GetValue(); }
        set { DestroyTextProperty.SetValue(value); }
    }

    public EZData.Property<UnityEngine.Texture2D> DestroyImageProperty { get { return _privateDestroyImageProperty; } }
    private readonly EZData.Property<UnityEngine.Texture2D> _privateDestroyImageProperty = new EZData.Property<UnityEngine.Texture2D>();

    public UnityEngine.Texture2D DestroyImage
    {
        get { return DestroyImageProperty.GetValue(); }
        set { DestroyImageProperty.SetValue(value); }
    }

    public EZData.Property<string> YouHaveTextProperty { get { return _privateYouHaveTextProperty; } }
    private readonly EZData.Property<string> _privateYouHaveTextProperty = new EZData.Property<string>();

    public string YouHaveText
    {
        get { return YouHaveTextProperty.GetValue(); }
        set { YouHaveTextProperty.SetValue(value); }
    }

    public EZData.Property<string> DescriptionProperty { get { return _privateDescriptionProperty; } }
    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    public EZData.Property<UnityEngine.Texture2D> TorchIconProperty { get { return _privateTorchIconProperty; } }
    private readonly EZData.Property<UnityEngine.Texture2D> _privateTorchIconProperty = new EZData.Property<UnityEngine.Texture2D>();

    public UnityEngine.Texture2D TorchIcon
    {
        get { return TorchIconProperty.GetValue(); }
        set { TorchIconProperty.SetValue(value); }
    }

    public EZData.Property<int> TorchPriceProperty { get { return _privateTorchPriceProperty; } }
    private readonly EZData.Property<int> _privateTorchPriceProperty = new EZData.Property<int>();

    public int TorchPrice
    {
        get { return TorchPriceProperty.GetValue(); }
        set { TorchPriceProperty.SetValue(value); }
    }

    public EZData.Property<string> BuyTextProperty { get { return _privateBuyTextProperty; } }
    private readonly EZData.Property<string> _privateBuyTextProperty = new EZData.Property<string>();

    public string BuyText
    {
        get { return BuyTextProperty.GetValue(); }
        set { BuyTextProperty.SetValue(value); }
    }

    public EZData.Property<string> ApplyTextProperty { get { return _privateApplyTextProperty; } }
    private readonly EZData.Property<string> _privateApplyTextProperty = new EZData.Property<string>();

    public string ApplyText
    {
        get { return ApplyTextProperty.GetValue(); }
        set { ApplyTextProperty.SetValue(value); }
    }

    public EZData.Property<bool> IsTorchesProperty { get { return _privateIsTorchesProperty; } }
    private readonly EZData.Property<bool> _privateIsTorchesProperty = new EZData.Property<bool>();

    public bool IsTorches
    {
        get { return IsTorchesProperty.GetValue(); }
        set { IsTorchesProperty.SetValue(value); }
    }

    public void BuyAndApplyClick()
    {
        if (_waitingForUse)
            return;
        var itemData = DataHelper.GetItemInfo(ItemType.DestroyBuilding);
        // Compares the player's money with the item's real-money price; when it falls short, the
        // trigger is recorded for billing statistics and the not-enough-money dialog opens instead
        // of a purchase.
        if (CoreBase.Game.User.Money < itemData.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.DestroyBuilding, itemData.Id.ToString());
            PanelManager.OpenNotEnoughtMoneyDialog(null, null, 0);
            return;
        }

        // The flag is set before the request goes out, so a second click in the meantime returns
        // at the guard.
        _waitingForUse = true;
        CoreBase.Server.Item.BuyItem(itemData.Id, true, 1);
        // Subscribed per request and removed again in WaitBuyCommandHandler.
        Server.BasePlugin.Waiting += WaitBuyCommandHandler;
    }

    public void ApplyClick()
    {
        if (_waitingForUse)
            return;
        // The building to remove is read from the bound data under the key buildingData, and the
        // city comes from Data.CityId.
        var buildingData = Data.Get<BuildingData>("buildingData");
        CoreBase.Server.Building.Delete(Data.CityId, buildingData.Key, true, false);
        // The sound plays as soon as the request is sent, not when the server confirms it.
        SoundManager.Instance.PlaySoundByName("construction_destruction", "");
        _waitingForUse = true;
        Server.BasePlugin.Waiting += WaitUseCommandHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // The block is filled before subscribing, so it shows current data without waiting for the
        // first ItemsChanged event.
        FillContainer();
        CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;
    }

    private void ItemsChangedHandler(UpdateTypes v1, List<int> v2)
    {
        // While a request is pending the refresh is skipped, so a count change during the purchase
        // does not redraw the block.
        if (_waitingForUse)
            return;
        FillContainer();
    }

    protected virtual void FillContainer()
    {
        var itemInfo = DataHelper.GetItemInfo(ItemType.DestroyBuilding);
        var userItem = DataHelper.GetUserItem(ItemType.DestroyBuilding);
        // A missing user item counts as 0 owned torches.
        var count = userItem != null ? userItem.Count : 0;

        const string yourPlayerCountry = "[DCA563]";
        var youHave = Language.BuildingInfo.PlayerHas;
        DestroyText = Language.BuildingInfo.Destroy;

        // True only when at least one torch is owned; with count 0 it is false and the owned text
        // reads x0.
        IsTorches = count > 0;
        // The texts are wrapped in bracketed markup tags, each [-] closing the tag opened before
        // it.
        YouHaveText = yourPlayerCountry + youHave + "[-][FFE49C] x" + Helper.FormatNumberWithSeparator(count, 0) + "[-]";
        Description = yourPlayerCountry + string.Format(Language.BuildingInfo.UseTorchToDestroyBuildingImmediately,
            "[ffe49c][b]" + Language.Items.Name[itemInfo.Id] + "[/b][-]") + "[-]";
        TorchPrice = itemInfo.RealMoney;
        BuyText = Language.Common.BuyAndApply;
        ApplyText = Language.Common.Apply;

        // The icon comes from the dictionary item with key 40 rather than from itemInfo; SetImage
        // writes it into TorchIconProperty.
        var itemInfo2 = CoreBase.Game.Dictionary.Items[40];
        SetImage(TorchIconProperty, itemInfo2.IconURL, false);
    }

    private void WaitBuyCommandHandler(string message, CommandWaitingType command, int error)
    {
        // Start only marks the request as begun, so the handler stays subscribed and keeps
        // waiting.
        if (command == CommandWaitingType.Start)
            return;
        // Any state other than Start ends the wait: the flag clears and the handler unsubscribes
        // before the result is checked.
        _waitingForUse = false;
        Server.BasePlugin.Waiting -= WaitBuyCommandHandler;
        if (command != CommandWaitingType.End)
            return;
        // Only End chains into ApplyClick, which passes its guard because the flag was just
        // cleared, then waits on WaitUseCommandHandler.
        ApplyClick();
    }

    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.Start)
            return;
        _waitingForUse = false;

        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
        if (command != CommandWaitingType.End)
            return;
        // Only a deletion that reached End leaves the panel; any other end state just allows new
        // clicks.
        PanelManager.Back();
    }
}
