/*
 * Shows a clan card in a mail: crest, tagged name, leader, power, member count and language, and
 * opens the clan panel on click. CreateControls fills the card from the mail's alliance data. It
 * then requests fresh info with error 1037 added to WarningsToIgnore and with both an error
 * handler and an info handler subscribed. Whichever answer comes first unsubscribes both handlers,
 * removes the ignore entry, writes "AllianceNotExists" into Data, moves the info area to a
 * position from the overridable getters and updates Parent. InfoBtnClick reuses the same
 * AllianceInfo event through a separate one-shot handler to open EnemyAlliancePanel.
 */
using System.Collections.Generic;
using EZData;
using UnityEngine;

public class AllianceInfoSystemMailControl : SystemCommonBlock
{
    private readonly Property<string> _privateAllianceNameProperty = new Property<string>();

    private readonly Property<string> _privateAllianceDescriptionProperty = new Property<string>();

    private readonly Property<string> _privateLeaderNameProperty = new Property<string>();

    private readonly Property<string> _privateMightValueProperty = new Property<string>();

    private readonly Property<string> _privateMembersCountProperty = new Property<string>();

    private readonly Property<Texture2D> _privateIconTextureProperty = new Property<Texture2D>();

    private readonly Property<Texture2D> _privateFormTextureProperty = new Property<Texture2D>();

    private readonly Property<bool> _privateEffectVisibleProperty = new Property<bool>();

    private readonly Property<bool> _privateClanIsEmptyProperty = new Property<bool>();

    private readonly Property<string> _privateClanNotExistsTextProperty = new Property<string>();

    private readonly Property<string> _privatevLanguageTextProperty = new Property<string>();

    private readonly Property<string> _privateLanguageIcon = new Property<string>();

    /// <summary>
    /// Local position of the info area. It changes only when the info reply or error 1037 arrives.
    /// </summary>
    private readonly Property<Vector3> _privateInfoPositionProperty = new Property<Vector3>();

    private bool _infoRequestPending;

    public Property<string> AllianceNameProperty
    {
        get
        {
            return _privateAllianceNameProperty;
        }
    }

    public string AllianceName
    {
        get
        {
            return _privateAllianceNameProperty.GetValue();
        }
        set
        {
            _privateAllianceNameProperty.SetValue(value);
        }
    }

    public Property<string> AllianceDescriptionProperty
    {
        get
        {
            return _privateAllianceDescriptionProperty;
        }
    }

    public string AllianceDescription
    {
        get
        {
            return _privateAllianceDescriptionProperty.GetValue();
        }
        set
        {
            _privateAllianceDescriptionProperty.SetValue(value);
        }
    }

    public Property<string> LeaderNameProperty
    {
        get
        {
            return _privateLeaderNameProperty;
        }
    }

    public string LeaderName
    {
        get
        {
            return _privateLeaderNameProperty.GetValue();
        }
        set
        {
            _privateLeaderNameProperty.SetValue(value);
        }
    }

    public Property<string> MightValueProperty
    {
        get
        {
            return _privateMightValueProperty;
        }
    }

    public string MightValue
    {
        get
        {
            return _privateMightValueProperty.GetValue();
        }
        set
        {
            _privateMightValueProperty.SetValue(value);
        }
    }

    public Property<string> MembersCountProperty
    {
        get
        {
            return _privateMembersCountProperty;
        }
    }

    public string MembersCount
    {
        get
        {
            return _privateMembersCountProperty.GetValue();
        }
        set
        {
            _privateMembersCountProperty.SetValue(value);
        }
    }

    public Property<Texture2D> IconTextureProperty
    {
        get
        {
            return _privateIconTextureProperty;
        }
    }

    public Texture2D IconTexture
    {
        get
        {
            return _privateIconTextureProperty.GetValue();
        }
        set
        {
            _privateIconTextureProperty.SetValue(value);
        }
    }

    public Property<Texture2D> FormTextureProperty
    {
        get
        {
            return _privateFormTextureProperty;
        }
    }

    public Texture2D FormTexture
    {
        get
        {
            return _privateFormTextureProperty.GetValue();
        }
        set
        {
            _privateFormTextureProperty.SetValue(value);
        }
    }

    public Property<bool> EffectVisibleProperty
    {
        get
        {
            return _privateEffectVisibleProperty;
        }
    }

    public bool EffectVisible
    {
        get
        {
            return _privateEffectVisibleProperty.GetValue();
        }
        set
        {
            _privateEffectVisibleProperty.SetValue(value);
        }
    }

    public Property<bool> ClanIsEmptyProperty
    {
        get
        {
            return _privateClanIsEmptyProperty;
        }
    }

