/*
 * Builds the dignity (title) tab for a place of power: a list control asks the server for
 * dignities, fills a scroll area with item cards and lets the player assign one to the selected
 * user. DignityListContent subscribes to one of two server events in its constructor, sends the
 * matching request in CreateControls and rebuilds its children in the event handler; Clean removes
 * that same subscription. DignityListItem binds its display values to prefab nodes through EZData
 * properties, sets static text once in CreateControls and refreshes the assignment state, avatar
 * and timer in FrameUpdate. The remaining classes are a troop summary card, a wrapper that hosts
 * the list, and the text banner shown above the list.
 */
using EZData;
using System.Linq;
using Data;
using UnityEngine;

public class DignityListContent : DynamicControl
{
    /// <summary>
    /// Holds the item cards. In partial mode it becomes null after an empty response and is created
    /// again when a non-empty response arrives; in full mode it is never set to null.
    /// </summary>
    private Scroll _scroll;
    /// <summary>
    /// Shown only in partial mode after an empty response; null at all other times.
    /// </summary>
    private NoBlock _noBlock;
    /// <summary>
    /// Chooses the mode for this control's whole lifetime: which server event is subscribed, which
    /// request is sent, which banner text is shown and how cards are built.
    /// </summary>
    private bool _fullList;
    /// <summary>
    /// The banner above the list; hidden while the empty-list message is shown.
    /// </summary>
    private WonderDignityTabInfo _infoControl;

    /// <summary>
    /// Subscribes here and unsubscribes in Clean using the same _fullList test, so the two only
    /// stay paired because _fullList never changes after construction.
    /// </summary>
    public DignityListContent( bool fullList = true ) : base( null )
    {
        IsFlexibleHeight = true;
        _fullList = fullList;
        if ( _fullList )
        {
            CoreBase.Server.Alliance.AddAllDignities += DignityAddHandler;
        }
        else
        {
            CoreBase.Server.Alliance.AddUnusedDignities += DignityAddHandler;
        }
    }

    /// <summary>
    /// Removes the handler before the base cleanup, so a server response that arrives later no
    /// longer rebuilds this control.
    /// </summary>
    public override void Clean()
    {
        if ( _fullList )
        {
            CoreBase.Server.Alliance.AddAllDignities -= DignityAddHandler;
        }
        else
        {
            CoreBase.Server.Alliance.AddUnusedDignities -= DignityAddHandler;
        }
        base.Clean();
    }

    /// <summary>
    /// Virtual hook so subclasses can change or drop the spacing above the scroll area.
    /// </summary>
    protected virtual void AddTopSpacing()
    {
        AddChild( new VBorderSpacingControl( 5 ));
    }

    /// <summary>
    /// Virtual hook for the spacing below the scroll area.
    /// </summary>
    protected virtual void AddBottomSpacing()
    {
        AddChild( new VBorderSpacingControl( 8 ));
    }

