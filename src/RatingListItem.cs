/*
 * Base row for rating lists, with bindable fields for nickname, info text, rating, place,
 * top-three and selection flags, a press effect, and either an alliance crest or a user avatar.
 * Images wait until the row is first shown: SetContentVisible finds the "Content" child, toggles
 * it, and on its first showing calls the virtual SetImages, which subclasses extend. Tapping
 * through works by request and reply: ShowUserStatistics and ShowAlliancePanel subscribe handlers
 * to server events. Each handler unsubscribes itself and opens the matching enemy panel. Clean
 * removes both handlers in case a reply never arrived.
 */
using UnityEngine;
using Data;
using static Language;
using Helper = Client.Utils.Helper;

public class RatingListItem : ControlWithAvatar
{
    /// <summary>
    /// Cached "Content" child transform, looked up by SetContentVisible.
    /// </summary>
    private Transform _content;

    /// <summary>
    /// Protected, so only subclasses create rows, each passing its own prefab.
    /// </summary>
    protected RatingListItem(string prefab)
        : base(prefab)
    {
    }

    private readonly EZData.Property<string> _privateNicknameProperty = new EZData.Property<string>();
    public EZData.Property<string> NicknameProperty
    {
        get
        {
            return this._privateNicknameProperty;
        }
    }

