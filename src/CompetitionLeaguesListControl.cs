/// <summary>
/// Tab bar for six competition leagues that also shows the user's own place and points. Every field
/// is an EZData property that the "Competitions/CompetitionLeaguesListControl" layout binds to. The
/// LeagueNClicked methods change the stored selection, rebuild the bound values through UpdateView
/// and raise LeagueSelected, which the parent content uses to reload its list. UpdateView reads
/// both the opened competition and its entry in User.Competitions. CreateControls hooks
/// CompetitionsManager.UpdatePoints to refresh the points text, and Clean unhooks it.
/// </summary>
public class CompetitionLeaguesListControl : DynamicControl
{
    public CompetitionLeaguesListControl(Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType selectedLeague) : base("Competitions/CompetitionLeaguesListControl")
    {
        _selectedLeague = selectedLeague;
    }
    
    /// <summary>
    /// Raised only when the selection actually changes; clicking the tab that is already selected
    /// does not raise it.
    /// </summary>
    public event ParameterHandler<Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType> LeagueSelected;
    
    private Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType _selectedLeague;
    /// <summary>
    /// Set from User.CompetitionOpened in CreateControls and reread in EventUpdatePointsHandler.
    /// Its TimerId is the key into User.Competitions, and its LeagueType is the user's own league.
    /// </summary>
    private CompetitionData _competitionData;
    