    /// <summary>
    /// Adds banner, top spacing, scroll and bottom spacing in that order. The request goes out only
    /// after _scroll exists, so the handler has a container to fill. Full mode passes the Z
    /// coordinate of Data.WorldLocation.Point with its request.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        AddChild( _infoControl = new WonderDignityTabInfo
        {
            Info = _fullList ? Language.PlaceOfPower_Title_Dialog.HereAreListedAllTitlesThatKingCanAppointAndJarlsWhichTheyAreAssigned : Language.PlaceOfPower_Title_Dialog.ItIistsAllAvailableTitlesThatYouCanAssignToSelectedJarl
        } );
        AddTopSpacing();
        AddChild( _scroll = new Scroll() );
        AddBottomSpacing();
        if ( _fullList )
        {
            CoreBase.Server.Alliance.RequestAllDignities( Data.WorldLocation.Point.Z );
        }
        else
        {
            CoreBase.Server.Alliance.RequestUnusedDignities();
        }
    }

    /// <summary>
    /// Rebuilds the list from a server response. Old cards are cleared first, so a second response
    /// replaces the list instead of appending to it.
    /// </summary>
    private void DignityAddHandler( DignityInfoEventData dignityInfo )
    {
        if ( _scroll != null )
        {
            _scroll.CleanChilds();
        }
        if ( _fullList )
        {
            // Full mode creates one card for every dictionary dignity. Single throws unless the
            // response holds exactly one entry with that id, so the response must cover each
            // dictionary dignity exactly once. These cards get no OnSelect handler, and
            // DetailsClick ignores clicks in full mode anyway.
            foreach(var dignity in CoreBase.Game.Dictionary.Dignities)
            {
                _scroll.AddChild( IoCSetup.Resolve<DignityListItem>(dignity.Value, dignityInfo.List.Single( dig => dig.DignityId == dignity.Value.Id ), _fullList ) );
            }
        }
        else
        {
            // Partial mode, empty response: the scroll is removed, the banner is hidden and the
            // empty-list message is shown. The message is created only once and reused on later
            // empty responses.
            if ( dignityInfo.List.Count == 0 )
            {
                if ( _scroll != null )
                {
                    _scroll.Clean();
                    RemoveChild( _scroll );
                    _scroll = null;
                }
                _infoControl.Visible = false;
                if ( _noBlock == null )
                {
                    AddChild( _noBlock = new NoBlock( Language.PlaceOfPower_Title_Dialog.YouHaveAlreadyAssignedAllAvailableTitles ) );
                }
                _noBlock.IsFlexibleHeight = true;
            }
            else
            {
                if ( _noBlock != null )
                {
                    RemoveChild( _noBlock );
                    _noBlock = null;
                }
                _infoControl.Visible = true;
                if ( _scroll == null )
                {
                    AddChild( _scroll = new Scroll() );
                }
            }
            Update();

            // Walks the dictionary rather than the response, so card order follows the dictionary
            // and an id that appears twice in the response still yields one card. When the
            // response is empty no id matches, so the loop never touches the null _scroll.
            foreach(var dignity in CoreBase.Game.Dictionary.Dignities)
            {
                if ( dignityInfo.List.Count( dig => dig.DignityId == dignity.Value.Id ) > 0 )
                {
                    // Null data means the card shows no assigned user or timer; it passes false so
                    // that selection is enabled.
                    DignityListItem dignityControl = IoCSetup.Resolve<DignityListItem>(dignity.Value, null, false);
                    dignityControl.OnSelect += ItemSelectHandler;
                    _scroll.AddChild( dignityControl );
                }
            }
        }
    }

    /// <summary>
    /// Opens a confirmation for assigning dignityId to the user stored under "selectedUser"; the
    /// cancel action is PanelManager.Back. On confirm it sends SetDignity, then looks up the
    /// dignity in the dictionary to pick a feedback sound.
    /// </summary>
    private void ItemSelectHandler( Braredex.Vikings.Server.API.Dictionary.DignityId dignityId )
    {
        PanelManager.OpenDignityAlert( Data.Get<UserData>( "selectedUser" ), dignityId,
                () =>
                {
                    CoreBase.Server.Alliance.SetDignity( Data.Get<UserData>("selectedUser").Id, dignityId );
                    foreach ( var dignity in CoreBase.Game.Dictionary.Dignities )
                    {
                        if ( dignity.Value.Id == dignityId )
                        {
                            // Boost types treated as negative; FormatBoostValue holds the same
                            // list, so both must be edited together.
                            var negativeBoostTypeIds = new System.Collections.Generic.List<Braredex.Vikings.Server.API.Dictionary.BoostType>
                            {
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetGrainIncome,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetGrainProtection,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetWoodIncome,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetWoodProtection,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetIronIncome,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetIronProtection,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetStoneIncome,
                                Braredex.Vikings.Server.API.Dictionary.BoostType.TargetStoneProtection
                            };

                            // The loop body returns on its first pass, so only the first boost
                            // chooses the sound. The two PanelManager.Back calls run only when the
                            // dignity has at least one boost.
                            foreach ( var boost in dignity.Value.Boosts )
                            {
                                SoundManager.Instance.PlaySoundByName(negativeBoostTypeIds.Contains(boost.Key) ? "negative_repute" : "positive_repute", "" );
                                PanelManager.Back();
                                PanelManager.Back();
                                return;
                            }
                        }
                    }
                },
                PanelManager.Back );
    }
}