    public string Nickname
    {
        get
        {
            return this.NicknameProperty.GetValue();
        }
        set
        {
            this.NicknameProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateInformationProperty = new EZData.Property<string>();
    public EZData.Property<string> InformationProperty
    {
        get
        {
            return this._privateInformationProperty;
        }
    }

    public string Information
    {
        get
        {
            return this.InformationProperty.GetValue();
        }
        set
        {
            this.InformationProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateRatingProperty = new EZData.Property<string>();
    public EZData.Property<string> RatingProperty
    {
        get
        {
            return this._privateRatingProperty;
        }
    }

    public string Rating
    {
        get
        {
            return this.RatingProperty.GetValue();
        }
        set
        {
            this.RatingProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privatePlaceValueProperty = new EZData.Property<string>();
    public EZData.Property<string> PlaceValueProperty
    {
        get
        {
            return this._privatePlaceValueProperty;
        }
    }

    public string PlaceValue
    {
        get
        {
            return this.PlaceValueProperty.GetValue();
        }
        set
        {
            this.PlaceValueProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<bool> _privateTop3Property = new EZData.Property<bool>();
    public EZData.Property<bool> Top3Property
    {
        get
        {
            return this._privateTop3Property;
        }
    }

    public bool Top3
    {
        get
        {
            return this.Top3Property.GetValue();
        }
        set
        {
            this.Top3Property.SetValue(value);
        }
    }

    private readonly EZData.Property<bool> _privateSelectedProperty = new EZData.Property<bool>();
    public EZData.Property<bool> SelectedProperty
    {
        get
        {
            return this._privateSelectedProperty;
        }
    }

    public bool Selected
    {
        get
        {
            return this.SelectedProperty.GetValue();
        }
        set
        {
            this.SelectedProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get
        {
            return this._privateClickEffectEnableProperty;
        }
    }

    public bool ClickEffectEnable
    {
        get
        {
            return this.ClickEffectEnableProperty.GetValue();
        }
        set
        {
            this.ClickEffectEnableProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<Texture2D> _privateFormTextureProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> FormTextureProperty
    {
        get
        {
            return this._privateFormTextureProperty;
        }
    }

    public Texture2D FormTexture
    {
        get
        {
            return this.FormTextureProperty.GetValue();
        }
        set
        {
            this.FormTextureProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<Texture2D> _privateIconTextureProperty = new EZData.Property<Texture2D>();
    public EZData.Property<Texture2D> IconTextureProperty
    {
        get
        {
            return this._privateIconTextureProperty;
        }
    }

    public Texture2D IconTexture
    {
        get
        {
            return this.IconTextureProperty.GetValue();
        }
        set
        {
            this.IconTextureProperty.SetValue(value);
        }
    }

    /// <summary>
    /// InitGerb clears this and InitAvatar sets it, so a row shows either a crest or an avatar.
    /// </summary>
    private readonly EZData.Property<bool> _privateAvatarVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> AvatarVisibleProperty
    {
        get
        {
            return this._privateAvatarVisibleProperty;
        }
    }

    public bool AvatarVisible
    {
        get
        {
            return this.AvatarVisibleProperty.GetValue();
        }
        set
        {
            this.AvatarVisibleProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Empty hook; subclasses decide what tapping the info button opens.
    /// </summary>
    public virtual void ShowInfoClick()
    {
    }

    public void PressStart()
    {
        this.ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        this.ClickEffectEnable = false;
    }

    public override void Clean()
    {
        base.Clean();
        // Removing a handler that was never added does nothing, so this is harmless when no
        // request is pending.
        CoreBase.Game.EnemyManager.StatisticReceived -= new ParameterHandler<Data.UserStatistic>(this.UserStatisticReceivedHandler);
        CoreBase.Server.Alliance.AllianceInfo -= new ParameterHandler<Data.AllianceData>(this.EnemyAllianceInfoHandler);
    }

    /// <summary>
    /// Parses a crest string of four semicolon-separated ids in the order tag, form, color,
    /// animation. The avatar is hidden first, so a string without exactly four parts or with any
    /// empty part leaves the row with neither image.
    /// </summary>
    protected void InitGerb(AllianceData alliance)
    {
        this.AvatarVisible = false;
        var arr = alliance.Gerb.Split(';');
        if (arr.Length != 4)
        {
            return;
        }

        string tagId = arr[0];
        string formId = arr[1];
        string colorId = arr[2];
        string animationDataId = arr[3];
        if (tagId.Length <= 0 || formId.Length <= 0 || colorId.Length <= 0 || animationDataId.Length <= 0)
        {
            return;
        }

        // Ids are shifted by one when indexing the dictionaries: a tag id of "3" reads crest icon
        // entry 4. A non-numeric part makes Convert.ToInt32 throw.
        var icon = CoreBase.Game.Dictionary.AllianceCrestsIcons[System.Convert.ToInt32(tagId) + 1];
        string iconPath = icon.AssetId;
        this.SetImage(this.IconTextureProperty, iconPath, false);

        var colorDef = CoreBase.Game.Dictionary.AllianceCrestsColors[System.Convert.ToInt32(colorId) + 1];
        // The form list belongs to the chosen color, so the form is looked up inside that color
        // entry, again with the id plus one.
        var color = (CrestColor)colorDef;
        var form = color.Forms[System.Convert.ToInt32(formId) + 1];
        string formPath = form.AssetId;
        this.SetImage(this.FormTextureProperty, formPath, false);
    }

    /// <summary>
    /// Marks the avatar visible before the base loads it, undoing the hiding done by InitGerb.
    /// </summary>
    protected override void InitAvatar(string avatarUrl)
    {
        this.AvatarVisible = true;
        base.InitAvatar(avatarUrl);
    }

    public void SetContentVisible(bool visible)
    {
        // Does nothing while the Unity instance is missing or has no "Content" child; the lookup
        // repeats on each call until it succeeds.
        if (!Instance)
        {
            return;
        }

        if (!_content)
        {
            this._content = Instance.transform.Find("Content");
        }

        if (!_content)
        {
            return;
        }

        this._content.gameObject.SetActive(visible);
        // Only the first showing loads images. The flag is cleared in the base SetImages, so an
        // override that skips the base reloads images on every showing.
        if (visible && this._firstTimeContentVisible)
        {
            this.SetImages();
        }
    }

    private bool _firstTimeContentVisible = true;

    protected virtual void SetImages()
    {
        _firstTimeContentVisible = false;
    }

    protected void ShowUserStatistics(int userId)
    {
        // Removing before adding keeps at most one subscription, so repeated taps do not open the
        // panel several times for one reply.
        CoreBase.Game.EnemyManager.StatisticReceived -= new ParameterHandler<Data.UserStatistic>(this.UserStatisticReceivedHandler);
        CoreBase.Game.EnemyManager.StatisticReceived += new ParameterHandler<Data.UserStatistic>(this.UserStatisticReceivedHandler);
        CoreBase.Game.EnemyManager.RequestStatistic(userId);
    }

    protected void ShowAlliancePanel(int allianceId)
    {
        CoreBase.Server.Alliance.AllianceInfo += new ParameterHandler<Data.AllianceData>(this.EnemyAllianceInfoHandler);
        CoreBase.Game.AllianceManager.GetAllianceInfo(allianceId);
    }

    private void UserStatisticReceivedHandler(Data.UserStatistic user)
    {
        // Unsubscribes first so later replies are ignored, then opens the enemy player panel with
        // the statistics under "user".
        CoreBase.Game.EnemyManager.StatisticReceived -= new ParameterHandler<Data.UserStatistic>(this.UserStatisticReceivedHandler);

        PanelData data = new PanelData();
        data.Set("user", user);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
    }

    private void EnemyAllianceInfoHandler(Data.AllianceData alliance)
    {
        // Reacts to the next alliance-info reply and removes itself, then opens the alliance panel
        // with both the id and the data.
        CoreBase.Server.Alliance.AllianceInfo -= new ParameterHandler<Data.AllianceData>(this.EnemyAllianceInfoHandler);

        var data = new PanelData();
        data.Set("allianceId", alliance.Id);
        data.Set("alliance", alliance);
        PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), data);
        SoundManager.Instance.PlaySoundByName("alliance", string.Empty);
    }
}
