/*
 * Abstract info panel for one march on the details screen: it exposes bindable properties for
 * position, info visibility, the competition time bonus and speed-up buttons, and builds the
 * description text from the march's type, direction, target location and ownership. After
 * CreateControls it tracks competition changes to show a duration bonus, registering a hover hint
 * on the progress timer when the bonus is visible. The detail button requests the other player's
 * statistics and opens the enemy player panel when they arrive. Clean detaches both the
 * competition and the statistics handlers.
 */
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using System;
using System.Linq;
using UnityEngine;

public abstract class MarchDetailsInfo : MarchInfoBase
{
    /// <summary>
    /// One id shared by register and unregister calls so the same hint target is replaced or
    /// removed.
    /// </summary>
    private const int CompetitionHintId = 1;

    /// <summary>
    /// Kept for the user check in the detail button and for choosing the competition bonus type.
    /// </summary>
    private MarchBaseData _march;

    /// <summary>
    /// Each EZData property pair stores a value in a bindable property, and the plain accessor
    /// reads or writes through it so UI bindings see every change.
    /// </summary>
    private EZData.Property<string> _privatePositionProperty = new EZData.Property<string>();
    public EZData.Property<string> PositionProperty
    {
        get
        {
            return _privatePositionProperty;
        }
    }
    public string Position
    {
        get
        {
            return PositionProperty.GetValue();
        }
        set
        {
            PositionProperty.SetValue(value);
        }
    }

    private EZData.Property<bool> _privateInfoVisibilityProperty = new EZData.Property<bool>();
    public EZData.Property<bool> InfoVisibilityProperty
    {
        get
        {
            return _privateInfoVisibilityProperty;
        }
    }
    public bool InfoVisibility
    {
        get
        {
            return InfoVisibilityProperty.GetValue();
        }
        set
        {
            InfoVisibilityProperty.SetValue(value);
        }
    }

    private EZData.Property<bool> _privateCompetitionBonusTimeProperty = new EZData.Property<bool>();
    public EZData.Property<bool> CompetitionBonusTimeProperty
    {
        get
        {
            return _privateCompetitionBonusTimeProperty;
        }
    }
    public bool CompetitionBonusTime
    {
        get
        {
            return CompetitionBonusTimeProperty.GetValue();
        }
        set
        {
            CompetitionBonusTimeProperty.SetValue(value);
        }
    }

    private EZData.Property<string> _privateCompetitionBonusTimeValueProperty = new EZData.Property<string>();
    public EZData.Property<string> CompetitionBonusTimeValueProperty
    {
        get
        {
            return _privateCompetitionBonusTimeValueProperty;
        }
    }
    public string CompetitionBonusTimeValue
    {
        get
        {
            return CompetitionBonusTimeValueProperty.GetValue();
        }
        set
        {
            CompetitionBonusTimeValueProperty.SetValue(value);
        }
    }

    private EZData.Property<bool> _privateSpeedupMiddleVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> SpeedupMiddleVisibleProperty
    {
        get
        {
            return _privateSpeedupMiddleVisibleProperty;
        }
    }
    public bool SpeedupMiddleVisible
    {
        get
        {
            return SpeedupMiddleVisibleProperty.GetValue();
        }
        set
        {
            SpeedupMiddleVisibleProperty.SetValue(value);
        }
    }

    private EZData.Property<bool> _privateSpeedupRightVisibleProperty = new EZData.Property<bool>();
    public EZData.Property<bool> SpeedupRightVisibleProperty
    {
        get
        {
            return _privateSpeedupRightVisibleProperty;
        }
    }
    public bool SpeedupRightVisible
    {
        get
        {
            return SpeedupRightVisibleProperty.GetValue();
        }
        set
        {
            SpeedupRightVisibleProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Cached bonus percent, reused when the hint text is built on show.
    /// </summary>
    private int _competitionBonusValue;

    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("content"); }
    }

    /// <summary>
    /// Sets the size controller's "isAnyVisible" parameter from whether at least one child is
    /// visible before the base size is computed, so the result reflects that flag.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            bool isVisible = false;
            for (int i = 0; i < ChildCount; i++)
            {
                isVisible |= GetChild(i).Visible;
            }