    public EZData.Property<string> TitleProperty
    {
		get { return _privateTitleProperty; }
	}
	public string Title
    {
        get { return TitleProperty.GetValue(); }
        set { TitleProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
    /// <summary>
    /// Numeric value of the selected league enum, used by the layout to highlight a tab and by
    /// UpdateView to index the league name table.
    /// </summary>
    public EZData.Property<int> SelectedProperty
    {
		get { return _privateSelectedProperty; }
	}
	public int Selected
    {
        get { return SelectedProperty.GetValue(); }
        set { SelectedProperty.SetValue(value); }
    }
	private readonly EZData.Property<int> _privateSelectedProperty = new EZData.Property<int>();
    /// <summary>
    /// The IsMyLeague1..6 flags mark the tab of the user's own league. UpdateView sets at most one
    /// of them, and only while a different tab is selected.
    /// </summary>
    public EZData.Property<bool> IsMyLeague1Property
    {
		get { return _privateIsMyLeague1Property; }
	}
	public bool IsMyLeague1
    {
        get { return IsMyLeague1Property.GetValue(); }
        set { IsMyLeague1Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateIsMyLeague1Property = new EZData.Property<bool>();
    public EZData.Property<bool> IsMyLeague2Property
    {
		get { return _privateIsMyLeague2Property; }
	}
	public bool IsMyLeague2
    {
        get { return IsMyLeague2Property.GetValue(); }
        set { IsMyLeague2Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateIsMyLeague2Property = new EZData.Property<bool>();
    public EZData.Property<bool> IsMyLeague3Property
    {
		get { return _privateIsMyLeague3Property; }
	}
	public bool IsMyLeague3
    {
        get { return IsMyLeague3Property.GetValue(); }
        set { IsMyLeague3Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateIsMyLeague3Property = new EZData.Property<bool>();
    public EZData.Property<bool> IsMyLeague4Property
    {
		get { return _privateIsMyLeague4Property; }
	}
	public bool IsMyLeague4
    {
        get { return IsMyLeague4Property.GetValue(); }
        set { IsMyLeague4Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateIsMyLeague4Property = new EZData.Property<bool>();
    public EZData.Property<bool> IsMyLeague5Property
    {
		get { return _privateIsMyLeague5Property; }
	}
	public bool IsMyLeague5
    {
        get { return IsMyLeague5Property.GetValue(); }
        set { IsMyLeague5Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateIsMyLeague5Property = new EZData.Property<bool>();
    public EZData.Property<bool> IsMyLeague6Property
    {
		get { return _privateIsMyLeague6Property; }
	}
	public bool IsMyLeague6
    {
        get { return IsMyLeague6Property.GetValue(); }
        set { IsMyLeague6Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateIsMyLeague6Property = new EZData.Property<bool>();
    /// <summary>
    /// ClickEffectEnable1..6 are on only between the matching PressStartN and PressEndN calls from
    /// the layout.
    /// </summary>
    public EZData.Property<bool> ClickEffectEnable1Property
    {
		get { return _privateClickEffectEnable1Property; }
	}
	public bool ClickEffectEnable1
    {
        get { return ClickEffectEnable1Property.GetValue(); }
        set { ClickEffectEnable1Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateClickEffectEnable1Property = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnable2Property
    {
		get { return _privateClickEffectEnable2Property; }
	}
	public bool ClickEffectEnable2
    {
        get { return ClickEffectEnable2Property.GetValue(); }
        set { ClickEffectEnable2Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateClickEffectEnable2Property = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnable3Property
    {
		get { return _privateClickEffectEnable3Property; }
	}
	public bool ClickEffectEnable3
    {
        get { return ClickEffectEnable3Property.GetValue(); }
        set { ClickEffectEnable3Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateClickEffectEnable3Property = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnable4Property
    {
		get { return _privateClickEffectEnable4Property; }
	}
	public bool ClickEffectEnable4
    {
        get { return ClickEffectEnable4Property.GetValue(); }
        set { ClickEffectEnable4Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateClickEffectEnable4Property = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnable5Property
    {
		get { return _privateClickEffectEnable5Property; }
	}
	public bool ClickEffectEnable5
    {
        get { return ClickEffectEnable5Property.GetValue(); }
        set { ClickEffectEnable5Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateClickEffectEnable5Property = new EZData.Property<bool>();
    public EZData.Property<bool> ClickEffectEnable6Property
    {
		get { return _privateClickEffectEnable6Property; }
	}
	public bool ClickEffectEnable6
    {
        get { return ClickEffectEnable6Property.GetValue(); }
        set { ClickEffectEnable6Property.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateClickEffectEnable6Property = new EZData.Property<bool>();
    public EZData.Property<string> LeagueNameProperty
    {
		get { return _privateLeagueNameProperty; }
	}
	public string LeagueName
    {
        get { return LeagueNameProperty.GetValue(); }
        set { LeagueNameProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateLeagueNameProperty = new EZData.Property<string>();
    /// <summary>
    /// The place and points caption/value pairs are filled only while the user's own league is
    /// selected; otherwise UpdateView clears them to empty strings.
    /// </summary>
    public EZData.Property<string> LeaguePlaceTextProperty
    {
		get { return _privateLeaguePlaceTextProperty; }
	}
	public string LeaguePlaceText
    {
        get { return LeaguePlaceTextProperty.GetValue(); }
        set { LeaguePlaceTextProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateLeaguePlaceTextProperty = new EZData.Property<string>();
    public EZData.Property<string> LeaguePlaceValueProperty
    {
		get { return _privateLeaguePlaceValueProperty; }
	}
	public string LeaguePlaceValue
    {
        get { return LeaguePlaceValueProperty.GetValue(); }
        set { LeaguePlaceValueProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateLeaguePlaceValueProperty = new EZData.Property<string>();
    public EZData.Property<string> LeaguePointsTextProperty
    {
		get { return _privateLeaguePointsTextProperty; }
	}
	public string LeaguePointsText
    {
        get { return LeaguePointsTextProperty.GetValue(); }
        set { LeaguePointsTextProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateLeaguePointsTextProperty = new EZData.Property<string>();
    public EZData.Property<string> LeaguePointsValueProperty
    {
		get { return _privateLeaguePointsValueProperty; }
	}
	public string LeaguePointsValue
    {
        get { return LeaguePointsValueProperty.GetValue(); }
        set { LeaguePointsValueProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateLeaguePointsValueProperty = new EZData.Property<string>();
    /// <summary>
    /// Two fixed positions are used: LeagueFullPosition puts the name 12 units higher than
    /// LeagueShortPosition, to make room for the place and points rows.
    /// </summary>
    public EZData.Property<UnityEngine.Vector2> LeagueNamePositionProperty
    {
		get { return _privateLeagueNamePositionProperty; }
	}
	public UnityEngine.Vector2 LeagueNamePosition
    {
        get { return LeagueNamePositionProperty.GetValue(); }
        set { LeagueNamePositionProperty.SetValue(value); }
    }
	private readonly EZData.Property<UnityEngine.Vector2> _privateLeagueNamePositionProperty = new EZData.Property<UnityEngine.Vector2>();
    /// <summary>
    /// Visibility of the rank block; true exactly when the place and points texts are filled.
    /// </summary>
    public EZData.Property<bool> LeagueRangVisibilityProperty
    {
		get { return _privateLeagueRangVisibilityProperty; }
	}
	public bool LeagueRangVisibility
    {
        get { return LeagueRangVisibilityProperty.GetValue(); }
        set { LeagueRangVisibilityProperty.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateLeagueRangVisibilityProperty = new EZData.Property<bool>();
    /// <summary>
    /// This class never sets it; SetPlayerAvatar is the virtual hook for subclasses that do.
    /// </summary>
    public EZData.Property<UnityEngine.Texture2D> AvatarProperty
    {
		get { return _privateAvatarProperty; }
	}
	public UnityEngine.Texture2D Avatar
    {
        get { return AvatarProperty.GetValue(); }
        set { AvatarProperty.SetValue(value); }
    }
	private readonly EZData.Property<UnityEngine.Texture2D> _privateAvatarProperty = new EZData.Property<UnityEngine.Texture2D>();
    
    /// <summary>
    /// Order matters: the sound, the new selection and UpdateView all happen before LeagueSelected
    /// fires, so listeners see the tab bar already updated. League2..6Clicked repeat this with
    /// their own league.
    /// </summary>
    public void League1Clicked()
    {
        if (_selectedLeague == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League1)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false);
        _selectedLeague = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League1;
        UpdateView();
        if (LeagueSelected != null)
        {
            LeagueSelected(_selectedLeague);
        }
    }
    
    /// <summary>
    /// Same as League1Clicked for League2: a repeated click on the selected tab does nothing.
    /// </summary>
    public void League2Clicked()
    {
        if (_selectedLeague == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League2)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false);
        _selectedLeague = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League2;
        UpdateView();
        if (LeagueSelected != null)
        {
            LeagueSelected(_selectedLeague);
        }
    }
    
    /// <summary>
    /// Same pattern for League3: play the click sound, store the league, refresh, then notify.
    /// </summary>
    public void League3Clicked()
    {
        if (_selectedLeague == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League3)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false);
        _selectedLeague = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League3;
        UpdateView();
        if (LeagueSelected != null)
        {
            LeagueSelected(_selectedLeague);
        }
    }
    
    /// <summary>
    /// Same pattern for League4.
    /// </summary>
    public void League4Clicked()
    {
        if (_selectedLeague == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League4)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false);
        _selectedLeague = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League4;
        UpdateView();
        if (LeagueSelected != null)
        {
            LeagueSelected(_selectedLeague);
        }
    }
    
    /// <summary>
    /// Same pattern for League5.
    /// </summary>
    public void League5Clicked()
    {
        if (_selectedLeague == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League5)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false);
        _selectedLeague = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League5;
        UpdateView();
        if (LeagueSelected != null)
        {
            LeagueSelected(_selectedLeague);
        }
    }
    
    /// <summary>
    /// Same pattern for League6.
    /// </summary>
    public void League6Clicked()
    {
        if (_selectedLeague == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League6)
        {
            return;
        }
        SoundManager.Instance.PlaySoundByName("click_base", false);
        _selectedLeague = Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League6;
        UpdateView();
        if (LeagueSelected != null)
        {
            LeagueSelected(_selectedLeague);
        }
    }
    
    /// <summary>
    /// Each PressStartN/PressEndN pair toggles only its own tab's ClickEffectEnableN flag.
    /// </summary>
    public void PressStart1()
    {
        ClickEffectEnable1 = true;
    }

    public void PressEnd1()
    {
        ClickEffectEnable1 = false;
    }
    
    public void PressStart2()
    {
        ClickEffectEnable2 = true;
    }

    public void PressEnd2()
    {
        ClickEffectEnable2 = false;
    }
    
    public void PressStart3()
    {
        ClickEffectEnable3 = true;
    }

    public void PressEnd3()
    {
        ClickEffectEnable3 = false;
    }
    
    public void PressStart4()
    {
        ClickEffectEnable4 = true;
    }

    public void PressEnd4()
    {
        ClickEffectEnable4 = false;
    }
    
    public void PressStart5()
    {
        ClickEffectEnable5 = true;
    }

    public void PressEnd5()
    {
        ClickEffectEnable5 = false;
    }
    
    public void PressStart6()
    {
        ClickEffectEnable6 = true;
    }

    public void PressEnd6()
    {
        ClickEffectEnable6 = false;
    }
    
    /// <summary>
    /// Pairs with the subscription in CreateControls. Without it, the manager's event would keep a
    /// reference to this control and keep calling it after cleanup.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        CoreBase.Game.CompetitionsManager.UpdatePoints -= EventUpdatePointsHandler;
    }

    /// <summary>
    /// Virtual so a subclass can place the name differently; UpdateView calls it in the branch
    /// without the rank block.
    /// </summary>
    protected virtual void LeagueShortPosition()
    {
        LeagueNamePosition = new UnityEngine.Vector2(385, -155);
    }

    protected virtual void LeagueFullPosition()
    {
        LeagueNamePosition = new UnityEngine.Vector2(385, -143);
    }
    
    /// <summary>
    /// Empty hook, called once from CreateControls before the first UpdateView.
    /// </summary>
    protected virtual void SetPlayerAvatar(){}

    protected override void CreateControls()
    {
        base.CreateControls();
        // With no opened competition, the control keeps only its base layout: no title, no view
        // update and no points subscription. Clean's unsubscribe is then harmless.
        _competitionData = CoreBase.Game.User.CompetitionOpened;
        if (_competitionData == null)
        {
            return;
        }
        Title = Language.DailyCompetitions_Dialog.Leagues;
        SetPlayerAvatar();
        UpdateView();
        // Hooked after the first UpdateView, so the initial points text comes from UpdateView and
        // later changes come from the handler.
        CoreBase.Game.CompetitionsManager.UpdatePoints += EventUpdatePointsHandler;
    }

    private void UpdateView()
    {
        // Selected must be set first, because the name lookup on the next line indexes by it.
        Selected = (int)_selectedLeague;
        LeagueName = (string)Language.DailyCompetitions_Dialog.LeagueName[Selected];
        // Without an entry in User.Competitions, only Selected and LeagueName are refreshed; the
        // flags and texts keep their old values and Update is skipped.
        var competitionData = CoreBase.Game.User.Competitions[_competitionData.TimerId];
        if (competitionData == null)
        {
            return;
        }
        // Precedence groups this as (ClansArena and the user has an alliance) or not ClansArena.
        // It is false only for a clan arena when the user has no alliance, which hides every
        // own-league marker and the rank block.
        var isMyCompetitionLeagues = competitionData.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.ClansArena &&
                                     CoreBase.Game.User.Alliance != null || competitionData.CompetitionsType !=
                                     Braredex.Vikings.Server.API.Dictionary.CompetitionsType.ClansArena;
        // Example: the user is in League2 and League4 is selected, so only IsMyLeague2 becomes
        // true. Once League2 is selected, all six flags are false and the rank block below is
        // shown instead.
        IsMyLeague1 = isMyCompetitionLeagues && (_competitionData.LeagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League1 && _selectedLeague != Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League1);
        IsMyLeague2 = isMyCompetitionLeagues && (_competitionData.LeagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League2 && _selectedLeague != Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League2);
        IsMyLeague3 = isMyCompetitionLeagues && (_competitionData.LeagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League3 && _selectedLeague != Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League3);
        IsMyLeague4 = isMyCompetitionLeagues && (_competitionData.LeagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League4 && _selectedLeague != Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League4);
        IsMyLeague5 = isMyCompetitionLeagues && (_competitionData.LeagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League5 && _selectedLeague != Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League5);
        IsMyLeague6 = isMyCompetitionLeagues && (_competitionData.LeagueType == Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League6 && _selectedLeague != Braredex.Vikings.Server.API.Dictionary.CompetitionLeagueType.League6);
        
        if (isMyCompetitionLeagues && _competitionData.LeagueType == _selectedLeague)
        {
            // Event tournaments use the clan-ranking caption; every other type uses the plain
            // place caption.
            LeaguePlaceText = competitionData.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.EventTournament ? 
                              Language.DailyCompetitions_Dialog.MyClanInRanking : 
                              Language.DailyCompetitions_Dialog.PlaceInRating;
            LeaguePlaceValue = _competitionData.Place;
            // The non-tournament caption gets a trailing colon appended here, while the tournament
            // caption is used as is.
            LeaguePointsText = competitionData.CompetitionsType == Braredex.Vikings.Server.API.Dictionary.CompetitionsType.EventTournament ? 
                               Language.DailyCompetitions_Dialog.Points_Parameter : 
                               Language.DailyCompetitions_Dialog.Points + ":";
            // The larger of Points and PointsValue is shown. For example, Points 1200.6 and
            // PointsValue 900 give 1200.6, which Math.Round turns into 1201 (ties round to even by
            // default) before formatting with a comma separator.
            var points = _competitionData.Points > _competitionData.PointsValue ? _competitionData.Points : _competitionData.PointsValue;
            LeaguePointsValue = Helper.FormatNumberWithSeparator(System.Math.Round(points), 0, ",", false);
            LeagueFullPosition();
            LeagueRangVisibility = true;
        }
        else
        {
            // Clearing all four texts stops a previous tab's place and points from staying on
            // screen.
            LeaguePlaceText = string.Empty;
            LeaguePlaceValue = string.Empty;
            LeaguePointsText = string.Empty;
            LeaguePointsValue = string.Empty;
            LeagueShortPosition();
            LeagueRangVisibility = false;
        }
        // Runs only after all bound values are set, so the layout refreshes once per view change.
        Update();
    }

    /// <summary>
    /// Ignores its argument and rereads User.CompetitionOpened. It refreshes only the points value,
    /// using the same larger-of-two rule and rounding as UpdateView; place and flags are left
    /// untouched.
    /// </summary>
    private void EventUpdatePointsHandler(CompetitionData competitionData)
    {
        _competitionData = CoreBase.Game.User.CompetitionOpened;
        if (_competitionData == null)
        {
            return;
        }
        var points = _competitionData.Points > _competitionData.PointsValue ? _competitionData.Points : _competitionData.PointsValue;
        LeaguePointsValue = Helper.FormatNumberWithSeparator(System.Math.Round(points), 0, ",", false);
    }
}
