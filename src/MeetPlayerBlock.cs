/*
 * Builds the player-introduction block where a user renames their character, picks one of ten
 * built-in avatar images, or starts a Facebook login. CreateControls fills the bound labels,
 * caches how many name and avatar certificate items the user holds, and stores the current avatar
 * path in both _oldAvatarUrl and _newAvatarUrl. AvatarClick changes only _newAvatarUrl and the
 * preview. SaveBtnClick sends name and avatar changes to the server only when they differ from the
 * current values. FacebookConnectClick subscribes three handlers; when the user name loads, this
 * panel is replaced by MeetPlayerFBLoggedInPanel.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

internal class MeetPlayerBlock : DynamicControl
{
	public MeetPlayerBlock() : base("MeetPlayer/MeetPlayer")
	{
	}

	/// <summary>
	/// Each bindable value comes as a pair: the ...Property getter returns the readonly
	/// EZData.Property object itself, and the plain property of the same name reads and writes that
	/// object's value. Setting PlayerNameLabel therefore changes the value held by the object that
	/// PlayerNameLabelProperty hands out.
	/// </summary>
	public EZData.Property<string> PlayerNameLabelProperty
	{
		get
		{
			return this._privatePlayerNameLabelProperty;
		}
	}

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
	/// Holds the name the user edits. CreateControls seeds it with the current user name, and
	/// SaveBtnClick reads it back.
	/// </summary>
	public EZData.Property<string> PlayerNameInputProperty
	{
		get
		{
			return this._privatePlayerNameInputProperty;
		}
	}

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

	public EZData.Property<string> SelectAvatarLabelProperty
	{
		get
		{
			return this._privateSelectAvatarLabelProperty;
		}
	}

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

	public EZData.Property<string> FacebookInfoLabelProperty
	{
		get
		{
			return this._privateFacebookInfoLabelProperty;
		}
	}

	public string FacebookInfoLabel
	{
		get
		{
			return this.FacebookInfoLabelProperty.GetValue();
		}
		set
		{
			this.FacebookInfoLabelProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Holds the bonus text that CreateControls builds from a dictionary constant with a leading
	/// plus sign.
	/// </summary>
	public EZData.Property<string> PrizeProperty
	{
		get
		{
			return this._privatePrizeProperty;
		}
	}

	public string Prize
	{
		get
		{
			return this.PrizeProperty.GetValue();
		}
		set
		{
			this.PrizeProperty.SetValue(value);
		}
	}

	public EZData.Property<string> SaveBtnLabelProperty
	{
		get
		{
			return this._privateSaveBtnLabelProperty;
		}
	}

	public string SaveBtnLabel
	{
		get
		{
			return this.SaveBtnLabelProperty.GetValue();
		}
		set
		{
			this.SaveBtnLabelProperty.SetValue(value);
		}
	}

	public EZData.Property<string> DetailsBtnLabelProperty
	{
		get
		{
			return this._privateDetailsBtnLabelProperty;
		}
	}

	public string DetailsBtnLabel
	{
		get
		{
			return this.DetailsBtnLabelProperty.GetValue();
		}
		set
		{
			this.DetailsBtnLabelProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Avatar1 to Avatar10 hold the built-in textures loaded by LoadAvatars, so AvatarN shows the
	/// resource at GUI/Avatars/avatar_N.
	/// </summary>
	public EZData.Property<Texture2D> Avatar1Property
	{
		get
		{
			return this._privateAvatar1Property;
		}
	}

	public Texture2D Avatar1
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

	public EZData.Property<Texture2D> Avatar2Property
	{
		get
		{
			return this._privateAvatar2Property;
		}
	}

	public Texture2D Avatar2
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

	public EZData.Property<Texture2D> Avatar3Property
	{
		get
		{
			return this._privateAvatar3Property;
		}
	}

	public Texture2D Avatar3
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

	public EZData.Property<Texture2D> Avatar4Property
	{
		get
		{
			return this._privateAvatar4Property;
		}
	}

	public Texture2D Avatar4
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

	public EZData.Property<Texture2D> Avatar5Property
	{
		get
		{
			return this._privateAvatar5Property;
		}
	}

	public Texture2D Avatar5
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

	public EZData.Property<Texture2D> Avatar6Property
	{
		get
		{
			return this._privateAvatar6Property;
		}
	}

	public Texture2D Avatar6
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

	public EZData.Property<Texture2D> Avatar7Property
	{
		get
		{
			return this._privateAvatar7Property;
		}
	}

	public Texture2D Avatar7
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

	public EZData.Property<Texture2D> Avatar8Property
	{
		get
		{
			return this._privateAvatar8Property;
		}
	}

	public Texture2D Avatar8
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

	public EZData.Property<Texture2D> Avatar9Property
	{
		get
		{
			return this._privateAvatar9Property;
		}
	}

	public Texture2D Avatar9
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

	public EZData.Property<Texture2D> Avatar10Property
	{
		get
		{
			return this._privateAvatar10Property;
		}
	}

	public Texture2D Avatar10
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
	/// Holds the large preview. CreateControls loads the user's stored avatar into it, and
	/// AvatarClick replaces it with the chosen built-in texture.
	/// </summary>
	public EZData.Property<Texture2D> MainAvatarProperty
	{
		get
		{
			return this._privateMainAvatarProperty;
		}
	}

	public Texture2D MainAvatar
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
	/// Holds the number of the highlighted avatar: 1 to 10 for a built-in image, or 0 when the
	/// stored avatar is a string containing "http".
	/// </summary>
	public EZData.Property<int> SelectedAvatarProperty
	{
		get
		{
			return this._privateSelectedAvatarProperty;
		}
	}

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
	/// Validates in a fixed order (empty name, then missing name certificate, then missing avatar
	/// certificate) and shows an alert for the first failure found. Changes are sent only when all
	/// checks pass.
	/// </summary>
	public void SaveBtnClick()
	{
		// Trim removes leading and trailing whitespace before stripMultipleSpaces runs. The empty
		// check then applies to the resulting string.
		string newName = Helper.stripMultipleSpaces(this.PlayerNameInput.Trim());
		if (string.IsNullOrEmpty(newName))
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterNewNameOfPlayer, new global::System.Action(global::PanelManager.Back), Language.Common.Close, null, null, false);
		}
		else if (this._itemNameCount == 0)
		{
			// A save needs both certificate counts above zero, even when only the name or only the
			// avatar changed. The counts come from CreateControls, not from a fresh lookup.
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ImpossibleToPerformActionMissingRequiredItem, new global::System.Action(global::PanelManager.Back), Language.Common.Close, null, null, false);
		}
		else if (this._itemAvatarCount == 0)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.ImpossibleToPerformActionMissingRequiredItem, new global::System.Action(global::PanelManager.Back), Language.Common.Close, null, null, false);
		}
		else if (!Server.BasePlugin.IsWaitCommand)
		{
			// This branch runs only while Server.BasePlugin.IsWaitCommand is false; otherwise the
			// click does nothing and the panel stays open. Both sides are compared trimmed, so a
			// stored "Olaf " with the input "Olaf" sends no ChangeName.
			if (!CoreBase.Game.User.Name.Trim().Equals(newName))
			{
				CoreBase.Server.User.ChangeName(newName, false);
			}
			// If the user re-picks the avatar that was already stored, the built path is identical
			// to _oldAvatarUrl, so no ChangeAvatar request is sent.
			if (!this._newAvatarUrl.Equals(this._oldAvatarUrl))
			{
				CoreBase.Server.User.ChangeAvatar(this._newAvatarUrl, false);
			}
			// Back runs right after the requests are issued, whether or not any request was sent.
			PanelManager.Back();
		}
	}

	/// <summary>
	/// num must be a boxed int, because it is both concatenated into the path and unboxed with
	/// (int). For example, 4 gives GUI/Avatars/avatar_4 and SelectedAvatar 4. Nothing reaches the
	/// server until SaveBtnClick.
	/// </summary>
	public void AvatarClick(object num)
	{
		this._newAvatarUrl = "GUI/Avatars/avatar_" + num;
		this.MainAvatar = Resources.Load<Texture2D>(this._newAvatarUrl);
		this.SelectedAvatar = (int)num;
	}

	public override void Clean()
	{
		base.Clean();
		// Removes only the UserNameLoaded subscription, in case the block is cleaned before the
		// name arrives. The two login handlers remove their own subscriptions.
		CoreBase.Game.FacebookManager.UserNameLoaded -= new EmptyHandler(this.SuccessUserNameLoadedHandler);
	}

	public void DetailsBtnClick()
	{
		// Only shows an informational alert whose button calls PanelManager.Back; the block's
		// state is not touched.
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.RegistrationWithFacebookConnectWillBringYouExtra1000GoldAndAllowsToUseYourNameAndIconFromSocialNetwork, new global::System.Action(global::PanelManager.Back), Language.Common.Close, null, null, false);
	}

	public void FacebookConnectClick()
	{
		// The waiting sign stays visible until one of the handlers below hides it.
		Ngui.gui.Waiting.SignVisible = true;
		CoreBase.Game.FacebookManager.Login();
		// Each call adds one subscription per event, and each handler run removes one with -=.
		CoreBase.Game.FacebookManager.UserNameLoaded += new EmptyHandler(this.SuccessUserNameLoadedHandler);
		CoreBase.Game.FacebookManager.FbNotLoggedIn += new ParameterHandler<Facebook.Unity.ILoginResult>(this.UnsuccessLoginHandler);
		CoreBase.Game.FacebookManager.FbLoggedIn += new EmptyHandler(this.SuccessLoginHandler);
	}

	/// <summary>
	/// Runs on FbNotLoggedIn. It always hides the sign, but it shows the alert, reports the error
	/// and unsubscribes only if the SDK still reports no login. If the SDK reports a login, both
	/// login handlers stay subscribed.
	/// </summary>
	private void UnsuccessLoginHandler(Facebook.Unity.ILoginResult result)
	{
		Ngui.gui.Waiting.SignVisible = false;
		if (!Facebook.Unity.FB.IsLoggedIn)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, (string)Language.Message.Warnings[100], new global::System.Action(global::PanelManager.Back), Language.Common.Close, null, null, false);
			// A null or empty error text is reported as "unknown error", so the exception always
			// carries a message.
			Bugsnag.Notify(new global::System.Exception(string.IsNullOrEmpty(result.Error) ? "unknown error" : result.Error));
			// UserNameLoaded is left subscribed here; Clean removes it when the block is torn
			// down.
			CoreBase.Game.FacebookManager.FbLoggedIn -= new EmptyHandler(this.SuccessLoginHandler);
			CoreBase.Game.FacebookManager.FbNotLoggedIn -= new ParameterHandler<Facebook.Unity.ILoginResult>(this.UnsuccessLoginHandler);
		}
	}

	/// <summary>
	/// Runs on FbLoggedIn. It drops both login subscriptions and hides the sign, but keeps
	/// UserNameLoaded, so the switch to the logged-in panel waits for the name.
	/// </summary>
	private void SuccessLoginHandler()
	{
		CoreBase.Game.FacebookManager.FbLoggedIn -= new EmptyHandler(this.SuccessLoginHandler);
		CoreBase.Game.FacebookManager.FbNotLoggedIn -= new ParameterHandler<Facebook.Unity.ILoginResult>(this.UnsuccessLoginHandler);
		Ngui.gui.Waiting.SignVisible = false;
	}

	/// <summary>
	/// Final step of the connect flow. It removes its own subscription, hides the sign, calls Back,
	/// and then opens MeetPlayerFBLoggedInPanel with an empty PanelData.
	/// </summary>
	private void SuccessUserNameLoadedHandler()
	{
		CoreBase.Game.FacebookManager.UserNameLoaded -= new EmptyHandler(this.SuccessUserNameLoadedHandler);
		Ngui.gui.Waiting.SignVisible = false;
		PanelManager.Back();
		PanelManager.Instance.OpenPanel(typeof(MeetPlayerFBLoggedInPanel), new PanelData(), -1f);
	}

	/// <summary>
	/// Runs when the block is built, so every cached value below reflects the user's state at that
	/// moment.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();
		ItemData nameCertificate = DataHelper.GetUserItem(ItemType.EnterNameCertificate);
		// A missing item gives a count of 0, which SaveBtnClick treats as lacking the certificate.
		this._itemNameCount = ((nameCertificate != null) ? nameCertificate.Count : 0);
		ItemData avatarCertificate = DataHelper.GetUserItem(ItemType.EnterAvatarCertificate);
		this._itemAvatarCount = ((avatarCertificate != null) ? avatarCertificate.Count : 0);
		this.PlayerNameLabel = Language.AcquaintanceWithPlayer_Dialog.Name;
		this.SelectAvatarLabel = Language.AcquaintanceWithPlayer_Dialog.Icon;
		this.FacebookInfoLabel = Language.AcquaintanceWithPlayer_Dialog.GetValuablePrizeAndOpportunityToUseYourPhotoInGameWithFacebookConnect;
		this.DetailsBtnLabel = Language.Stronghold_Dialog.Tab_Info;
		this.SaveBtnLabel = Language.Common.Save;
		// Takes the FriendBonusCrystalAmount constant, casts it to double, formats it with 0 and
		// "," as arguments, and prefixes "+".
		this.Prize = "+" + Helper.FormatNumberWithSeparator((double)CoreBase.Game.Dictionary.Commons[CommonConstants.FriendBonusCrystalAmount].Value, 0, ",", false);
		this.PlayerNameInput = CoreBase.Game.User.Name;
		// Both paths start equal, so SaveBtnClick sends ChangeAvatar only after AvatarClick has
		// set a different path.
		this._oldAvatarUrl = (this._newAvatarUrl = CoreBase.Game.User.Avatar);
		// The stored avatar may be a resource path or a web URL. LoadUserAvatar receives the
		// bindable property rather than a texture, so it fills MainAvatar itself.
		Helper.LoadUserAvatar(this._newAvatarUrl, this.MainAvatarProperty);
		// Any string containing "http" selects 0, meaning no built-in slot. Otherwise the text
		// after the first underscore is parsed: GUI/Avatars/avatar_7 splits into
		// GUI/Avatars/avatar and 7, giving 7. This is the form AvatarClick builds.
		this.SelectedAvatar = ((this._oldAvatarUrl.IndexOf("http") >= 0) ? 0 : int.Parse(this._oldAvatarUrl.Split(new char[]
		{
			'_'
		})[1]));
		this.LoadAvatars();
	}

	/// <summary>
	/// Loads the ten built-in textures from fixed resource paths. Resources.Load returns null for a
	/// missing path, which leaves that slot empty.
	/// </summary>
	private void LoadAvatars()
	{
		this.Avatar1 = Resources.Load<Texture2D>("GUI/Avatars/avatar_1");
		this.Avatar2 = Resources.Load<Texture2D>("GUI/Avatars/avatar_2");
		this.Avatar3 = Resources.Load<Texture2D>("GUI/Avatars/avatar_3");
		this.Avatar4 = Resources.Load<Texture2D>("GUI/Avatars/avatar_4");
		this.Avatar5 = Resources.Load<Texture2D>("GUI/Avatars/avatar_5");
		this.Avatar6 = Resources.Load<Texture2D>("GUI/Avatars/avatar_6");
		this.Avatar7 = Resources.Load<Texture2D>("GUI/Avatars/avatar_7");
		this.Avatar8 = Resources.Load<Texture2D>("GUI/Avatars/avatar_8");
		this.Avatar9 = Resources.Load<Texture2D>("GUI/Avatars/avatar_9");
		this.Avatar10 = Resources.Load<Texture2D>("GUI/Avatars/avatar_10");
	}

	/// <summary>
	/// Holds the pending avatar choice, written by CreateControls and AvatarClick.
	/// </summary>
	private string _newAvatarUrl;

	/// <summary>
	/// Holds the avatar at build time. SaveBtnClick compares it with _newAvatarUrl to decide on
	/// ChangeAvatar.
	/// </summary>
	private string _oldAvatarUrl;

	/// <summary>
	/// These certificate counts are captured once in CreateControls, and a zero in either one
	/// blocks saving.
	/// </summary>
	private int _itemNameCount;

	private int _itemAvatarCount;

	/// <summary>
	/// Backing objects for the bound values. They are readonly, so the object each ...Property
	/// getter returns never changes for the life of the block.
	/// </summary>
	private readonly EZData.Property<string> _privatePlayerNameLabelProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privatePlayerNameInputProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateSelectAvatarLabelProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateFacebookInfoLabelProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privatePrizeProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateSaveBtnLabelProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateDetailsBtnLabelProperty = new EZData.Property<string>();

	private readonly EZData.Property<Texture2D> _privateAvatar1Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar2Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar3Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar4Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar5Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar6Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar7Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar8Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar9Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateAvatar10Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateMainAvatarProperty = new EZData.Property<Texture2D>();

	private readonly EZData.Property<int> _privateSelectedAvatarProperty = new EZData.Property<int>();
}