            _preferableSizeController.SetParameter("isAnyVisible", isVisible);
            return base.PreferableSize;
        }
    }

    private HintControl _hint;

    /// <summary>
    /// Info is hidden when the march has no user, a user Id of 0, or when the base reports the
    /// right side as unknown.
    /// </summary>
    protected MarchDetailsInfo(MarchBaseData march)
        : base(march, "BuildingsPanel/CommandCenter/MarchDetail/Info")
    {
        _march = march;

        if (march.User == null || march.User.Id == 0)
        {
            InfoVisibility = false;
        }
        else
        {
            InfoVisibility = true;
        }

        if (RightUnknownVisible)
        {
            InfoVisibility = false;
        }
    }

    /// <summary>
    /// Does nothing for a march without a user. The handler is removed before it is added so
    /// repeated clicks leave one subscription, and the handler removes itself on the first reply,
    /// opening a single panel.
    /// </summary>
    public void DetailBtnClick()
    {
        if (_march.User == null)
        {
            return;
        }

        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.RequestStatistic(_march.User.Id);
    }

    public void GoToPoint()
    {
        CoreBase.Game.KingdomManager.NavigateToLocation(MarchBase.Location.Point, true);
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }

    protected virtual void CreateButtons()
    {
    }

    /// <summary>
    /// Layout type and buttons are set up before the base builds its controls, and the hint exists
    /// before UpdateCompetitionBonus, which registers or unregisters through it.
    /// </summary>
    protected override void CreateControls()
    {
        _layoutType = LayoutType.Horizontal;
        CreateButtons();
        SoundManager.Instance.PlaySoundByName("campaigns", "");

        _hint = new HintControl(Parent.Instance.gameObject, 50);

        base.CreateControls();

        UpdateCompetitionBonus();
        CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
    }

    /// <summary>
    /// Every march update also recomputes the competition bonus after the base handling.
    /// </summary>
    protected override void MarchChanged(UpdateTypes type, int cityId, string key)
    {
        base.MarchChanged(type, cityId, key);
        UpdateCompetitionBonus();
    }

    protected override void UpdateData()
    {
        base.UpdateData();
        UpdatePosition();
    }

    /// <summary>
    /// Own marches show their target location's coordinates; foreign marches show the point of
    /// Data's city.
    /// </summary>
    protected virtual void UpdatePosition()
    {
        Point point = MarchBase.Location.Point;

        if (!IsMyMarch)
        {
            point = Data.City.Point;
        }
        
        Position = Helper.CoordToUIString(point, true);
    }

    /// <summary>
    /// For foreign marches the text names the player's own location and, only when the march count
    /// may be shown, the attacking jarl. Own marches pick city or location wording by direction,
    /// depending on whether the target is a player city.
    /// </summary>
    protected override string GetAttackDescription()
    {
        if (!IsMyMarch)
        {
            if (!DataHelper.CanShowMarchValue(MarchBase, MarchValueType.Count))
            {
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YourLocationNAttacksUnknownJarl), 
                                                        GetMyLocationName());
            }

            return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YourLocationNAttacksJarlN), 
                                                    GetMyLocationName(), GetOtherUserName());
        }

        bool isCity = MarchBase.Location.Type == LocationType.PlayerCity;
        switch (MarchBase.Direction)
        {
            case MarchDirection.OutwardAttack:
            case MarchDirection.OutwardAttackFromOutside:
                if (isCity)
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouAttackCityOfJarlN), 
                                                    GetOtherUserName());
                }

                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouAttackLocationN), GetOtherLocationName());

            case MarchDirection.Conquer:
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.ResourceProductionInLocationNInProgress), GetOtherLocationName());

            case MarchDirection.InwardReturn:
                if (isCity)
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN),
                                                    GetOtherUserName());
                }

                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());
            default:
                return "TODO";
        }
    }

    /// <summary>
    /// Stone-circle targets use location wording; other outward reinforcements name the receiving
    /// jarl for own marches, or the sending jarl and the player's location for foreign ones.
    /// </summary>
    protected override string GetReinforceDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.OutwardAttack:
            case MarchDirection.OutwardAttackFromOutside:
                if (MarchBase.Location.Type == LocationType.StoneCircle)
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.ReinforceSendInLocationN), 
                                                    GetOtherLocationName());
                }

                if (IsMyMarch)
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouSentReinforcementsToJarlN),
                                                    GetOtherUserName());
                }

                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.JarlNSentReinforcementToLocationN), 
                                                GetOtherUserName(), GetMyLocationName());

            case MarchDirection.InwardReturn:
                if (MarchBase.Location.Type == LocationType.StoneCircle)
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());
                }
                
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN),
                                                        GetOtherUserName());
            default:
                return "TODO";
        }
    }

    /// <summary>
    /// Stone circles, monster lairs and resource locations use location wording; any other target
    /// is treated as a jarl's city.
    /// </summary>
    protected override string GetSpyDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.OutwardAttack:
            case MarchDirection.OutwardAttackFromOutside:
            case MarchDirection.Conquer:
                if (MarchBase.Location.Type == LocationType.StoneCircle || MarchBase.Location.IsMonsterLair || DataHelper.IsResourceLocation(MarchBase.Location.Type))
                {
                    return string.Format(GetDescriptionText(Language.ReportsMoreDetailed_Dialogs.YouSentEspionageToLocationN), GetOtherLocationName());
                }

                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouSentEspionageIntoCityJarlN),
                                                        GetOtherUserName());

            case MarchDirection.InwardReturn:
                if (MarchBase.Location.Type == LocationType.StoneCircle || MarchBase.Location.IsMonsterLair || DataHelper.IsResourceLocation(MarchBase.Location.Type))
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());
                }

                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN),
                                                        GetOtherUserName());
            default:
                return "TODO";
        }
    }

    /// <summary>
    /// Own outward support names the receiving jarl and location; a foreign one says that jarl sent
    /// the player resources.
    /// </summary>
    protected override string GetSupportDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.OutwardAttack:
            case MarchDirection.OutwardAttackFromOutside:
                if (IsMyMarch)
                {
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouSentResourcesToJarlNInCityN),
                                                            GetOtherUserName(), GetOtherLocationName());
                }

                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.JarlNSentYouResources), GetOtherUserName());

            case MarchDirection.InwardReturn:
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN),
                                                    GetOtherLocationName());
            default:
                return "TODO";
        }
    }

    /// <summary>
    /// Conquer marches use the conquest-duration bonus except on gold locations, where nothing is
    /// recomputed and the previous values remain; every other direction uses the attack-duration
    /// bonus.
    /// </summary>
    private void UpdateCompetitionBonus()
    {
        if (_march.Direction == MarchDirection.Conquer)
        {
            if (!DataHelper.IsGoldLocation(_march.Location.Type))
            {
                UpdateCompetitionBonus(BonusType.ConquestDuration);
            }
        }
        else
        {
            UpdateCompetitionBonus(BonusType.AttackDuration);
        }
    }

    /// <summary>
    /// The bonus is displayed only after the forced tutorial ends and when the value is above 0;
    /// for a value of 15 the text is a minus sign followed by the formatted percent of 15. When the
    /// hint cannot be registered, any earlier target with this id is removed.
    /// </summary>
    private void UpdateCompetitionBonus(BonusType bonusType)
    {
        _competitionBonusValue = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(bonusType);
        CompetitionBonusTime = TutorialManager.Instance.ForceTutorialFinished && _competitionBonusValue > 0;
        CompetitionBonusTimeValue = string.Format("-{0}", Helper.FormatPercent(_competitionBonusValue.ToString()));

        if (!TryRegisterCompetitionHint())
        {
            _hint.UnregisterTarget(CompetitionHintId);
        }
    }

    /// <summary>
    /// Returns false when the bonus is hidden or either object under progress/ProgressValue is
    /// missing; otherwise registers the bonus element as the hint target beside the timer.
    /// </summary>
    private bool TryRegisterCompetitionHint()
    {
        if (!CompetitionBonusTime)
        {
            return false;
        }

        GameObject timer = Instance.transform.Find("progress/ProgressValue/Timer").gameObject;

        if (!timer)
        {
            return false;
        }

        GameObject bonus = Instance.transform.Find("progress/ProgressValue/CompetitionBonusTime").gameObject;

        if (!bonus)
        {
            return false;
        }

        _hint.RegisterTarget(bonus, timer, this, CompetitionHintShowHandler, null, 5f, CompetitionHintId);

        return true;
    }

    /// <summary>
    /// Builds the hint text at show time from the cached value, wrapping the label and the percent
    /// in bracketed colour tags, each closed by [-].
    /// </summary>
    private void CompetitionHintShowHandler()
    {
        PanelData data = new PanelData();
        data.Set("text", string.Format("[FFE49C]" + Language.Common.TimeDicreasedOn, "[-][FEDF03]" + Helper.FormatPercent(_competitionBonusValue.ToString()) + "[-]"));
        _hint.SetData(data);
    }

    private void CompetitionsChangedHandler()
    {
        UpdateCompetitionBonus();
    }

    /// <summary>
    /// Unsubscribes first so only this reply opens the enemy panel, then passes the statistics to
    /// it under the "user" key.
    /// </summary>
    private void EnemyManager_StatisticReceived(UserStatistic v)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;

        PanelData data = new PanelData();
        data.Set("user", v);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data, -1f);
    }
}
