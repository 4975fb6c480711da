/*
 * Drives the player's avatar-change screen. Data-bound properties feed the view, and click
 * handlers send the chosen avatar URL to the server. _newAvatarUrl is set by FbAvatarClick and is
 * also a protected field open to subclasses. Use and BuyAndUse first compare it with
 * _oldAvatarUrl, then send ChangeAvatar; the buy path does so only after checking the user's money
 * against the NPC_AVATAR item price. Both paths set _waitingForUse and subscribe
 * WaitUseCommandHandler to Server.BasePlugin.Waiting, which ends the wait and closes the panel on
 * End.
 */
using System;
using Data;
using EZData;
using Facebook.Unity;
using static Language;
using Helper = Client.Utils.Helper;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

internal abstract class ChangePlayerAvatarBlock : DynamicControl
{
    #region Constants

    /// <summary>
    /// True from the moment a ChangeAvatar request is sent until WaitUseCommandHandler sees a
    /// command other than Nothing. While it is set, Use and BuyAndUse return early, so a second tap
    /// cannot send a duplicate request.
    /// </summary>
    protected bool _waitingForUse;
    /// <summary>
    /// The URL CorrectAvatar treats as the current avatar. It is dereferenced there with Equals, so
    /// it must be non-null before Use or BuyAndUse run.
    /// </summary>
    protected string _oldAvatarUrl;
    /// <summary>
    /// The URL that Use and BuyAndUse send to the server; FbAvatarClick sets it to the Facebook
    /// picture URL. If it equals _oldAvatarUrl, nothing is sent.
    /// </summary>
    protected string _newAvatarUrl;
    /// <summary>The item type that pays for a new avatar, the one BuyAndUse buys (the Veltelix block shows it).</summary>
    protected const int IconType = (int)Braredex.Vikings.Server.API.Dictionary.ItemType.NPC_AVATAR;

    #endregion

    #region Properties

    /// <summary>
    /// Each view value is held in a readonly EZData.Property so the bound prefab can observe it.
    /// The plain C# property beside it only forwards to GetValue and SetValue, so either one
    /// updates the view.
    /// </summary>
    public EZData.Property<string> SelectAvatarLabelProperty
    {
        get { return this._privateSelectAvatarLabelProperty; }
    }