/// <summary>
/// One dignity card. In full mode it shows the assignment footer with holder and timer and cannot
/// be selected. In partial mode it shows a press effect and raises OnSelect when clicked.
/// </summary>
public class DignityListItem : DynamicControl
{
    protected bool _fullList;
    /// <summary>
    /// Prevents the avatar from loading again on every frame. It is reset when the holder is
    /// hidden, so a later assignment loads its avatar again.
    /// </summary>
    private bool _avatarLoaded;
    private DictionaryInfo.Dignity _dignity;
    /// <summary>
    /// May be null; every read of it goes through the UserVisible test first, except InfoBtnClick.
    /// </summary>
    protected DignityInfoData _dignityData;
    /// <summary>
    /// Set by DignityListContent for partial-mode cards only.
    /// </summary>
    public ParameterHandler<Braredex.Vikings.Server.API.Dictionary.DignityId> OnSelect;

    /// <summary>
    /// Each private property is linked to a prefab node through the Property attribute. PathPrefix
    /// gives the node path and PathSuffix the aspect it drives, such as text, texture or
    /// visibility.
    /// </summary>
    [Property(PathPrefix="Card/LoadingPanel/Sprite/", PathSuffix = ":visibility Visible,Hidden"   )]
    private readonly EZData.Property<bool> _privateUserVisibleProperty = new EZData.Property<bool>();

    [Property(PathPrefix="Card/Right items/TitleText/RightLabel/Label/", PathSuffix = ":text"    )]
    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

    [Property(PathPrefix="Card/Benefits/BenefitsValue/RightLabel/Label/", PathSuffix = ":text")]
    private readonly EZData.Property<string> _privateBuffListProperty = new EZData.Property<string>();

    [Property(PathPrefix="Card/LoadingPanel/Sprite/", PathSuffix = ":texture" )]
    private readonly EZData.Property<UnityEngine.Texture2D> _privateUserAvatarProperty = new EZData.Property<UnityEngine.Texture2D>();

    [Property(PathPrefix="Card/IconSprite/", PathSuffix = ":texture" )]
    private readonly EZData.Property<UnityEngine.Texture2D> _privateDignityIconProperty = new EZData.Property<UnityEngine.Texture2D>();

    [Property(PathPrefix="Card/Right items/TimeLeft/", PathSuffix = ":visibility Visible,Hidden"   )]
    private readonly EZData.Property<bool> _privateTimerVisibleProperty = new EZData.Property<bool>();

    [Property(PathPrefix="Card/Right items/TimeLeft/Control/AssignedToResources/Resources/Time/RightLabel/Label/", PathSuffix = ":text"      )]
    private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();

    [Property(PathPrefix="Card/Right items/AssignedTo/RightLabel/Label/", PathSuffix = ":text"   )]
    private readonly EZData.Property<string> _privateAssignedToTextProperty = new EZData.Property<string>();

    [Property(PathPrefix="Card/Right items/", PathSuffix = ":visibility Visible,Hidden"   )]
    private readonly EZData.Property<bool> _privateBottomVisibleProperty = new EZData.Property<bool>();

    /// <summary>
    /// The card height is pushed into the prefab from data; the value comes from the constructor.
    /// </summary>
    [Property(PathPrefix="Card/", PathSuffix = ":height,setFromData"  )]
    private readonly EZData.Property<int> _privateItemHeightProperty = new EZData.Property<int>();

    [Property(PathPrefix="Card/SlotPressEffect/", PathSuffix = ":gameObject,Visible,Hidden")]
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    [Property(PathPrefix = "Card/Right items/TimeLeft/Control/Label/Label/", PathSuffix = ":text")  ] 
    private readonly EZData.Property<string> _privateTimerCaptionProperty = new EZData.Property<string>();

    /// <summary>
    /// Sets ItemHeight before any controls exist: 195 for full mode, 155 for partial mode.
    /// </summary>
    public DignityListItem( DictionaryInfo.Dignity dignity, DignityInfoData dignityData = null, bool fullList = true ) : base( "WorldWonder/WorldWonderDignityItem" )
    {
        IsFlexibleHeight = true;
        _fullList = fullList;
        _dignity = dignity;
        _dignityData = dignityData;
        ItemHeight = _fullList ? 195 : 155;
    }

