/*
 * Dialog for adding an extra assault participant, driven by the "assaultData" entry in Data.
 * UpdateControls finds the dictionary item with the ForAssault group and the AssaultParticipant
 * type, then fills the price, icon, owned count and texts. The buy button shows only when the user
 * owns none of that item. Use and BuyAndUse both call AssaultExtend and close the dialog, passing
 * false and true respectively. If gold is short, BuyAndUse opens an alert that offers the bank
 * instead.
 */
using System;
using System.Collections.Generic;
using Data;
using JetBrains.Annotations;
using UnityEngine;
using EZData;

public class MoreBookmarksContent : DynamicControl
{
    public MoreBookmarksContent() : base("BookmarksPanel/MoreBookmarksDialogControl")
    {
    }

    public Property<string> CountProperty { get; } = new Property<string>();

    public string Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }

    public Property<string> ItemCountTitileProperty { get; } = new Property<string>();

    public string ItemCountTitile
    {
        get { return ItemCountTitileProperty.GetValue(); }
        set { ItemCountTitileProperty.SetValue(value); }
    }

    public Property<int> PriceProperty { get; } = new Property<int>();

    public int Price
    {
        get { return PriceProperty.GetValue(); }
        set { PriceProperty.SetValue(value); }
    }

    public Property<Texture2D> ImageProperty { get; } = new Property<Texture2D>();

    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }

    public Property<string> ItemDescriptionProperty { get; } = new Property<string>();

    public string ItemDescription
    {
        get { return ItemDescriptionProperty.GetValue(); }
        set { ItemDescriptionProperty.SetValue(value); }
    }

    public Property<bool> BuyButtonVisibleProperty { get; } = new Property<bool>();

    public bool BuyButtonVisible
    {
        get { return BuyButtonVisibleProperty.GetValue(); }
        set { BuyButtonVisibleProperty.SetValue(value); }
    }

    public Property<string> CaptionProperty { get; } = new Property<string>();

    public string Caption
    {
        get { return CaptionProperty.GetValue(); }
        set { CaptionProperty.SetValue(value); }
    }

    #region Logic

    DictionaryInfo.Item item;
    CityData city;//didn't use it
    private int _count;
    /// <summary>
    /// Sends AssaultExtend with false, then plays the close sound and goes back.
    /// </summary>
    public virtual void Use()
    {

        CoreBase.Server.Assault.AssaultExtend(Data.Get<AssaultData>("assaultData").Id, false);
        SoundManager.Instance.PlaySoundByName("window_close", false);
        PanelManager.Back();
        
    }

    public virtual void BuyAndUse()
    {
        // item is set in UpdateControls, so this needs UpdateControls to have run; the user's
        // money is compared with the item's RealMoney price.
        if(CoreBase.Game.User.Money < item.RealMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.RenameHero, item.Id.ToString());
            // Yes leads to OpenBankClick, and No just closes the alert through PanelManager.Back.
            PanelManager.OpenAlertDialog(
                Language.Message.Attention, 
                Language.Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, 
                OpenBankClick, Language.Common.Yes, 
                PanelManager.Back, 
                Language.Common.Noo);
            return;
        }

        SoundManager.Instance.PlaySoundByName("purchase");
        // Here AssaultExtend gets true, and the purchase sound plays before the request.
        CoreBase.Server.Assault.AssaultExtend(Data.Get<AssaultData>("assaultData").Id, true);
        SoundManager.Instance.PlaySoundByName("window_close", false);
        PanelManager.Back();
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();
        city = CoreBase.Game.User.GetCity(this.Data.CityId);

        // Each matching entry overwrites item, so the last match in the dictionary's enumeration
        // order is kept.
        foreach(var v in CoreBase.Game.Dictionary.Items)
        {
            if(v.Value.ItemGroup != Braredex.Vikings.Server.API.Dictionary.ItemGroup.ForAssault)
                continue;

            if(v.Value.Type != Braredex.Vikings.Server.API.Dictionary.ItemType.AssaultParticipant)
                continue;

            item = v.Value;
        }

        var itemData = DataHelper.GetUserItem(item.Id);

        Price = item.RealMoney;
        // A user without the item gets a count of 0, which shows the buy button.
        _count = itemData != null ? itemData.Count : 0;

        SetImage(ImageProperty, item.IconURL, false);
        ItemCountTitile = Language.PalaceWarrior_ChangeHeroAppearance_Screen.PlayerHas;
        // Formats the count with a space as the thousands separator and no decimals.
        Count = Helper.FormatNumberWithSeparator(_count, 0, " ", false);

        BuyButtonVisible = _count < 1;
        Caption = "@Вы можете разрешить дополнительного участника@";
        // The bracketed codes are NGUI color and bold markup; the item name is inserted,
        // highlighted and bold, into the localized sentence.
        ItemDescription = "[dca563]" +
                    string.Format(Language.OnslaughtMoreDetailed_Dialog.WithHelpOfItemNYouCanOpenAdditionalSlotForOneMoreParticipantOfOnslaught, "[ffe49c][b]" + (string)Language.Items.Name[item.Id] + "[/b][-]") +
                    "[-]";
    }

    public void OpenBankClick()
    {

        // Closes the alert first, then opens the bank.
        PanelManager.Back();
        PanelManager.OpenBank();
    }

    #endregion
}
