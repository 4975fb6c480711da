/*
 * Lets the player set a display name and pick an avatar from a paged grid, optionally linking a
 * Facebook account first. CreateControls fills the labels and takes the starting name from
 * Facebook when logged in, or from the game user otherwise. It then builds the _icons list with
 * FillIcons and draws the first page with UpdateIcons. ClickLeft and ClickRight move _page one
 * column at a time, IconClick maps a visible slot back to an _icons key and previews it, and the
 * Facebook handlers rebuild everything through FBLogin. SaveClick validates the name and
 * subscribes ClosePanel to the server's NameUpdate event; ClosePanel then sends the chosen avatar
 * and leaves the panel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Server;

public class LetGetAcquaintedContent : DynamicControl 
{
    /// <summary>
    /// The ten icon slots count as five columns of two keys, so one page step moves two _icons keys
    /// and the last page is ceil(count / 2) - 5: with 11 icons that is ceil(5.5) - 5 = 1, with 10
    /// icons it is 0.
    /// </summary>
    private const int AVATARS_COLUMN_COUNT = 5;

    /// <summary>
    /// The avatar string that ClosePanel sends to the server: the Facebook avatar URL or a resource
    /// path such as GUI/Avatars/avatar_3.
    /// </summary>
    protected string _selectedIcon;
    /// <summary>
    /// Column offset of the grid: on-screen slot n shows the _icons key 2 * _page + n, and the
    /// paging methods keep it between 0 and the last page.
    /// </summary>
    private int _page;

    /// <summary>
    /// Keys run from 1 with no gaps; when a Facebook avatar URL is known it takes key 1 and pushes
    /// the ten built-in avatars to keys 2 to 11.
    /// </summary>
    protected Dictionary<int, string> _icons;
    #region Properties
	/// <summary>
	/// Each Property below backs a binding of the prefab; the plain wrapper beside it only reads or
	/// writes that Property's value.
	/// </summary>
	private readonly EZData.Property<string> _privateTypeYourLabelProperty = new EZData.Property<string>();
	public EZData.Property<string> TypeYourLabelProperty
	{
		get
		{
			return this._privateTypeYourLabelProperty;
		}
	}
	
	public string TypeYourLabel
	{
		get
		{
			return this.TypeYourLabelProperty.GetValue();
		}
		set
		{
			this.TypeYourLabelProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<string> _privatePlayerNameInputProperty = new EZData.Property<string>();
	public EZData.Property<string> PlayerNameInputProperty
	{
		get
		{
            return _privatePlayerNameInputProperty;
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

	private readonly EZData.Property<string> _privateSelectAvatarLabelProperty = new EZData.Property<string>();
	public EZData.Property<string> SelectAvatarLabelProperty
	{
		get
		{
            return _privateSelectAvatarLabelProperty;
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

	private readonly EZData.Property<string> _privateFBDescriptionProperty = new EZData.Property<string>();
	public EZData.Property<string> FBDescriptionProperty
	{
		get
		{
            return _privateFBDescriptionProperty;
		}
	}
	
	public string FBDescription
	{
		get
		{
			return this.FBDescriptionProperty.GetValue();
		}
		set
		{
			this.FBDescriptionProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<string> _privateBonusLabelProperty = new EZData.Property<string>();
	public EZData.Property<string> BonusLabelProperty
	{
		get
		{
            return _privateBonusLabelProperty;
		}
	}
	
	public string BonusLabel
	{
		get
		{
			return this.BonusLabelProperty.GetValue();
		}
		set
		{
			this.BonusLabelProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<string> _privateMoreLabelProperty = new EZData.Property<string>();
	public EZData.Property<string> MoreLabelProperty
	{
		get
		{
            return _privateMoreLabelProperty;
		}
	}
	
	public string MoreLabel
	{
		get
		{
			return this.MoreLabelProperty.GetValue();
		}
		set
		{
			this.MoreLabelProperty.SetValue(value);
		}
	}

    private readonly EZData.Property<string> _privateSaveLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> SaveLabelProperty
    {
        get
        {
            return _privateSaveLabelProperty;
        }
    }

    public string SaveLabel
    {
        get
        {
            return this.SaveLabelProperty.GetValue();
        }
        set
        {
            this.SaveLabelProperty.SetValue(value);
        }
    }


	private readonly EZData.Property<Texture2D> _privateMainAvatarProperty = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> MainAvatarProperty
	{
		get
		{
            return _privateMainAvatarProperty;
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
	/// Enable the page arrows; FillIcons, ClickLeft and ClickRight recompute them whenever the page
	/// changes.
	/// </summary>
	private readonly EZData.Property<bool> _privateIsLeftActiveProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsLeftActiveProperty
	{
		get
		{
            return _privateIsLeftActiveProperty;
		}
	}
	
	public bool IsLeftActive
	{
		get
		{
			return this.IsLeftActiveProperty.GetValue();
		}
		set
		{
			this.IsLeftActiveProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<bool> _privateIsRightActiveProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsRightActiveProperty
	{
		get
		{
	        return _privateIsRightActiveProperty;
		}
	}
	
	public bool IsRightActive
	{
		get
		{
			return this.IsRightActiveProperty.GetValue();
		}
		set
		{
			this.IsRightActiveProperty.SetValue(value);
		}
	}

	private readonly EZData.Property<bool> _privateIsFBActivatedProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsFBActivatedProperty
	{
		get
		{
	        return _privateIsFBActivatedProperty;
		}
	}
	
	public bool IsFBActivated
	{
		get
		{
			return this.IsFBActivatedProperty.GetValue();
		}
		set
		{
			this.IsFBActivatedProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Icon1 to Icon10 hold the textures of the ten visible slots, filled by UpdateIcons; a slot
	/// whose key is absent keeps the texture it had before.
	/// </summary>
	private readonly EZData.Property<Texture2D> _privateIcon1Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon1Property
	{
		get
		{
	        return _privateIcon1Property;
		}
	}
	
	public Texture2D Icon1
	{
		get
		{
			return this.Icon1Property.GetValue();
		}
		set
		{
			this.Icon1Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon2Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon2Property
	{
		get
		{
	        return _privateIcon2Property;
		}
	}
	
	public Texture2D Icon2
	{
		get
		{
			return this.Icon2Property.GetValue();
		}
		set
		{
			this.Icon2Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon3Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon3Property
	{
		get
		{
	        return _privateIcon3Property;
		}
	}
	
	public Texture2D Icon3
	{
		get
		{
			return this.Icon3Property.GetValue();
		}
		set
		{
			this.Icon3Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon4Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon4Property
	{
		get
		{
	        return _privateIcon4Property;
		}
	}
	
	public Texture2D Icon4
	{
		get
		{
			return this.Icon4Property.GetValue();
		}
		set
		{
			this.Icon4Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon5Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon5Property
	{
		get
		{
	        return _privateIcon5Property;
		}
	}
	
	public Texture2D Icon5
	{
		get
		{
			return this.Icon5Property.GetValue();
		}
		set
		{
			this.Icon5Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon6Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon6Property
	{
		get
		{
	        return _privateIcon6Property;
		}
	}
	
	public Texture2D Icon6
	{
		get
		{
			return this.Icon6Property.GetValue();
		}
		set
		{
			this.Icon6Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon7Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon7Property
	{
		get
		{
	        return _privateIcon7Property;
		}
	}
	
	public Texture2D Icon7
	{
		get
		{
			return this.Icon7Property.GetValue();
		}
		set
		{
			this.Icon7Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon8Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon8Property
	{
		get
		{
	        return _privateIcon8Property;
		}
	}
	
	public Texture2D Icon8
	{
		get
		{
			return this.Icon8Property.GetValue();
		}
		set
		{
			this.Icon8Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon9Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon9Property
	{
		get
		{
	        return _privateIcon9Property;
		}
	}
	
	public Texture2D Icon9
	{
		get
		{
			return this.Icon9Property.GetValue();
		}
		set
		{
			this.Icon9Property.SetValue(value);
		}
	}

	private readonly EZData.Property<Texture2D> _privateIcon10Property = new EZData.Property<Texture2D>();
	public EZData.Property<Texture2D> Icon10Property
	{
		get
		{
	        return _privateIcon10Property;
		}
	}
	
	public Texture2D Icon10
	{
		get
		{
			return this.Icon10Property.GetValue();
		}
		set
		{
			this.Icon10Property.SetValue(value);
		}
	}

	/// <summary>
	/// Number of the highlighted slot on the current page, not an _icons key; page moves shift it
	/// by two so it follows the same icon, and it can leave 1..10 when that icon scrolls out of
	/// view.
	/// </summary>
	private readonly EZData.Property<int> _privateSelectedAvatarProperty = new EZData.Property<int>();
	public EZData.Property<int> SelectedAvatarProperty
	{
		get
		{
	        return _privateSelectedAvatarProperty;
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
	/// True only when the key for slot ten of the current page exists (see UpdateIcons).
	/// </summary>
	private readonly EZData.Property<bool> _privateIconVisibilityProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IconVisibilityProperty
	{
		get
		{
	        return _privateIconVisibilityProperty;
		}
	}
	
	public bool IconVisibility
	{
		get
		{
			return this.IconVisibilityProperty.GetValue();
		}
		set
		{
			this.IconVisibilityProperty.SetValue(value);
		}
	}

	#endregion

	public LetGetAcquaintedContent() : base("LetGetAcquainted/LetGetAcquainted")
	{
	}
    
    #region Overrides of DynamicControl

    /// <summary>
    /// Drops all three subscriptions before the base cleanup so no Facebook or server event reaches
    /// this panel afterwards.
    /// </summary>
    public override void Clean()
    {
        CoreBase.Game.FacebookManager.FbConnected -= SuccessLoginHandler;
        CoreBase.Game.FacebookManager.FbNotLoggedIn -= UnsuccessLoginHandler;
        CoreBase.Server.User.NameUpdate -= ClosePanel;

        base.Clean();
    }

    protected override void CreateControls()
    {
        base.CreateControls();
	    TypeYourLabel = Language.Stronghold_Dialog.Connected_Win_Name_ChangeName;
        SelectAvatarLabel = Language.Common.ChangeIcon;
        // The bonus comes from the FacebookLoginGold entry of the common dictionary, shown with a
        // leading plus and formatted by Helper.FormatNumberWithSeparator.
        BonusLabel = "+" + Helper.FormatNumberWithSeparator((double) CoreBase.Game.Dictionary.Commons[CommonConstants.FacebookLoginGold].Value);
        MoreLabel = Language.Stronghold_Dialog.Tab_Info;
        SaveLabel = Language.Common.Save;

        PlayerNameInputProperty.OnChange += delegate { NameInputHandler(); };

        // The starting name and description depend on the Facebook login state at the moment the
        // controls are built.
        IsFBActivated = FB.IsLoggedIn;
        if (FB.IsLoggedIn)
        {
            PlayerNameInput = CoreBase.Game.FacebookManager.UserName;
            FBDescription = Language.AcquaintanceWithPlayer_Dialog.YouSuccessfullyLoggedInFacebookAndActivatedFacebookConnectOpportunities;
        }
        else
        {
            PlayerNameInput = CoreBase.Game.User.Name;
            FBDescription = Language.AcquaintanceWithPlayer_Dialog.GetValuablePrizeAndOpportunityToUseYourPhotoInGameWithFacebookConnect;
        }

        // A non-empty Facebook avatar URL wins over the stored avatar; this preview is then
        // replaced, because FillIcons ends by selecting slot 1 and loading _icons[1].
        _selectedIcon = CoreBase.Game.FacebookManager.UserAvatarURL != string.Empty ? CoreBase.Game.FacebookManager.UserAvatarURL : CoreBase.Game.User.Avatar;
        Helper.LoadUserAvatar(_selectedIcon, MainAvatarProperty);

        // FillIcons must run before UpdateIcons, which reads _icons and _page.
        FillIcons();
        UpdateIcons();
    }

    protected void NameInputHandler()
    {
    }

    #endregion

    /// <summary>
    /// Moves one column towards key 1. At page 0 the decrement is undone and SelectedAvatar is left
    /// alone; otherwise the slot number grows by two so the highlight stays on the same icon, e.g.
    /// slot 3 on page 1 (key 5) becomes slot 5 on page 0 (key 5).
    /// </summary>
    public void ClickLeft()
    {
        _page--;
        if (_page < 0)
        {
            _page = 0;
        }
        else
        {
            SelectedAvatar += 2;
        }

        UpdateIcons();

        IsLeftActive = _page > 0;
        IsRightActive = _page < (int)Math.Ceiling(0.5*_icons.Count) - AVATARS_COLUMN_COUNT;
    }

    /// <summary>
    /// Mirror of ClickLeft: the page is clamped to ceil(count / 2) - 5, and only a real move lowers
    /// SelectedAvatar by two. With 10 icons the limit is 0, so the click only redraws the same
    /// page.
    /// </summary>
    public void ClickRight()
    {
        _page++;
        if (_page > (int)Math.Ceiling(0.5*_icons.Count) - AVATARS_COLUMN_COUNT)
        {
            _page = (int)Math.Ceiling(0.5 * _icons.Count) - AVATARS_COLUMN_COUNT;
        }
        else
        {
            SelectedAvatar -= 2;
        }

        UpdateIcons();

        IsLeftActive = _page > 0;
        IsRightActive = _page < (int)Math.Ceiling(0.5 * _icons.Count) - AVATARS_COLUMN_COUNT;
    }

    /// <summary>
    /// Plays the click sound and shows an information alert whose single button returns through
    /// PanelManager.Back.
    /// </summary>
    public void MoreClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", String.Empty);
        PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.RegistrationWithFacebookConnectWillBringYouExtra1000GoldAndAllowsToUseYourNameAndIconFromSocialNetwork, PanelManager.Back, Language.Common.Close);
    }

    /// <summary>
    /// Does nothing when already logged in; otherwise shows the waiting sign, which
    /// FacebookLinkHandler hides again when the link attempt reports back.
    /// </summary>
    public void FBClick()
    {
        if (FB.IsLoggedIn) return;
        SoundManager.Instance.PlaySoundByName("click_base", String.Empty);

        Ngui.gui.Waiting.SignVisible = true;
        CoreBase.Game.SocialManager.Link(CoreBase.Game.SocialManager.Facebook, FacebookLinkHandler);
    }

    /// <summary>
    /// Only a successful link refreshes the panel; on failure it keeps its current state.
    /// </summary>
    private void FacebookLinkHandler(bool success)
    {
        Ngui.gui.Waiting.SignVisible = false;

        if (success) FBLogin();
    }


    /// <summary>
    /// num is a boxed slot number from the UI (FillIcons passes an int), and 2 * _page + num must
    /// be an existing _icons key or the dictionary lookup throws; e.g. page 1, slot 4 gives key 6.
    /// Both branches of the conditional yield the string stored under that key.
    /// </summary>
    public void IconClick(object num)
    {
        SelectedAvatar = (int)num;

        _selectedIcon = FB.IsLoggedIn && CoreBase.Game.FacebookManager.UserAvatarURL == _icons[2*_page + (int)num]
                                ? CoreBase.Game.FacebookManager.UserAvatarURL
                                : _icons[2*_page + (int)num];

        Helper.LoadUserAvatar(_selectedIcon, MainAvatarProperty);
    }

    /// <summary>
    /// Hides the waiting sign and stops if Facebook reports a login after all. Otherwise it shows
    /// the Warnings[100] text, reports the login error to Bugsnag ("unknown error" when it is
    /// empty) and drops both login subscriptions.
    /// </summary>
    private void UnsuccessLoginHandler(ILoginResult result)
    {
        Ngui.gui.Waiting.SignVisible = false;
        if (FB.IsLoggedIn) return;

        PanelManager.OpenAlertDialog(Language.Message.Attention, (string) Language.Message.Warnings[100], PanelManager.Back, Language.Common.Close);

        Bugsnag.Notify(new Exception(string.IsNullOrEmpty(result.Error) ? "unknown error" : result.Error));
        CoreBase.Game.FacebookManager.FbConnected -= SuccessLoginHandler;
        CoreBase.Game.FacebookManager.FbNotLoggedIn -= UnsuccessLoginHandler;
    }

    /// <summary>
    /// Unsubscribes before anything else so this pair of handlers acts once per subscription;
    /// FBLogin runs only if the SDK really reports a login.
    /// </summary>
    private void SuccessLoginHandler()
    {
        CoreBase.Game.FacebookManager.FbConnected -= SuccessLoginHandler;
        CoreBase.Game.FacebookManager.FbNotLoggedIn -= UnsuccessLoginHandler;

        Ngui.gui.Waiting.SignVisible = false;
        if (!FB.IsLoggedIn) return;

        FBLogin();
    }

    /// <summary>
    /// Reapplies the logged-in state: Facebook name and avatar, a rebuilt _icons list that now can
    /// hold the Facebook avatar at key 1 with the page reset to 0, then an update of ParentPanel.
    /// </summary>
    private void FBLogin()
    {
        IsFBActivated = FB.IsLoggedIn;
        FBDescription = Language.AcquaintanceWithPlayer_Dialog.YouSuccessfullyLoggedInFacebookAndActivatedFacebookConnectOpportunities;
        PlayerNameInput = CoreBase.Game.FacebookManager.UserName;

        _selectedIcon = CoreBase.Game.FacebookManager.UserAvatarURL != string.Empty ? CoreBase.Game.FacebookManager.UserAvatarURL : CoreBase.Game.User.Avatar;
        Helper.LoadUserAvatar(_selectedIcon, MainAvatarProperty);

        FillIcons();
        UpdateIcons();

        ParentPanel.Update();
    }

    /// <summary>
    /// Removing ClosePanel first keeps repeated clicks from subscribing it twice. The name is
    /// trimmed and passed through Helper.stripMultipleSpaces before the checks, so "  abc  " is
    /// checked as "abc".
    /// </summary>
    public void SaveClick()
    {
        CoreBase.Server.User.NameUpdate -= ClosePanel;

        var newName = PlayerNameInput.Trim();
        newName = Helper.stripMultipleSpaces(newName);

        if (string.IsNullOrEmpty(newName))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterNewNameOfPlayer, PanelManager.Back, Language.Common.Close);
            return;
        }

        if (!CorrectName(newName)) return;

        // While the server plugin waits on a command, the click is ignored without any message.
        if (Server.BasePlugin.IsWaitCommand) return;

        // ClosePanel is subscribed before the request so it runs when the server reports the name
        // update; an unchanged name (compared case-sensitively) skips the request and closes at
        // once.
        CoreBase.Server.User.NameUpdate += ClosePanel;
        if (!CoreBase.Game.User.Name.Equals(newName)) CoreBase.Server.User.ChangeName(newName);
        else ClosePanel(CoreBase.Game.User.Name);
    }

    /// <summary>
    /// Sends the avatar only if it differs from the stored one, unsubscribes so later NameUpdate
    /// events do not trigger another Back, then leaves the panel; the name argument is not read.
    /// </summary>
    private void ClosePanel(string name)
    {
        if (!_selectedIcon.Equals(CoreBase.Game.User.Avatar))
            CoreBase.Server.User.ChangeAvatar(_selectedIcon, false);

        CoreBase.Server.User.NameUpdate -= ClosePanel;

        PanelManager.Back();
    }
    
    /// <summary>
    /// Rebuilds _icons from scratch and resets the view: page 0, left arrow off, right arrow on
    /// only when 0.5 * count - 5 &gt; 0 (11 icons give 0.5, on; 10 give 0, off), and slot 1
    /// selected through IconClick so _selectedIcon and the main avatar become _icons[1].
    /// </summary>
    private void FillIcons()
    {
        _page = 0;

        if (_icons != null)
        {
            _icons.Clear();
            _icons = null;
        }

        _icons = new Dictionary<int, string>();
        int count = 0;
        if (CoreBase.Game.FacebookManager.UserAvatarURL != string.Empty)
            _icons.Add(++count, CoreBase.Game.FacebookManager.UserAvatarURL);

        _icons.Add(++count, "GUI/Avatars/avatar_1");
        _icons.Add(++count, "GUI/Avatars/avatar_2");
        _icons.Add(++count, "GUI/Avatars/avatar_3");
        _icons.Add(++count, "GUI/Avatars/avatar_4");
        _icons.Add(++count, "GUI/Avatars/avatar_5");
        _icons.Add(++count, "GUI/Avatars/avatar_6");
        _icons.Add(++count, "GUI/Avatars/avatar_7");
        _icons.Add(++count, "GUI/Avatars/avatar_8");
        _icons.Add(++count, "GUI/Avatars/avatar_9");
        _icons.Add(++count, "GUI/Avatars/avatar_10");

        IsLeftActive = false;
        IsRightActive = 0.5 * count - AVATARS_COLUMN_COUNT > 0;
        SelectedAvatar = 1;

        IconClick(SelectedAvatar);
    }

    /// <summary>
    /// Slot n shows key 2 * _page + n. With 11 icons on page 1 the keys are 3 to 12; key 12 is
    /// absent, so slot ten is not reloaded and IconVisibility turns false.
    /// </summary>
    protected virtual void UpdateIcons()
    {
        TryToLoadAvatar(2*_page + 1, Icon1Property);
        TryToLoadAvatar(2 * _page + 2, Icon2Property);
        TryToLoadAvatar(2 * _page + 3, Icon3Property);
        TryToLoadAvatar(2 * _page + 4, Icon4Property);
        TryToLoadAvatar(2 * _page + 5, Icon5Property);
        TryToLoadAvatar(2 * _page + 6, Icon6Property);
        TryToLoadAvatar(2 * _page + 7, Icon7Property);
        TryToLoadAvatar(2 * _page + 8, Icon8Property);
        TryToLoadAvatar(2 * _page + 9, Icon9Property);
        TryToLoadAvatar(2 * _page + 10, Icon10Property);

        IconVisibility = _icons.ContainsKey(2 * _page + AVATARS_COLUMN_COUNT * 2);
    }

    /// <summary>
    /// Ids without an icon are skipped and the target property is left as it is.
    /// </summary>
    private void TryToLoadAvatar(int id, EZData.Property<Texture2D> property)
    {
        if (_icons.ContainsKey(id)) Helper.LoadUserAvatar(_icons[id], property);
    }

    /// <summary>
    /// Rejects names shorter than 3 or longer than 20 characters, e.g. "ab" (2) or a 21-character
    /// name; both show the same at-least-3-symbols alert. The empty check repeats the one in
    /// SaveClick.
    /// </summary>
    private static bool CorrectName(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterNewNameOfPlayer, PanelManager.Back, Language.Common.Close);
            return false;
        }

        if (input.Length < 3 || input.Length > 20)
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouHaveToEnterAtLeast3Symbols, PanelManager.Back, Language.Common.Close);
            return false;
        }

        return true;
    }
}