    /// <summary>
    /// Each public pair below gives access to the bound Property object and to its plain value.
    /// Both read and write the same private property.
    /// </summary>
    public EZData.Property<bool> UserVisibleProperty
    {
        get
        {
            return _privateUserVisibleProperty;
        }
    }
    public bool UserVisible
    {
        get
        {
            return UserVisibleProperty.GetValue();
        }
        set
        {
            UserVisibleProperty.SetValue(value);
        }
    }
	public EZData.Property<string> TitleProperty
	{
		get
		{
			return _privateTitleProperty;
		}
	}
	public string Title
	{
		get
		{
			return TitleProperty.GetValue();
		}
		set
		{
			TitleProperty.SetValue(value);
		}
	}
	public EZData.Property<string> BuffListProperty
	{
		get
		{
			return _privateBuffListProperty;
		}
	}
	public string BuffList
	{
		get
		{
			return BuffListProperty.GetValue();
		}
		set
		{
			BuffListProperty.SetValue(value);
		}
	}
	public EZData.Property<UnityEngine.Texture2D> UserAvatarProperty
	{
		get
		{
			return _privateUserAvatarProperty;
		}
	}
	public UnityEngine.Texture2D UserAvatar
	{
		get
		{
			return UserAvatarProperty.GetValue();
		}
		set
		{
			UserAvatarProperty.SetValue(value);
		}
	}
	public EZData.Property<UnityEngine.Texture2D> DignityIconProperty
	{
		get
		{
			return _privateDignityIconProperty;
		}
	}
	public UnityEngine.Texture2D DignityIcon
	{
		get
		{
			return DignityIconProperty.GetValue();
		}
		set
		{
			DignityIconProperty.SetValue(value);
		}
	}
	public EZData.Property<bool> TimerVisibleProperty
	{
		get
		{
			return _privateTimerVisibleProperty;
		}
	}
	public bool TimerVisible
	{
		get
		{
			return TimerVisibleProperty.GetValue();
		}
		set
		{
			TimerVisibleProperty.SetValue(value);
		}
	}
	public EZData.Property<string> TimeTextProperty
	{
		get
		{
			return _privateTimeTextProperty;
		}
	}
	public string TimeText
	{
		get
		{
			return TimeTextProperty.GetValue();
		}
		set
		{
			TimeTextProperty.SetValue(value);
		}
	}
	public EZData.Property<string> AssignedToTextProperty
	{
		get
		{
			return _privateAssignedToTextProperty;
		}
	}
	public string AssignedToText
	{
		get
		{
			return AssignedToTextProperty.GetValue();
		}
		set
		{
			AssignedToTextProperty.SetValue(value);
		}
	}
	public EZData.Property<bool> BottomVisibleProperty
	{
		get
		{
			return _privateBottomVisibleProperty;
		}
	}
	public bool BottomVisible
	{
		get
		{
			return BottomVisibleProperty.GetValue();
		}
		set
		{
			BottomVisibleProperty.SetValue(value);
		}
	}
	public EZData.Property<int> ItemHeightProperty
	{
		get
		{
			return _privateItemHeightProperty;
		}
	}
	public int ItemHeight
	{
		get
		{
			return ItemHeightProperty.GetValue();
		}
		set
		{
			ItemHeightProperty.SetValue(value);
		}
	}
	public EZData.Property<bool> ClickEffectEnableProperty
	{
		get
		{
			return _privateClickEffectEnableProperty;
		}
	}
	public bool ClickEffectEnable
	{
		get
		{
			return ClickEffectEnableProperty.GetValue();
		}
		set
		{
			ClickEffectEnableProperty.SetValue(value);
		}
	}
	public EZData.Property<string> TimerCaptionProperty
	{
		get
		{
			return _privateTimerCaptionProperty;
		}
	}
	public string TimerCaption
	{
		get
		{
			return TimerCaptionProperty.GetValue();
		}
		set
		{
			TimerCaptionProperty.SetValue(value);
		}
	}