    public bool ClanIsEmpty
    {
        get
        {
            return _privateClanIsEmptyProperty.GetValue();
        }
        set
        {
            _privateClanIsEmptyProperty.SetValue(value);
        }
    }

    public Property<string> ClanNotExistsTextProperty
    {
        get
        {
            return _privateClanNotExistsTextProperty;
        }
    }

    public string ClanNotExistsText
    {
        get
        {
            return _privateClanNotExistsTextProperty.GetValue();
        }
        set
        {
            _privateClanNotExistsTextProperty.SetValue(value);
        }
    }

    public Property<string> LanguageTextProperty
    {
        get
        {
            return _privatevLanguageTextProperty;
        }
    }

    public string LanguageText
    {
        get
        {
            return _privatevLanguageTextProperty.GetValue();
        }
        set
        {
            _privatevLanguageTextProperty.SetValue(value);
        }
    }

    public Property<string> LanguageIconProperty
    {
        get
        {
            return _privateLanguageIcon;
        }
    }

    public string LanguageIcon
    {
        get
        {
            return _privateLanguageIcon.GetValue();
        }
        set
        {
            _privateLanguageIcon.SetValue(value);
        }
    }

    public Property<Vector3> InfoPositionProperty
    {
        get
        {
            return _privateInfoPositionProperty;
        }
    }

    public Vector3 InfoPosition
    {
        get
        {
            return _privateInfoPositionProperty.GetValue();
        }
        set
        {
            _privateInfoPositionProperty.SetValue(value);
        }
    }

    public AllianceInfoSystemMailControl() : base("AllianceInfoBlock")
    {
    }

    /// <summary>
    /// Maps a language code to a sprite name through LanguageInitializer. Subclasses may override
    /// it to choose other icons.
    /// </summary>
    protected virtual void SetLanguageIcon(string icon)
    {
        LanguageIcon = LanguageInitializer.getLanguageIcons(icon);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // The crest is loaded only when Gerb is non-empty. LoadArms also requires exactly four
        // parts.
        if (!string.IsNullOrEmpty(base.Alliance.Gerb))
        {
            LoadArms();
        }
        AllianceName = "[" + base.Alliance.Tag + "] " + base.Alliance.Name;
        LeaderName = DataHelper.GetUserName(base.Alliance.Leader);
        // Power is formatted with zero decimals and "," as the separator.
        MightValue = Helper.FormatNumberWithSeparator(base.Alliance.Power, 0, ",");
        // This holds only the current count. The info reply later appends "/" and the maximum, so
        // "12" becomes "12/30".
        MembersCount = base.Alliance.MembersCount.ToString();
        // This text is meant for the state where ClanIsEmpty is true.
        ClanNotExistsText = Language.Types_Of_System_Messages.Title[4].Value;
        // The icon first comes from the mail's alliance language. The info reply replaces it with
        // the language it returns.
        SetLanguageIcon(base.Alliance.Language);
        // Error 1037 stays in WarningsToIgnore only while this request is outstanding. Both
        // handlers remove it again.
        CoreBase.Game.WarningsToIgnore.Add(1037);
        _infoRequestPending = true;
        // Both handlers are subscribed before the request so neither answer can be missed.
        CoreBase.Server.Error.Error += ErrorHandler;
        CoreBase.Server.Alliance.AllianceInfo += AllianceDescriptionHandler;
        CoreBase.Game.AllianceManager.GetAllianceInfo(base.Alliance.Id);
        // The hover effect starts hidden. OnItemOver and OnItemOut toggle it.
        EffectVisible = false;
    }

    /// <summary>
    /// A successful reply places the info at (0, -10). The error path uses (0, -106) from
    /// GetErrorInfoPosition. Both are virtual so subclasses can change the layout.
    /// </summary>
    protected virtual Vector3 GetDecriptionInfoPosition()
    {
        return new Vector3(0f, -10f);
    }

    protected virtual Vector3 GetErrorInfoPosition()
    {
        return new Vector3(0f, -106f);
    }

    private void AllianceDescriptionHandler(Data.AllianceData aInfo)
    {
        // These three lines undo everything CreateControls set up. Without the unsubscribe, a
        // later AllianceInfo raised by InfoBtnClick would run this handler again and append the
        // maximum member count a second time.
        CoreBase.Game.WarningsToIgnore.Remove(1037);
        _infoRequestPending = false;
        CoreBase.Server.Error.Error -= ErrorHandler;
        CoreBase.Server.Alliance.AllianceInfo -= AllianceDescriptionHandler;
        // Marks the clan as existing, which enables AcceptSystemMailControl's buttons when it
        // reads the same key.
        base.Data.Set("AllianceNotExists", false);
        AllianceDescription = aInfo.Description;
        // Example: a count of "12" and MaxMembers of 30 give "12/30".
        MembersCount = MembersCount + "/" + aInfo.MaxMembers;
        LanguageText = LanguageInitializer.getLanguageName(aInfo.Language);
        SetLanguageIcon(aInfo.Language);
        ClanIsEmpty = false;
        InfoPosition = GetDecriptionInfoPosition();
        // Parent is updated after the layout fields change, so the new position and texts are
        // applied.
        Parent.Update();
    }