    private readonly EZData.Property<string> _privateSelectAvatarLabelProperty = new EZData.Property<string>();
    public string SelectAvatarLabel
    {
        get
        {
            return this.SelectAvatarLabelProperty.GetValue();
        }

        set
        {
            this.SelectAvatarLabelProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Avatar1 through Avatar10 are ten identical bindable texture slots. No code in this class
    /// assigns them.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> Avatar1Property
    {
        get { return this._privateAvatar1Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar1Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar1
    {
        get
        {
            return this.Avatar1Property.GetValue();
        }

        set
        {
            this.Avatar1Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar2Property
    {
        get { return this._privateAvatar2Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar2Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar2
    {
        get
        {
            return this.Avatar2Property.GetValue();
        }

        set
        {
            this.Avatar2Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar3Property
    {
        get { return this._privateAvatar3Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar3Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar3
    {
        get
        {
            return this.Avatar3Property.GetValue();
        }

        set
        {
            this.Avatar3Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar4Property
    {
        get { return this._privateAvatar4Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar4Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar4
    {
        get
        {
            return this.Avatar4Property.GetValue();
        }

        set
        {
            this.Avatar4Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar5Property
    {
        get { return this._privateAvatar5Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar5Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar5
    {
        get
        {
            return this.Avatar5Property.GetValue();
        }

        set
        {
            this.Avatar5Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar6Property
    {
        get { return this._privateAvatar6Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar6Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar6
    {
        get
        {
            return this.Avatar6Property.GetValue();
        }

        set
        {
            this.Avatar6Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar7Property
    {
        get { return this._privateAvatar7Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar7Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar7
    {
        get
        {
            return this.Avatar7Property.GetValue();
        }

        set
        {
            this.Avatar7Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar8Property
    {
        get { return this._privateAvatar8Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar8Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar8
    {
        get
        {
            return this.Avatar8Property.GetValue();
        }

        set
        {
            this.Avatar8Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar9Property
    {
        get { return this._privateAvatar9Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar9Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar9
    {
        get
        {
            return this.Avatar9Property.GetValue();
        }

        set
        {
            this.Avatar9Property.SetValue(value);
        }
    }

    public EZData.Property<UnityEngine.Texture2D> Avatar10Property
    {
        get { return this._privateAvatar10Property; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatar10Property = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D Avatar10
    {
        get
        {
            return this.Avatar10Property.GetValue();
        }

        set
        {
            this.Avatar10Property.SetValue(value);
        }
    }

    /// <summary>
    /// Preview of the currently chosen avatar; FbAvatarClick loads the Facebook picture into this
    /// property through Helper.LoadUserAvatar.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> MainAvatarProperty
    {
        get { return this._privateMainAvatarProperty; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateMainAvatarProperty = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D MainAvatar
    {
        get
        {
            return this.MainAvatarProperty.GetValue();
        }

        set
        {
            this.MainAvatarProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Facebook picture texture; FbAvatarClick does nothing while it is null.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> AvatarFbProperty
    {
        get { return this._privateAvatarFbProperty; }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatarFbProperty = new EZData.Property<UnityEngine.Texture2D>();
    public UnityEngine.Texture2D AvatarFb
    {
        get
        {
            return this.AvatarFbProperty.GetValue();
        }

        set
        {
            this.AvatarFbProperty.SetValue(value);
        }
    }

    public EZData.Property<string> FbAvaTextProperty
    {
        get { return this._privateFbAvaTextProperty; }
    }

    private readonly EZData.Property<string> _privateFbAvaTextProperty = new EZData.Property<string>();
    public string FbAvaText
    {
        get
        {
            return this.FbAvaTextProperty.GetValue();
        }

        set
        {
            this.FbAvaTextProperty.SetValue(value);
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

    public EZData.Property<string> ChangeAvatarItemDescriptionProperty
    {
        get { return this._privateChangeAvatarItemDescriptionProperty; }
    }

    private readonly EZData.Property<string> _privateChangeAvatarItemDescriptionProperty = new EZData.Property<string>();
    public string ChangeAvatarItemDescription
    {
        get
        {
            return this.ChangeAvatarItemDescriptionProperty.GetValue();
        }

        set
        {
            this.ChangeAvatarItemDescriptionProperty.SetValue(value);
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

	public EZData.Property<int> SelectedAvatarProperty
	{
		get { return this._privateSelectedAvatarProperty; }
	}

	private readonly EZData.Property<int> _privateSelectedAvatarProperty = new EZData.Property<int>();
	public int SelectedAvatar
	{
		get
		{
			return this.SelectedAvatarProperty.GetValue();
		}

		set
		{
			this.SelectedAvatarProperty.SetValue(value);
		}
	}
	/// <summary>
	/// Implemented by subclasses to mark slot num as chosen; FbAvatarClick passes 11 after
	/// switching to the Facebook picture.
	/// </summary>
	protected abstract void SetSelectedAvatar(int num);

    #endregion
    #region Constructors and Destructors

    public ChangePlayerAvatarBlock()
        : base("ChangePlayerAvatar/ChangePlayerAvatar")
    {
    }

    #endregion

    #region Methods

    /// <summary>
    /// Yes-button callback of the not-enough-gold alert in BuyAndUse. Back runs first, dismissing
    /// the top panel. The trigger type is then recorded before the trigger event fires, so the
    /// event carries ChangeUserAvatar, and finally the bank opens.
    /// </summary>
    public void OpenBankClick()
    {
        PanelManager.Back();
        BillingStatistics.SetTriggerType(DepositTriggerType.ChangeUserAvatar);
        BillingStatistics.DepositTriggerEvent();
        PanelManager.OpenBank();
    }

    /// <summary>
    /// Switches the pending choice to the player's Facebook picture. It needs an active Facebook
    /// login, a linked account and an already loaded AvatarFb texture; if any is missing, the click
    /// is ignored with no message.
    /// </summary>
    public void FbAvatarClick()
    {
        if(!FB.IsLoggedIn || !CoreBase.Game.SocialManager.IsFacebookLinked)
            return;

        if(this.AvatarFb == null)
            return;

        // The preview and _newAvatarUrl take the same Facebook URL, so Use sends the picture the
        // preview shows.
        Helper.LoadUserAvatar(CoreBase.Game.FacebookManager.UserAvatarURL, this.MainAvatarProperty);
        
        this._newAvatarUrl = CoreBase.Game.FacebookManager.UserAvatarURL;
        SetSelectedAvatar(11);
    }

    /// <summary>
    /// Buys and applies the avatar in one request. The unchanged-avatar check runs before the
    /// waiting guard, so a tap with no change shows its alert even while a request is pending.
    /// </summary>
    public void BuyAndUse()
    {
        if(!this.CorrectAvatar())
            return;

        if(this._waitingForUse)
            return;

        // The price is the RealMoney of the NPC_AVATAR item, compared with the user's Money. With
        // Money 40 and price 50, the alert opens and nothing is sent; with Money 50, the request
        // goes out.
        DictionaryInfo.Item item = DataHelper.GetItemInfo(Braredex.Vikings.Server.API.Dictionary.ItemType.NPC_AVATAR);
        
        if (CoreBase.Game.User.Money < item.RealMoney)
        {
            // Yes routes to OpenBankClick; No only closes the alert through PanelManager.Back.
            PanelManager.OpenAlertDialog(Message.Attention, Message.ImpossibleToPerformActionNotEnoughGoldGoToBankToBuyGold, this.OpenBankClick, Language.Common.Yes, PanelManager.Back, Language.Common.Noo);
        }
        else
        {
            this._waitingForUse = true;
            // The second argument is true on this buy path and false in Use.
            CoreBase.Server.User.ChangeAvatar(this._newAvatarUrl, true);
            Server.BasePlugin.Waiting += this.WaitUseCommandHandler;
        }
    }

    /// <summary>
    /// Applies the new avatar without buying. It uses the same validation and waiting guard as
    /// BuyAndUse but has no money check, and it plays the construction_destruction sound as the
    /// request goes out.
    /// </summary>
    public void Use()
    {
        if(!this.CorrectAvatar())
            return;

        if(this._waitingForUse)
            return;

        CoreBase.Server.User.ChangeAvatar(this._newAvatarUrl, false);
        SoundManager.Instance.PlaySoundByName("construction_destruction", string.Empty);
        
        this._waitingForUse = true;
        Server.BasePlugin.Waiting += this.WaitUseCommandHandler;
    }

    /// <summary>
    /// Returns false and shows a no-changes alert when the new URL equals the old one under
    /// string.Equals, which is ordinal and case-sensitive. A null _newAvatarUrl counts as a change
    /// because Equals(null) is false.
    /// </summary>
    private bool CorrectAvatar()
    {
        if (this._oldAvatarUrl.Equals(this._newAvatarUrl))
        {
            PanelManager.OpenAlertDialog(Message.Attention, Message.YouHaventMadeAnyChanges, PanelManager.Back, Language.Common.Close);
            return false; 
        }

        return true;
    }

    private void UserAvatarLoadedHandler()
    {
    }
    #endregion
    #region WaitCommands

    /// <summary>
    /// Receives every Server.BasePlugin.Waiting notification while a request is pending. Nothing
    /// leaves the wait in place. Any other command ends it by clearing _waitingForUse and detaching
    /// this handler, so the next request subscribes afresh.
    /// </summary>
    private void WaitUseCommandHandler(string message, CommandWaitingType command, int error)
    {
        if (command == CommandWaitingType.Nothing)
            return;
        _waitingForUse = false;
        Server.BasePlugin.Waiting -= WaitUseCommandHandler;
        // Only End closes the panel; any other outcome leaves it open so the player can try again.
        if (command != CommandWaitingType.End)
            return;

        PanelManager.Back();
    }

    #endregion
}