    /// <summary>
    /// Does nothing in full mode. Otherwise it passes the dictionary dignity's id to OnSelect if a
    /// handler is attached.
    /// </summary>
    public void DetailsClick()
    {
        if ( _fullList )
        {
            return;
        }
        if ( OnSelect != null )
        {
            OnSelect( _dignity.Id );
        }
    }

    /// <summary>
    /// The press highlight is turned on here and off in PressEnd, only for selectable partial-mode
    /// cards.
    /// </summary>
    public void PressStart()
    {
        if ( !_fullList )
        {
            ClickEffectEnable = true;
        }
    }

    public void PressEnd()
    {
        if ( !_fullList )
        {
            ClickEffectEnable = false;
        }
    }

    /// <summary>
    /// Removes the handler before adding it, so repeated clicks leave a single subscription. It
    /// needs _dignityData.User to be non-null.
    /// </summary>
    public void InfoBtnClick()
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += StatisticReceived;
        CoreBase.Game.EnemyManager.RequestStatistic( _dignityData.User.Id );
    }

    /// <summary>
    /// Passes the mode to the size controller before the base class computes the preferred size.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            _preferableSizeController.SetParameter( "fullList", _fullList );
            return base.PreferableSize;
        }
    }

    /// <summary>
    /// Empty hook called after CreateControls and on every frame, for subclasses that adjust
    /// height.
    /// </summary>
    protected virtual void SetItemHeight()
    {
    }

    /// <summary>
    /// Format arguments are swapped on purpose: {1} puts the "given to" label first and {0} the
    /// user name after it, each wrapped in its own colour tag closed by "[-]".
    /// </summary>
    protected virtual void SetAssignText()
    {
        if ( UserVisible )
        {
            AssignedToText = string.Format( "[DCA563]{1} [-][FFE49C]{0}[-]", DataHelper.GetUserName( _dignityData.User ), Language.PlaceOfPower_Title_Dialog.GivenTo );
        }
        else
        {
            AssignedToText = string.Format( "[DCA563]{0}[-]", Language.PlaceOfPower_Title_Dialog.TitleNotGiven );
        }
    }

    /// <summary>
    /// Opens a colour tag and adds the sign; FormatBoostValue closes the tag with "[-]".
    /// </summary>
    protected virtual string PositiveSign
    {
        get
        {
            return "[4d730f]+";
        }
    }

    protected virtual string NegativeeSign
    {
        get
        {
            return "[8D0802]-";
        }
    }

    protected virtual string BoostColor
    {
        get
        {
            return "[553615]";
        }
    }
    
    /// <summary>
    /// Indexes the localized title array by the numeric dignity id. A holder counts as shown only
    /// when the data and user exist, the user id is above zero and more than zero seconds remain.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)_dignity.Id].Value;
        AddBoosts();
        BottomVisible = _fullList;
        UserVisible = _dignityData != null && _dignityData.User != null && _dignityData.User.Id > 0 && _dignityData.DignityLeftSeconds > 0;
        SetAssignText();
        // The icon comes from the dictionary entry looked up by id, not from the _dignity instance
        // passed in.
        SetImage(DignityIconProperty, CoreBase.Game.Dictionary.Dignities[_dignity.Id].Image );
        if ( UserVisible )
        {
            LoadAvatar();
        }
        SetItemHeight();
    }

    /// <summary>
    /// Unsubscribes so that a statistics reply arriving after cleanup opens no panel.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.EnemyManager.StatisticReceived -= StatisticReceived;
    }

    private void LoadAvatar()
    {
        Helper.LoadUserAvatar(_dignityData.User.Photo, UserAvatarProperty );
        _avatarLoaded = true;
    }

    /// <summary>
    /// Re-evaluates visibility every frame so the card follows changes in _dignityData without
    /// being rebuilt.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        // Uses the same test as CreateControls; the two must stay identical or the first frame
        // would differ from later frames.
        UserVisible = _dignityData != null && _dignityData.User != null && _dignityData.User.Id > 0 && _dignityData.DignityLeftSeconds > 0;
        SetAssignText();
        if ( UserVisible )
        {
            if ( !_avatarLoaded )
            {
                LoadAvatar();
            }
            TimerCaption = Language.PlaceOfPower_Title_Dialog.Duration;
            TimerVisible = true;
            // For example, with 3600 seconds left, Helper.SecondsToString receives 3600 and " " as
            // its separator.
            TimeText = Helper.SecondsToString( _dignityData.DignityLeftSeconds, " " );
        }
        else
        {
            // Clearing the flag means a holder who appears again has their avatar reloaded.
            _avatarLoaded = false;
            TimerVisible = false;
            TimeText = string.Empty;
            TimerCaption = string.Empty;
        }
        SetItemHeight();
    }

    /// <summary>
    /// Appends to the current BuffList, with a newline after each entry including the last one. It
    /// is called only once per card, from CreateControls.
    /// </summary>
    private void AddBoosts()
    {
        foreach ( var boost in _dignity.Boosts )
        {
            BuffList = BuffList + FormatBoostValue( boost.Value ) + "\n";
        }
    }

    /// <summary>
    /// Unsubscribes first, so one request opens at most one panel.
    /// </summary>
    private void StatisticReceived( UserStatistic v )
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= StatisticReceived;
        PanelData panelData = new PanelData();
        panelData.Set( "user", v );
        PanelManager.Instance.OpenPanel( IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData );
    }
    
    /// <summary>
    /// Picks the sign from the negative list, then fills {0} of the localized description for this
    /// boost type with the coloured signed percent. For a negative type with value 10 the result is
    /// BoostColor + description, with {0} replaced by "[8D0802]-" + FormatPercent("10") + "[-]",
    /// followed by a final "[-]".
    /// </summary>
    private string FormatBoostValue( VipLevelBoostData boost )
    {
        var negativeBoostTypeIds = new System.Collections.Generic.List<Braredex.Vikings.Server.API.Dictionary.BoostType>
        {
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetGrainIncome,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetGrainProtection,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetWoodIncome,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetWoodProtection,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetIronIncome,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetIronProtection,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetStoneIncome,
            Braredex.Vikings.Server.API.Dictionary.BoostType.TargetStoneProtection
        };
        
        string sign = (negativeBoostTypeIds.Contains( boost.BoostType ) ? NegativeeSign : PositiveSign );

        return string.Format( BoostColor + (string)Language.Boosts.BoostsDescription[(int)boost.BoostType] + "[-]",
                              string.Format( "{0}{1}[-]", sign, Helper.FormatPercent( boost.BoostValue.ToString() ) ) );
    }
}