    private void ErrorHandler(int err)
    {
        // Only error 1037 is handled. Any other code leaves both subscriptions in place, and the
        // block keeps waiting for an info reply.
        if (err == 1037)
        {
            // Game and its list are checked for null before the entry is removed.
            if (CoreBase.Game != null && CoreBase.Game.WarningsToIgnore != null)
            {
                CoreBase.Game.WarningsToIgnore.Remove(1037);
            }
            CoreBase.Server.Error.Error -= ErrorHandler;
            CoreBase.Server.Alliance.AllianceInfo -= AllianceDescriptionHandler;
            // Marks the clan as missing. This disables the buttons in AcceptSystemMailControl and
            // blocks InfoBtnClick.
            _infoRequestPending = false;
            base.Data.Set("AllianceNotExists", true);
            ClanIsEmpty = true;
            InfoPosition = GetErrorInfoPosition();
            if (Parent != null)
            {
                Parent.Update();
            }
        }
    }

    public override void Clean()
    {
        base.Clean();
        // All three handlers are removed in case the block is cleaned while a request, from
        // CreateControls or from InfoBtnClick, is still outstanding.
        CoreBase.Server.Error.Error -= ErrorHandler;
        CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;
        CoreBase.Server.Alliance.AllianceInfo -= AllianceDescriptionHandler;
        if (_infoRequestPending)
        {
            CoreBase.Game.WarningsToIgnore.Remove(1037);
            _infoRequestPending = false;
        }
    }

    public void InfoBtnClick()
    {
        // A click is ignored while a server command is pending, while a panel is opening, or once
        // the clan is known not to exist. This stops requests from stacking up.
        if (!Server.BasePlugin.IsWaitCommand && !PanelManager.Instance.IsPanelOpening && !base.Data.Get<bool>("AllianceNotExists"))
        {
            // The handler is subscribed per click and removes itself when the reply arrives, so
            // each accepted click opens at most one panel.
            CoreBase.Server.Alliance.AllianceInfo += AllianceInfoHandler;
            CoreBase.Game.AllianceManager.GetAllianceInfo(base.Alliance.Id);
        }
    }

    private void AllianceInfoHandler(Data.AllianceData aInfo)
    {
        CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoHandler;
        PanelData panelData = new PanelData();
        panelData.Set("alliance", aInfo);
        PanelManager.Instance.OpenPanel(typeof(EnemyAlliancePanel), panelData);
        SoundManager.Instance.PlaySoundByName("alliance", string.Empty);
    }

    private void LoadArms()
    {
        // Gerb holds four ";"-separated parts. Part 0 indexes the icon, part 1 the form and part 2
        // the colour. Part 3 must be non-empty but is otherwise unused here. Each index is
        // increased by one before lookup. For "3;1;2;0" the code reads AllianceCrestsIcons[4],
        // AllianceCrestsColors[3] and that colour's Forms[2].
        string[] parts = base.Alliance.Gerb.Split(';');
        // Any other part count leaves both crest textures unset.
        if (parts.Length != 4)
        {
            return;
        }
        string iconPart = parts[0];
        string formPart = parts[1];
        string colorPart = parts[2];
        string fourthPart = parts[3];
        if (iconPart.Length > 0 && formPart.Length > 0 && colorPart.Length > 0 && fourthPart.Length > 0)
        {
            string iconAssetId = CoreBase.Game.Dictionary.AllianceCrestsIcons[global::System.Convert.ToInt32(iconPart) + 1].AssetId;
            SetImage(IconTextureProperty, iconAssetId);
            // Forms belong to a colour entry, so the colour is resolved before the form texture.
            CrestColor crestColor = (CrestColor)CoreBase.Game.Dictionary.AllianceCrestsColors[global::System.Convert.ToInt32(colorPart) + 1];
            string formAssetId = crestColor.Forms[global::System.Convert.ToInt32(formPart) + 1].AssetId;
            SetImage(FormTextureProperty, formAssetId);
        }
    }

    /// <summary>
    /// Hover handlers only toggle the effect flag.
    /// </summary>
    public void OnItemOver()
    {
        EffectVisible = true;
    }

    public void OnItemOut()
    {
        EffectVisible = false;
    }
}
