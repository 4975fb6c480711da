/*
 * Profile header that shows the user name, avatar, power and time in game, plus labels for the
 * change name, change avatar and delete profile buttons. CreateControls sets every field once and
 * subscribes to UserChanged, which later refreshes only the name and avatar; Clean removes that
 * subscription. Power and time in game stay as first shown. Each click handler plays the
 * "click_base" sound before opening its panel or deleting the profile.
 */
using EZData;
using UnityEngine;
using Data;
using Braredex.Vikings.Server.API;

public class ProfileInfoBlock : DynamicControl
{
    /// <summary>
    /// Statistics given at construction. Only the ActiveTime value is read, in CreateControls.
    /// </summary>
    private readonly UserStatistic _userStatistics;
    private readonly Property<string> _privateUserNameProperty = new Property<string>();
    private readonly Property<string> _privatePowerLabelProperty = new Property<string>();
    private readonly Property<string> _privateDaysInGameLabelProperty = new Property<string>();
    private readonly Property<string> _privatePowerProperty = new Property<string>();
    private readonly Property<string> _privateDaysInGameProperty = new Property<string>();
    private readonly Property<string> _privateChangeNameLabelProperty = new Property<string>();
    private readonly Property<string> _privateChangeAvatarLabelProperty = new Property<string>();
    private readonly Property<string> _privateDeleteProfileLabelProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

    #region Constructor
    public ProfileInfoBlock(UserStatistic userStatistic, string prefab = null)
		: base(!string.IsNullOrEmpty(prefab) ? prefab : "BuildingsPanel/Castle/ProfileUserName")
    {
	    _userStatistics = userStatistic;
    }
    #endregion Constructor 

    #region Properies
    public Property<string> UserNameProperty { get { return _privateUserNameProperty; } }
    public string UserName
    {
        get { return UserNameProperty.GetValue(); }
        set { UserNameProperty.SetValue(value); }
    }

    public Property <string> PowerLabelProperty { get { return _privatePowerLabelProperty; } }
    public string PowerLabel
    {
        get { return PowerLabelProperty.GetValue(); }
        set { PowerLabelProperty.SetValue(value); }
    }

	public Property<string> DaysInGameLabelProperty { get { return _privateDaysInGameLabelProperty; } }
	public string DaysInGameLabel
    {
        get { return DaysInGameLabelProperty.GetValue(); }
        set { DaysInGameLabelProperty.SetValue(value); }
    }

	public Property<string> PowerProperty { get { return _privatePowerProperty; } }
	public string Power
    {
        get { return PowerProperty.GetValue(); }
        set { PowerProperty.SetValue(value); }
    }

	public Property<string> DaysInGameProperty { get { return _privateDaysInGameProperty; } }
	public string DaysInGame
    {
        get { return DaysInGameProperty.GetValue(); }
        set { DaysInGameProperty.SetValue(value); }
    }

	public Property<string> ChangeNameLabelProperty { get { return _privateChangeNameLabelProperty; } }
	public string ChangeNameLabel
    {
        get { return ChangeNameLabelProperty.GetValue(); }
        set { ChangeNameLabelProperty.SetValue(value); }
    }

	public Property<string> ChangeAvatarLabelProperty { get { return _privateChangeAvatarLabelProperty; } }
	public string ChangeAvatarLabel
    {
        get { return ChangeAvatarLabelProperty.GetValue(); }
        set { ChangeAvatarLabelProperty.SetValue(value); }
    }

	public Property<string> DeleteProfileLabelProperty { get { return _privateDeleteProfileLabelProperty; } }
	public string DeleteProfileLabel
    {
        get { return DeleteProfileLabelProperty.GetValue(); }
        set { DeleteProfileLabelProperty.SetValue(value); }
    }

    public Property<Texture2D> ImageProperty { get { return _privateImageProperty; } }
	public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }
    #endregion Properties

    #region Methods
	public void ClickChangeName()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		// The name and avatar panels open with empty panel data. Any resulting change comes back
		// through UserChanged.
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<ChangePlayerNamePanel>(), new PanelData(), -1f);
	}

	public void ClickChangeAvatar()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<ChangePlayerAvatarPanel>(), new PanelData(), -1f);	
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.UserManager.UserChanged -= UserChangedHandler;
	}
    
    public void ClickDeleteProfile()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        // Plays the click sound, then hands deletion to PanelManager.DeleteUserProfile with
        // argument 0.
        PanelManager.DeleteUserProfile(0);
	}

    protected override void CreateControls()
	{
        base.CreateControls();
		// The avatar is loaded into ImageProperty by Helper.LoadUserAvatar, not assigned to Image
		// here.
		SetUserAvatar();
		UserName = CoreBase.Game.User.Name;
		PowerLabel = Language.Stronghold_Dialog.Power + ":";
		Power = Helper.FormatNumberWithSeparator(CoreBase.Game.User.Power, 0, ",");
		DaysInGameLabel = Language.Stronghold_Dialog.DaysInGame;
		// Adds the stored ActiveTime to Unity's seconds since application start: a stored 3600
		// with the app running 120 s gives 3720 seconds, formatted with a space separator.
		DaysInGame = Helper.SecondsToString(_userStatistics.Statistics[StatisticType.ActiveTime] + Time.realtimeSinceStartup, " ");
        ChangeNameLabel = Language.Stronghold_Dialog.Connected_Win_Name_ChangeName;
        ChangeAvatarLabel = Language.Common.ChangeIcon;
        DeleteProfileLabel = Language.Common.DeleteProfile;
		// Subscribes last, after the fields are set. Clean removes this subscription.
		CoreBase.Game.UserManager.UserChanged += UserChangedHandler;
	}

	private void SetUserAvatar()
	{
		Helper.LoadUserAvatar(CoreBase.Game.User.Avatar, ImageProperty);
	}

	/// <summary>
	/// Refreshes only the name and avatar. Power and time in game are not recalculated.
	/// </summary>
	private void UserChangedHandler()
	{
		UserName = CoreBase.Game.User.Name;
		SetUserAvatar();
	}
	#endregion Methods
}