/// <summary>
/// Card summarizing clan troops guarding the place of power; it sets static captions and raises
/// ItemClicked when tapped.
/// </summary>
public class WonderCommonUnitsContent : DynamicControl
{
    public event EmptyHandler ItemClicked;

    [Property(PathPrefix="Card/Right items/TotalSentText/RightLabel/Label/", PathSuffix = ":text")]
    private readonly EZData.Property<string> _privateTotalCaptionProperty = new EZData.Property<string>();

    /// <summary>
    /// This property and the spy count below are bound to the same label path, so the label shows
    /// whichever of the two was set last.
    /// </summary>
    [Property(PathPrefix="Card/Right items/TroopsGuardingSentText/RightLabel/ProgressBar/Label/", PathSuffix = ":text"    )]
    private readonly EZData.Property<string> _privateBattleUnitsCountProperty = new EZData.Property<string>();

    [Property(PathPrefix = "Card/Right items/TroopsGuardingSentText/RightLabel/ProgressBar/Label/", PathSuffix = ":text")]
    private readonly EZData.Property<string> _privateSpyUnitsCountProperty = new EZData.Property<string>();

    [Property(PathPrefix="Card/Right items/IconSubtitle/RightLabel/Label/", PathSuffix = ":text")]
    private readonly EZData.Property<string> _privateInfoProperty = new EZData.Property<string>();

    [Property(PathPrefix = "Card/SlotPressEffect/", PathSuffix = ":gameObject,Visible,Hidden")]
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

