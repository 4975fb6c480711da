/*
 * Offers to unlock one more participant slot in an assault, either with an owned slot item or by
 * paying gold. UpdateControls finds the slot item in the game dictionary and fills the bound
 * price, icon, owned count, caption and description. Use and BuyAndUse send AssaultExtend for the
 * assault stored under assaultData in the shared Data, then go back one panel. The buy button
 * shows only when the player owns none of the item.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;

public class UnlockAssaultSlotContent : global::DynamicControl {
    private EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
    private EZData.Property<string> _privateItemCountTitileProperty = new EZData.Property<string>();
    private EZData.Property<int> _privatePriceProperty = new EZData.Property<int>();
    private EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    private EZData.Property<string> _privateItemDescriptionProperty = new EZData.Property<string>();
    private EZData.Property<bool> _privateBuyButtonVisibleProperty = new EZData.Property<bool>();
    private EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();
    /// <summary>
    /// Assigned only in UpdateControls. BuyAndUse and FormatItemDescription read it, so they rely
    /// on that pass having found an item.
    /// </summary>
    protected global::DictionaryInfo.Item item;
    private global::CityData city;
    private int _count;

    public UnlockAssaultSlotContent () : base("Assault/UnlockAssaultSlotControl")
    {
    }

    public EZData.Property<string> CountProperty {
        get {
            return _privateCountProperty;
        }
    }

    public string Count {
        get {
            return CountProperty.GetValue();
        }
        set {
            CountProperty.SetValue(value);
        }
    }

    public EZData.Property<string> ItemCountTitileProperty {
        get {
            return _privateItemCountTitileProperty;
        }
    }

    public string ItemCountTitile {
        get {
            return ItemCountTitileProperty.GetValue();
        }
        set {
            ItemCountTitileProperty.SetValue(value);
        }
    }

    public EZData.Property<int> PriceProperty {
        get {
            return _privatePriceProperty;
        }
    }

    public int Price {
        get {
            return PriceProperty.GetValue();
        }
        set {
            PriceProperty.SetValue(value);
        }
    }


    public EZData.Property<UnityEngine.Texture2D> ImageProperty {
        get {
            return _privateImageProperty;
        }
    }

    public UnityEngine.Texture2D Image {
        get {
            return ImageProperty.GetValue();
        }
        set {
            ImageProperty.SetValue(value);
        }
    }

    public EZData.Property<string> ItemDescriptionProperty {
        get {
            return _privateItemDescriptionProperty;
        }
    }

    public string ItemDescription {
        get {
            return ItemDescriptionProperty.GetValue();
        }
        set {
            ItemDescriptionProperty.SetValue(value);
        }
    }

    public EZData.Property<bool> BuyButtonVisibleProperty {
        get {
            return _privateBuyButtonVisibleProperty;
        }
    }

    public bool BuyButtonVisible {
        get {
            return BuyButtonVisibleProperty.GetValue();
        }
        set {
            BuyButtonVisibleProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CaptionProperty {
        get {
            return _privateCaptionProperty;
        }
    }

    public string Caption {
        get {
            return CaptionProperty.GetValue();
        }
        set {
            CaptionProperty.SetValue(value);
        }
    }

    public virtual void Use ()
    {
        // Passes false as the second argument, where BuyAndUse passes true.
        CoreBase.Server.Assault.AssaultExtend(Data.Get<AssaultData>("assaultData").Id, false);
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }

    public virtual void BuyAndUse ()
    {
        // Compares item.RealMoney with the user's Money. When gold is short, a deposit trigger is
        // recorded with the item id and no request is sent. The alert then offers the bank on Yes
        // or simply goes back on No.
        if (CoreBase.Game.User.Money < item.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.RenameHero, new string[] { item.Id.ToString() });
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, new System.Action(OpenBankClick), Language.Common.Yes, new System.Action(PanelManager.Back), Language.Common.Noo, false);
            return;
        }
        // The purchase sound plays before the request, without waiting for any server answer.
        SoundManager.Instance.PlaySoundByName("purchase", string.Empty);
        CoreBase.Server.Assault.AssaultExtend(Data.Get<AssaultData>("assaultData").Id, true);
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }

    protected virtual string FormatItemDescription ()
    {
        // The item's name, in its own bold tags, fills the localized sentence's placeholder, and
        // the whole string is wrapped in an outer tag.
        return "[dca563]" + string.Format(Language.OnslaughtMoreDetailed_Dialog.WithHelpOfItemNYouCanOpenAdditionalSlotForOneMoreParticipantOfOnslaught, "[ffe49c][b]" + (string)Language.Items.Name[item.Id] + "[/b][-]") + "[-]";
    }

    protected override void UpdateControls ()
    {
        base.UpdateControls();
        // Every entry is checked, and the last one in the Locations group with type Location is
        // kept. The field is not reset first, so an earlier match survives a pass that finds none.
        foreach (KeyValuePair<int, DictionaryInfo.Item> pair in CoreBase.Game.Dictionary.Items)
        {
            if (pair.Value.ItemGroup != ItemGroup.Locations)
            {
                continue;
            }
            if (pair.Value.Type != ItemType.Location)
            {
                continue;
            }
            item = pair.Value;
        }
        // With no slot item found, the bound values stay unset.
        if (item == null)
        {
            return;
        }
        Data.ItemData userItem = DataHelper.GetUserItem(item.Id);
        Price = item.RealMoney;
        // A missing user item counts as zero. For example, 0 owned shows the buy button and 2
        // owned hides it.
        _count = (userItem != null) ? userItem.Count : 0;
        SetImage(ImageProperty, item.IconURL, false);
        ItemCountTitile = Language.PalaceWarrior_ChangeHeroAppearance_Screen.PlayerHas;
        Count = Helper.FormatNumberWithSeparator(_count, 0, " ");
        BuyButtonVisible = (_count < 1);
        Caption = Language.OnslaughtMoreDetailed_Dialog.YouCanDeblockThisSlotAndLetOneMoreJarlTakePartInOnslaught;
        ItemDescription = FormatItemDescription();
    }

    public void OpenBankClick ()
    {
        // Back closes the insufficient-gold alert before the bank opens.
        PanelManager.Back();
        PanelManager.OpenBank(-1, false);
    }
}
