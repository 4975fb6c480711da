/*
 * Drives the player rename screen. CreateControls fills the bound view values: the Diamonds item's
 * icon, description, owned count and price, the current name as input, and the Facebook name cut
 * to 20 characters when Facebook is logged in and linked. Use and BuyAndUse trim the input, pass
 * it through Helper.stripMultipleSpaces and CorrectName, then send ChangeName; the buy path does
 * so only after checking money against the item price. A pending request sets _waitingForUse and
 * subscribes WaitUseCommandHandler to Server.BasePlugin.Waiting, which ends the wait and closes
 * the panel on End.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;
using Data;
using EZData;
using UnityEngine;

internal class ChangePlayerNameBlock : DynamicControl
{
    #region Constructors and Destructors

    /// <summary>
    /// Both branches of the condition give the same prefab path, so the Facebook state does not
    /// change the layout. It only affects FBConnected and the Facebook name fields set in
    /// CreateControls.
    /// </summary>
    public ChangePlayerNameBlock()
        : base(FB.IsLoggedIn && CoreBase.Game.SocialManager.IsFacebookLinked ? "ChangePlayerName/ChangePlayerName" : "ChangePlayerName/ChangePlayerName")
    {
    }

    #endregion

    #region Constants

    /// <summary>
    /// Set when ChangeName is sent and cleared by WaitUseCommandHandler on any command other than
    /// Nothing. While it is true, Use and BuyAndUse return early, preventing a duplicate rename
    /// request.
    /// </summary>
    protected bool _waitingForUse;
    /// <summary>
    /// The Facebook full name, cut to at most 20 characters. It stays null unless CreateControls
    /// found Facebook logged in and linked, and CopyBtnClick tests it to decide what to copy.
    /// </summary>
    private string _normalFBName;

    #endregion

    #region Properties

    /// <summary>
    /// Each bindable value is a readonly EZData.Property with a plain wrapper that forwards to
    /// GetValue and SetValue.
    /// </summary>
    public EZData.Property<string> PlayerNameMaxCharsLabelProperty
    {
        get { return this._privatePlayerNameMaxCharsLabelProperty; }
    }

    private readonly EZData.Property<string> _privatePlayerNameMaxCharsLabelProperty = new EZData.Property<string>();
    public string PlayerNameMaxCharsLabel
    {
        get
        {
            return this.PlayerNameMaxCharsLabelProperty.GetValue();
        }

        set
        {
            this.PlayerNameMaxCharsLabelProperty.SetValue(value);
        }
    }

    public EZData.Property<string> PlayerNameLabelProperty
    {
        get { return this._privatePlayerNameLabelProperty; }
    }

    private readonly EZData.Property<string> _privatePlayerNameLabelProperty = new EZData.Property<string>();
    public string PlayerNameLabel
    {
        get
        {
            return this.PlayerNameLabelProperty.GetValue();
        }

        set
        {
            this.PlayerNameLabelProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Text the player edits; CreateControls prefills it with the current name, and CopyBtnClick
    /// may overwrite it.
    /// </summary>
    public EZData.Property<string> PlayerNameInputProperty
    {
        get { return this._privatePlayerNameInputProperty; }
    }

    private readonly EZData.Property<string> _privatePlayerNameInputProperty = new EZData.Property<string>();
    public string PlayerNameInput
    {
        get
        {
            return this.PlayerNameInputProperty.GetValue();
        }

        set
        {
            this.PlayerNameInputProperty.SetValue(value);
        }
    }

    public EZData.Property<string> PlayerFBNameLabelProperty
    {
        get { return this._privatePlayerFBNameLabelProperty; }
    }

    private readonly EZData.Property<string> _privatePlayerFBNameLabelProperty = new EZData.Property<string>();
    public string PlayerFBNameLabel
    {
        get
        {
            return this.PlayerFBNameLabelProperty.GetValue();
        }

        set
        {
            this.PlayerFBNameLabelProperty.SetValue(value);
        }
    }

    public EZData.Property<string> PlayerFBNameProperty
    {
        get { return this._privatePlayerFBNameProperty; }
    }

    private readonly EZData.Property<string> _privatePlayerFBNameProperty = new EZData.Property<string>();
    public string PlayerFBName
    {
        get
        {
            return this.PlayerFBNameProperty.GetValue();
        }

        set
        {
            this.PlayerFBNameProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CopyBtnLabelProperty
    {
        get { return this._privateCopyBtnLabelProperty; }
    }

    private readonly EZData.Property<string> _privateCopyBtnLabelProperty = new EZData.Property<string>();
    public string CopyBtnLabel
    {
        get
        {
            return this.CopyBtnLabelProperty.GetValue();
        }

        set
        {
            this.CopyBtnLabelProperty.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> ImageProperty
    {
        get { return this._privateImageProperty; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateImageProperty = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Image
    {
        get
        {
            return this.ImageProperty.GetValue();
        }

        set
        {
            this.ImageProperty.SetValue(value);
        }
    }

    public EZData.Property<string> CountProperty
    {
        get { return this._privateCountProperty; }
    }

    private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
    public string Count
    {
        get
        {
            return this.CountProperty.GetValue();
        }

        set
        {
            this.CountProperty.SetValue(value);
        }
    }

    public EZData.Property<string> BuyAndUseButtonTextProperty
    {
        get { return this._privateBuyAndUseButtonTextProperty; }
    }

    private readonly EZData.Property<string> _privateBuyAndUseButtonTextProperty = new EZData.Property<string>();
    public string BuyAndUseButtonText
    {
        get
        {
            return this.BuyAndUseButtonTextProperty.GetValue();
        }

        set
        {
            this.BuyAndUseButtonTextProperty.SetValue(value);
        }
    }

    public EZData.Property<string> UseButtonTextProperty
    {
        get { return this._privateUseButtonTextProperty; }
    }

    private readonly EZData.Property<string> _privateUseButtonTextProperty = new EZData.Property<string>();
    public string UseButtonText
    {
        get
        {
            return this.UseButtonTextProperty.GetValue();
        }

        set
        {
            this.UseButtonTextProperty.SetValue(value);
        }
    }

    public EZData.Property<int> PriceProperty
    {
        get { return this._privatePriceProperty; }
    }

    private readonly EZData.Property<int> _privatePriceProperty = new EZData.Property<int>();
    public int Price
    {
        get
        {
            return this.PriceProperty.GetValue();
        }

        set
        {
            this.PriceProperty.SetValue(value);
        }
    }

    public EZData.Property<string> RenamePlayerItemDescriptionProperty
    {
        get { return this._privateRenamePlayerItemDescriptionProperty; }
    }

    private readonly EZData.Property<string> _privateRenamePlayerItemDescriptionProperty = new EZData.Property<string>();
    public string RenamePlayerItemDescription
    {
        get
        {
            return this.RenamePlayerItemDescriptionProperty.GetValue();
        }

        set
        {
            this.RenamePlayerItemDescriptionProperty.SetValue(value);
        }
    }

    public EZData.Property<bool> hasItemProperty
    {
        get { return this._privatehasItemProperty; }
    }

    private readonly EZData.Property<bool> _privatehasItemProperty = new EZData.Property<bool>();
    public bool hasItem
    {
        get
        {
            return this.hasItemProperty.GetValue();
        }

        set
        {
            this.hasItemProperty.SetValue(value);
        }
    }

    public EZData.Property<bool> FBConnectedProperty
    {
        get { return this._privateFBConnectedProperty; }
    }

    private readonly EZData.Property<bool> _privateFBConnectedProperty = new EZData.Property<bool>();
    public bool FBConnected
    {
        get
        {
            return this.FBConnectedProperty.GetValue();
        }

        set
        {
            this.FBConnectedProperty.SetValue(value);
        }
    }

    #endregion

    #region Methods

    public void OpenBankClick()
    {
        PanelManager.Back();
        BillingStatistics.SetTriggerType(DepositTriggerType.ChangeUserName);
        BillingStatistics.DepositTriggerEvent();
        PanelManager.OpenBank();
    }

    /// <summary>
    /// Copies the shown Facebook name into the input when one was captured. Otherwise it clears the
    /// input, so without Facebook the copy button empties the field.
    /// </summary>
    public void CopyBtnClick()
    {
        this.PlayerNameInput = !string.IsNullOrEmpty(this._normalFBName) ? this.PlayerFBName : string.Empty;
    }

    public void BuyAndUse()
    {
        // Trimming and stripMultipleSpaces run before validation, so "  Bob  " is checked and sent
        // as "Bob", and CorrectName sees the same string the server receives.
        string name = this.PlayerNameInput.Trim();
        name = Helper.stripMultipleSpaces(name);

        if (!this.CorrectName(name))
            return;

        // The name checks run before the waiting guard, so an invalid name still shows its alert
        // while a request is pending.
        if (this._waitingForUse)
            return;

        // The rename price is the RealMoney of the Diamonds item, the same value CreateControls
        // shows as Price. Money below it opens the go-to-bank alert instead of sending anything.
        var item = DataHelper.GetItemInfo(Braredex.Vikings.Server.API.Dictionary.ItemType.Diamonds);

        if (CoreBase.Game.User.Money < item.RealMoney)
        {
            PanelManager.OpenAlertDialog(Message.Attention, Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, this.OpenBankClick, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
        }
        else
        {
            this._waitingForUse = true;
            // true marks the buy path; Use sends the same call with false.
            CoreBase.Server.User.ChangeName(name, true);
            Server.BasePlugin.Waiting += this.WaitUseCommandHandler;
        }
    }

    /// <summary>
    /// Renames without buying. It uses the same normalisation, validation and waiting guard as
    /// BuyAndUse but has no money check, and the construction_destruction sound plays when the
    /// request is sent.
    /// </summary>
    public void Use()
    {
        string name = this.PlayerNameInput.Trim();
        name = Helper.stripMultipleSpaces(name);

        if (!this.CorrectName(name))
            return;

        if (this._waitingForUse)
            return;

        CoreBase.Server.User.ChangeName(name, false);
        SoundManager.Instance.PlaySoundByName("construction_destruction", string.Empty);

        this._waitingForUse = true;
        Server.BasePlugin.Waiting += this.WaitUseCommandHandler;
    }

    /// <summary>
    /// Checks in a fixed order and stops at the first failure with an alert: unchanged name, then
    /// empty, then length. Length 3 to 20 inclusive passes, so "Al" (2 characters) and a
    /// 21-character name both fail, each with the at-least-3-symbols message. The unchanged check
    /// is ordinal and case-sensitive, so changing only letter case counts as a change.
    /// </summary>
    private bool CorrectName(string input)
    {
        if (CoreBase.Game.User.Name.Equals(input))
        {
            PanelManager.OpenAlertDialog(Message.Attention, Message.YouHaventMadeAnyChangesToNameOfPlayer, PanelManager.Back, Language.Common.Close);
            return false;
        }

        if (string.IsNullOrEmpty(input))
        {
            PanelManager.OpenAlertDialog(Message.Attention, Message.YouHaveToEnterNewNameOfPlayer, PanelManager.Back, Language.Common.Close);
            return false;
        }

        if (input.Length < 3 || input.Length > 20)
        {
            PanelManager.OpenAlertDialog(Message.Attention, Message.YouHaveToEnterAtLeast3Symbols, PanelManager.Back, Language.Common.Close);
            return false;
        }

        return true;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        var item = DataHelper.GetItemInfo(Braredex.Vikings.Server.API.Dictionary.ItemType.Diamonds);
        // userItem may be null when the player holds none of the item. count then falls back to 0,
        // which makes hasItem false and the label end in " x0".
        var userItem = DataHelper.GetUserItem(Braredex.Vikings.Server.API.Dictionary.ItemType.Diamonds);

        this.SetImage(this.ImageProperty, item.IconURL, false);
        // Builds the description with bracketed colour markup: the whole sentence in one colour
        // and the localized item name inside it in another, each closed by [-]. The item name
        // fills the format placeholder.
        this.RenamePlayerItemDescription = "[dca563]" + string.Format(Language.Stronghold_Dialog.WithHelpOfItemNYouAtAnyMomentCanChangeYourName, "[ffe49c]"+Language.Items.Name[item.Id]+"[-]")+"[-]";
        var count = userItem != null ? userItem.Count : 0;
        this.hasItem = count > 0;
        // A literal " x" precedes the count formatted by Helper.FormatNumberWithSeparator; with a
        // count of 3, the label is the PlayerHas2 text, then " x" and the formatted 3.
        this.Count = Language.Items_Store_Dialog.PlayerHas2 + " x" + Helper.FormatNumberWithSeparator(count);
        this.Price = item.RealMoney;

        this.PlayerNameMaxCharsLabel = Language.Stronghold_Dialog.EnterNewNameUpTo20Symbols;
        this.PlayerNameLabel = Language.AcquaintanceWithPlayer_Dialog.Name;
        // Because the input starts as the current name, pressing Use or BuyAndUse right away fails
        // CorrectName's unchanged check.
        this.PlayerNameInput = CoreBase.Game.User.Name;
        this.CopyBtnLabel = Language.Common.Copy;
        this.BuyAndUseButtonText = Language.Common.BuyAndApply;
        this.UseButtonText = Language.Common.Apply;
        this.PlayerFBNameLabel = Language.AcquaintanceWithPlayer_Dialog.NameOnFacebook;

        if (FB.IsLoggedIn && CoreBase.Game.SocialManager.IsFacebookLinked)
        {
            this.FBConnected = true;
            this._normalFBName = CoreBase.Game.FacebookManager.FullUserName;
            // Cut to 20 characters, the same upper limit CorrectName enforces, so a copied name is
            // never longer than that limit; a 25-character name keeps its first 20. Both branches
            // then show the stored name.
            if (this._normalFBName.Length > 20)
            {
                this._normalFBName = this._normalFBName.Substring(0, 20);
                this.PlayerFBName = this._normalFBName;
            }
            else
                this.PlayerFBName = this._normalFBName;
        }
    }

    #endregion
    #region WaitCommands

    /// <summary>
    /// Same protocol as in the avatar block: Nothing is ignored, and any other command clears
    /// _waitingForUse and detaches the handler. Only End closes the panel; other commands leave it
    /// open so the player can retry.
    /// </summary>
    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.Nothing)
            return;
        _waitingForUse = false;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
        if (command != CommandWaitingType.End)
            return;

        PanelManager.Back();
    }

    #endregion
}