    public WonderCommonUnitsContent() : base( "BuildingsPanel/CommandCenter/Garrisons/WolrWonderReinforceItem" ) { }

    public EZData.Property<string> TotalCaptionProperty
    {
        get
        {
            return _privateTotalCaptionProperty;
        }
    }

    public string TotalCaption
    {
        get
        {
            return TotalCaptionProperty.GetValue();
        }
        set
        {
            TotalCaptionProperty.SetValue(value);
        }
    }

    public EZData.Property<string> BattleUnitsCountProperty
    {
        get
        {
            return _privateBattleUnitsCountProperty;
        }
    }

    public string BattleUnitsCount
    {
        get
        {
            return BattleUnitsCountProperty.GetValue();
        }
        set
        {
            BattleUnitsCountProperty.SetValue(value);
        }
    }

    public EZData.Property<string> SpyUnitsCountProperty
    {
        get
        {
            return _privateSpyUnitsCountProperty;
        }
    }

    public string SpyUnitsCount
    {
        get
        {
            return SpyUnitsCountProperty.GetValue();
        }
        set
        {
            SpyUnitsCountProperty.SetValue(value);
        }
    }

    public EZData.Property<string> InfoProperty
    {
        get
        {
            return _privateInfoProperty;
        }
    }

    public string Info
    {
        get
        {
            return InfoProperty.GetValue();
        }
        set
        {
            InfoProperty.SetValue(value);
        }
    }

    public EZData.Property<bool> ClickEffectEnableProperty
    {
        get
        {
            return _privateClickEffectEnableProperty;
        }
    }

    public bool ClickEffectEnable
    {
        get
        {
            return ClickEffectEnableProperty.GetValue();
        }
        set
        {
            ClickEffectEnableProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Raises ItemClicked only if a subscriber is attached.
    /// </summary>
    public void DetailsClick()
    {
        if ( ItemClicked != null )
        {
            ItemClicked();
        }
    }

    /// <summary>
    /// Turns the press highlight on; PressEnd turns it off. Unlike the dignity card, this happens
    /// in every case.
    /// </summary>
    public void PressStart()
    {
        ClickEffectEnable = true;
    }
    public void PressEnd()
    {
        ClickEffectEnable = false;
    }

    /// <summary>
    /// Fills the two fixed captions; the unit counts are set from outside.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        Info = Language.PlaceOfPower_Title_Dialog.AllOfYourClansmensTroopsGuardingPlaceOfPowerAreShownHere;
        TotalCaption = Language.PlaceOfPower_Title_Dialog.TotalTroopsGuardingPlaceOfPower;
    }
}

/// <summary>
/// Container that stretches in both directions and hosts a DignityListContent resolved through
/// IoCSetup.
/// </summary>
public class WonderDignityContent : DynamicControl
{
    public WonderDignityContent() : base( "EmptyControlWithBackground" ) { }

    protected override void CreateControls()
    {
        base.CreateControls();
        IsFlexibleWidth = IsFlexibleHeight = true;
        // TopBorder and AddTopSpacing are virtual hooks, so subclasses can change what appears
        // above the list.
        TopBorder();
        AddTopSpacing();
        AddChild( IoCSetup.Resolve<DignityListContent>() );
    }

    protected virtual void TopBorder()
    {
    }

    protected virtual void AddTopSpacing()
    {
        AddChild( new VBorderSpacingControl(17) );
    }
}

/// <summary>
/// Banner holding one text line; DignityListContent sets it and hides it when the list is empty.
/// </summary>
public class WonderDignityTabInfo : DynamicControl
{
    [Property(PathPrefix = "Card/Text/", PathSuffix = ":text")]
    private readonly EZData.Property<string> _privateInfoProperty = new EZData.Property<string>();

    public WonderDignityTabInfo() : base( "WorldWonder/WorldWonderTabInfo" ) { }

    public EZData.Property<string> InfoProperty
    {
        get
        {
            return _privateInfoProperty;
        }
    }

    public string Info
    {
        get
        {
            return InfoProperty.GetValue();
        }
        set
        {
            InfoProperty.SetValue(value);
        }
    }
}
