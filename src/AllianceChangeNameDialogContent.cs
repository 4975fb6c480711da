/*
 * Edits the clan name and tag. There are two ways to submit: a plain apply, and a buy-and-apply
 * tied to the dictionary item of type IncreasedAlliance. CreateControls fills the bound labels and
 * inputs from the user's alliance, then shows the price and the player's count of that item. It
 * also subscribes to item changes so the count stays current; Clean removes that subscription.
 * Both buttons pass the trimmed input through the same validation. Each then sends a name-and-tag
 * change with a flag that tells the two paths apart. The buy path first checks the player's money
 * and opens the currency prompt if it is short.
 */
using UnityEngine;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

public class AllianceChangeNameDialogContent : AllianceChangeInfoControl
{
    #region Properties
    private readonly EZData.Property<string> _privateAllianceTagTitleProperty = new EZData.Property<string>();
    public EZData.Property<string> AllianceTagTitleProperty
    {
        get { return _privateAllianceTagTitleProperty; }
    }
    public string AllianceTagTitle
    {
        get { return AllianceTagTitleProperty.GetValue(); }
        set { AllianceTagTitleProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateAllianceTagHelpTextProperty = new EZData.Property<string>();
    public EZData.Property<string> AllianceTagHelpTextProperty
    {
        get { return _privateAllianceTagHelpTextProperty; }
    }
    public string AllianceTagHelpText
    {
        get { return AllianceTagHelpTextProperty.GetValue(); }
        set { AllianceTagHelpTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateTagInputTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TagInputTextProperty
    {
        get { return _privateTagInputTextProperty; }
    }
    public string TagInputText
    {
        get { return TagInputTextProperty.GetValue(); }
        set { TagInputTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateAllianceNameTitleProperty = new EZData.Property<string>();
    public EZData.Property<string> AllianceNameTitleProperty
    {
        get { return _privateAllianceNameTitleProperty; }
    }
    public string AllianceNameTitle
    {
        get { return AllianceNameTitleProperty.GetValue(); }
        set { AllianceNameTitleProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateNameInputTextProperty = new EZData.Property<string>();
    public EZData.Property<string> NameInputTextProperty
    {
        get { return _privateNameInputTextProperty; }
    }
    public string NameInputText
    {
        get { return NameInputTextProperty.GetValue(); }
        set { NameInputTextProperty.SetValue(value); }
    }



    private readonly EZData.Property<string> _privateItemCountProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemCountProperty
    {
        get { return _privateItemCountProperty; }
    }
    public string ItemCount
    {
        get { return ItemCountProperty.GetValue(); }
        set { ItemCountProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateItemBlockTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ItemBlockTextProperty
    {
        get { return _privateItemBlockTextProperty; }
    }
    public string ItemBlockText
    {
        get { return ItemBlockTextProperty.GetValue(); }
        set { ItemBlockTextProperty.SetValue(value); }
    }

    /// <summary>
    /// The price is held as a raw int, so the view formats it.
    /// </summary>
    private readonly EZData.Property<int> _privateItemPriceTextProperty = new EZData.Property<int>();
    public EZData.Property<int> ItemPriceTextProperty
    {
        get { return _privateItemPriceTextProperty; }
    }
    public int ItemPriceText
    {
        get { return ItemPriceTextProperty.GetValue(); ; }
        set { ItemPriceTextProperty.SetValue(value); }
    }



    private readonly EZData.Property<string> _privateApplytButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> ApplytButtonTextProperty
    {
        get { return _privateApplytButtonTextProperty; }
    }
    public string ApplytButtonText
    {
        get { return ApplytButtonTextProperty.GetValue(); }
        set { ApplytButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateBuyAndApplyButtonTextProperty = new EZData.Property<string>();
    public EZData.Property<string> BuyAndApplyButtonTextProperty
    {
        get { return _privateBuyAndApplyButtonTextProperty; }
    }
    public string BuyAndApplyButtonText
    {
        get { return BuyAndApplyButtonTextProperty.GetValue(); }
        set { BuyAndApplyButtonTextProperty.SetValue(value); }
    }

    private readonly EZData.Property<Texture2D> _privateItemIconProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> ItemIconProperty
    {
        get { return _privateItemIconProperty; }
    }
    public Texture2D ItemIcon
    {
        get { return ItemIconProperty.GetValue(); }
        set { ItemIconProperty.SetValue(value); }
    }

    /// <summary>
    /// True only when the player owns at least one of the item. It lets the view choose between its
    /// plain and buy paths.
    /// </summary>
    private readonly EZData.Property<bool> _hasItem = new EZData.Property<bool>();
    public EZData.Property<bool> HasItemProperty
    {
        get { return _hasItem; }
    }
    public bool HasItem
    {
        get { return HasItemProperty.GetValue(); }
        set { HasItemProperty.SetValue(value); }
    }

    #endregion

    /// <summary>
    /// The player's own stack of the item, looked up by dictionary id. It is null when the player
    /// has none.
    /// </summary>
    private Data.ItemData _item;
    /// <summary>
    /// The first dictionary item of type IncreasedAlliance. It stays null if the dictionary has
    /// none.
    /// </summary>
    protected DictionaryInfo.Item _dictionaryItem;
    /// <summary>
    /// Set only after CreateControls finds the item and fills the fields. While it is false, both
    /// buttons do nothing.
    /// </summary>
    private bool _enabled;

    public AllianceChangeNameDialogContent() : base("AlliancePanel/AllianceChangeNameDialogContent")
    {
    }

    #region EventHandlers
    public void ApplytButtonClick()
    {
        if (!_enabled)
            return;

        // Both fields are trimmed and passed through Helper.stripMultipleSpaces before validation,
        // so the stored values are compared after the same cleanup.
        string tag = Helper.stripMultipleSpaces(TagInputText.Trim());
        string name = Helper.stripMultipleSpaces(NameInputText.Trim());

        if (!CheckIsCorrectTagAndName(name, tag))
            return;

        // The tag may not keep any whitespace, while the name may. For example, "AB C" passes the
        // length check but is rejected here.
        for (int i = 0; i < tag.Length; ++i)
        {
            char symbol = tag[i];
            if (char.IsWhiteSpace(symbol))
            {
                PanelManager.OpenAlertDialog(
                    Language.Message.Attention,
                    Language.Message.YouEnteredInvalidSymbol,
                    PanelManager.Back,
                    Language.Common.Close);
                return;
            }
        }

        // The false flag marks the plain apply, as opposed to the buy-and-apply path below, which
        // passes true. The dialog closes without waiting for the server.
        CoreBase.Server.Alliance.ChangeNameAndTag(name, tag, false);
        PanelManager.Back();
    }

    public void BuyAndApplyButtonClick()
    {
        if (!_enabled)
            return;

        // There is no price to check or charge without the dictionary item.
        if (_dictionaryItem == null)
            return;

        // Money is checked before the input is validated, so a short player gets the currency
        // prompt even for an invalid entry. With money 90 and a price of 100, the prompt opens
        // with 100.
        if (CoreBase.Game.User.Money < _dictionaryItem.RealMoney)
        {
            int price = _dictionaryItem.RealMoney;
            PanelManager.OpenNotEnoughtMoneyDialog(null, null, price);
            return;
        }

        string tag = Helper.stripMultipleSpaces(TagInputText.Trim());
        string name = Helper.stripMultipleSpaces(NameInputText.Trim());

        if (!CheckIsCorrectTagAndName(name, tag))
            return;

        for (int i = 0; i < tag.Length; ++i)
        {
            char symbol = tag[i];
            if (char.IsWhiteSpace(symbol))
            {
                PanelManager.OpenAlertDialog(
                    Language.Message.Attention,
                    Language.Message.YouEnteredInvalidSymbol,
                    PanelManager.Back,
                    Language.Common.Close);
                return;
            }
        }

        CoreBase.Server.Alliance.ChangeNameAndTag(name, tag, true);
        PanelManager.Back();
    }

    #endregion

    public override void Clean()
    {
        base.Clean();

        // The handler is removed even when CreateControls returned before adding it; removing a
        // delegate that was never added does nothing.
        CoreBase.Game.ItemManager.ItemsChanged -= ItemsChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        // With no alliance there is nothing to rename, so the dialog backs out before any field is
        // filled.
        if (CoreBase.Game.User.Alliance == null)
        {
            PanelManager.Back();
            return;
        }

        IsFlexibleHeight = IsFlexibleWidth = true;

        foreach (var item in CoreBase.Game.Dictionary.Items)
        {
            if (item.Value.Type == global::Braredex.Vikings.Server.API.Dictionary.ItemType.IncreasedAlliance)
            {
                _dictionaryItem = item.Value;
                break;
            }
        }
        // Without the item the content stays blank and _enabled stays false, so both buttons
        // ignore clicks.
        if (_dictionaryItem == null)
        {
            return;
        }

        _enabled = true;

        AllianceTagTitle = Language.Alliance_PlayerIn_ChangeName_Screen.TagOfClan;
        AllianceTagHelpText = Language.Alliance_PlayerIn_ChangeName_Screen.From3To5Symbols;
        TagInputText = CoreBase.Game.User.Alliance.Tag;

        AllianceNameTitle = Language.Alliance_PlayerIn_ChangeName_Screen.NameOfClanUpTo20Symbols;
        NameInputText = CoreBase.Game.User.Alliance.Name;

        ItemPriceText = _dictionaryItem.RealMoney;
        ApplytButtonText = Language.Common.Apply;
        BuyAndApplyButtonText = Language.Common.BuyAndApply;

        SetItemBlockText();

        _item = DataHelper.GetUserItem(_dictionaryItem.Id);
        SetImage(ItemIconProperty, _dictionaryItem.IconURL);
        // The count text reads the localized PlayerHas prefix plus " x" and the count, for example
        // " x3". A missing stack shows " x0".
        ItemCount = (_item == null || _item.Count == 0) ?
            Language.Items_Store_Dialog.PlayerHas + " x0" :
            Language.Items_Store_Dialog.PlayerHas + " x" + _item.Count;
        HasItem = _item != null && _item.Count > 0;
        Debug.Log(HasItem);

        // Subscribed last, and only once _dictionaryItem is known, so the handler can always read
        // its id.
        CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
    }

    protected virtual void SetItemBlockText()
    {
        // The localized sentence is a format string with the item's name, taken from
        // Language.Items.Name by item id, as its argument. Both are wrapped in NGUI colour tags
        // that end with [-]. It is virtual so a subclass can supply other wording.
        ItemBlockText = string.Format("[dca563]" + Language.Alliance_PlayerIn_ChangeName_Screen.WithHelpOfItemChangeClanNameYouCanChangeTagAndClanName + "[-]", "[fff5bb]" + (string)Language.Items.Name[_dictionaryItem.Id] + "[-]");
    }

    private bool CheckIsCorrectTagAndName(string name, string tag)
    {
        // This check runs first, so an entry equal to the current name and tag is reported as
        // unchanged before any length rule is applied. String.Equals here is case-sensitive, so
        // "abc" against "ABC" counts as a change.
        if (tag.Equals(CoreBase.Game.User.Alliance.Tag) && name.Equals(CoreBase.Game.User.Alliance.Name))
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.YouHaventMadeAnyChangesToTagOrClanName,
                PanelManager.Back,
                Language.Common.Close);
            return false;
        }

        // The empty-field cases get their own messages before the general length rule.
        if (name.Length == 0 && tag.Length == 0)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.YouHaveToEnterFieldClanNameAndTag,
                PanelManager.Back,
                Language.Common.Close);
            return false;
        }

        if (name.Length == 0)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.YouHaveToEnterFieldClanName,
                PanelManager.Back,
                Language.Common.Close);
            return false;
        }
        else if (tag.Length == 0)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.FieldTagIsntFilled,
                PanelManager.Back,
                Language.Common.Close);
            return false;
        }
        else if (name.Length < 3 ||
                 name.Length > 20 ||
                 tag.Length < 3 ||
                 tag.Length > 5)
        {
            PanelManager.OpenAlertDialog(
                Language.Message.Attention,
                Language.Message.YouHaveToEnterAtLeast3Symbols,
                PanelManager.Back,
                Language.Common.Close);
            return false;
        }

        return true;
    }



    #region CoreBase event handlers

    private void ItemsChangedHandler(UpdateTypes v1, List<int> v2)
    {
        _item = DataHelper.GetUserItem(_dictionaryItem.Id);
        // Refreshes the count and HasItem after any item change, using the same dictionary id as
        // CreateControls.
        ItemCount = (_item == null || _item.Count == 0) ?
            Language.Items_Store_Dialog.PlayerHas + " x0" :
            Language.Items_Store_Dialog.PlayerHas + " x" + _item.Count;
        HasItem = _item != null && _item.Count > 0;
        Debug.Log(HasItem);
    }

    #endregion
}
