/*
 * Shows one slot of a joint assault's participant list as a bindable list item whose state is
 * Filled, Free or Blocked. Free and Blocked slots show a description and a button; for Free slots
 * it opens the join-march panel, and for Blocked slots it opens the slot-unlock dialog. Filled
 * slots show the participant's name, avatar and force count, plus a per-frame countdown of their
 * party's remaining time. Clicking a filled slot toggles an expanded view: it adds hero and unit
 * rows and, depending on who is viewing, a remove control or a remove-and-speedup control.
 * CreateControls subscribes to the assault manager's party update and arrival events, and Clean
 * and RemoveUser unsubscribe them.
 */
using System;
using System.Collections.Generic;
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class AssaultPartyListItem : DynamicControl
{
    /// <summary>
    /// A Filled slot belongs to a participating party, a Free slot can be joined, and a Blocked
    /// slot must be unlocked first; only Filled slots expand on click or run the countdown.
    /// </summary>
    public enum PartyItemState
    {
        Filled,
        Free,
        Blocked
    }
    
    /// <summary>
    /// Bindable backing stores; each is exposed below both as the Property object and as a value
    /// accessor that reads and writes through it.
    /// </summary>
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<float> _privateProgressValueProperty = new Property<float>();
    private readonly Property<string> _privateProgressStringProperty = new Property<string>();
    private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
    private readonly Property<Vector3> _privateProgressSliderPositionProperty = new Property<Vector3>();
    private readonly Property<Vector3> _privateProgressSliderScaleProperty = new Property<Vector3>();
    private readonly Property<string> _privatePlayerNameProperty = new Property<string>();
    private readonly Property<string> _privateWarriorsCountProperty = new Property<string>();
    private readonly Property<bool> _privateArrowDownProperty = new Property<bool>();
    private readonly Property<int> _privateNumberProperty = new Property<int>();
    private readonly Property<bool> _privatePlaceFilledProperty = new Property<bool>();
    private readonly Property<string> _privateDescriptionProperty = new Property<string>();
    private readonly Property<string> _privateButtonCaptionProperty = new Property<string>();
    private readonly Property<string> _privateNotFilledImageProperty = new Property<string>();
    private readonly Property<bool> _privateProgressVisibleProperty = new Property<bool>();
    private readonly Property<string> _privateWarriorsIsHereAndWaitingProperty = new Property<string>();
    private readonly Property<bool> _privateButtonDisabledProperty = new Property<bool>();
    private readonly Property<bool> _privateButtonTransporantProperty = new Property<bool>();
    
    /// <summary>
    /// Raised at the end of every Click that passes the Filled check, with the current party data,
    /// after the item has been expanded or collapsed.
    /// </summary>
    public ParameterHandler<AssaultPartyData> Clicked;
    protected AssaultPartyData _partyData;
    protected AssaultData _assaultData;

    private bool _progressLeftToRight;
    private DateTime _changeStatusTime;
    private DateTime _createTime;
    private DateTime _currentTime;
    private int _index;
    private bool _isUserInAssault;

    /// <summary>
    /// Extra control added on expand: an AssaultPartyRemoveMember when the viewer created the
    /// assault, or an AssaultPartyInfoButtonsBlock when the viewer owns this party; null when
    /// collapsed or when neither applies.
    /// </summary>
    private DynamicControl _removeMember;

    /// <summary>
    /// Only stores the arguments; bound values are filled later by CreateControls and CreateItem. A
    /// slot is Blocked unless another state is passed.
    /// </summary>
    public AssaultPartyListItem(AssaultPartyData party, AssaultData assaultassault, int index, 
        PartyItemState itemState = PartyItemState.Blocked, bool isUserInAssault = false) : base("Assault/AssaultMemberInfo")
    {
        _index = index;
        _partyData = party;
        _assaultData = assaultassault;
        ItemState = itemState;
        _isUserInAssault = isUserInAssault;
    }

    #region Properties
    public Property<bool> ClickEffectEnableProperty
    {
        get { return _privateClickEffectEnableProperty; }
    }
    
    public bool ClickEffectEnable
    {
        get { return ClickEffectEnableProperty.GetValue(); }
        set { ClickEffectEnableProperty.SetValue(value); }
    }
    
    public Property<float> ProgressValueProperty
    {
        get { return _privateProgressValueProperty; }
    }
    
    public float ProgressValue
    {
        get { return ProgressValueProperty.GetValue(); }
        set { ProgressValueProperty.SetValue(value); }
    }
    
    public Property<string> ProgressStringProperty
    {
        get { return _privateProgressStringProperty; }
    }
    
    public string ProgressString
    {
        get { return ProgressStringProperty.GetValue(); }
        set { ProgressStringProperty.SetValue(value); }
    }
    
    public Property<Texture2D> ImageProperty
    {
        get { return _privateImageProperty; }
    }
    
    public Texture2D Image
    {
        get { return ImageProperty.GetValue(); }
        set { ImageProperty.SetValue(value); }
    }
    
    public Property<Vector3> ProgressSliderPositionProperty
    {
        get { return _privateProgressSliderPositionProperty; }
    }
    
    public Vector3 ProgressSliderPosition
    {
        get { return ProgressSliderPositionProperty.GetValue(); }
        set { ProgressSliderPositionProperty.SetValue(value); }
    }
    
    public Property<Vector3> ProgressSliderScaleProperty
    {
        get { return _privateProgressSliderScaleProperty; }
    }
    
    public Vector3 ProgressSliderScale
    {
        get { return ProgressSliderScaleProperty.GetValue(); }
        set { ProgressSliderScaleProperty.SetValue(value); }
    }
    
    public Property<string> PlayerNameProperty
    {
        get { return _privatePlayerNameProperty; }
    }
    
    public string PlayerName
    {
        get { return PlayerNameProperty.GetValue(); }
        set { PlayerNameProperty.SetValue(value); }
    }
    
    public Property<string> WarriorsCountProperty
    {
        get { return _privateWarriorsCountProperty; }
    }
    
    public string WarriorsCount
    {
        get { return WarriorsCountProperty.GetValue(); }
        set { WarriorsCountProperty.SetValue(value); }
    }
    
    public Property<bool> ArrowDownProperty
    {
        get { return _privateArrowDownProperty; }
    }
    
    public bool ArrowDown
    {
        get { return ArrowDownProperty.GetValue(); }
        set { ArrowDownProperty.SetValue(value); }
    }
    
    public Property<int> NumberProperty
    {
        get { return _privateNumberProperty; }
    }
    
    public int Number
    {
        get { return NumberProperty.GetValue(); }
        set { NumberProperty.SetValue(value); }
    }
    
    public Property<bool> PlaceFilledProperty
    {
        get { return _privatePlaceFilledProperty; }
    }
    
    public bool PlaceFilled
    {
        get { return PlaceFilledProperty.GetValue(); }
        set { PlaceFilledProperty.SetValue(value); }
    }
    
    public Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }
    
    public Property<string> ButtonCaptionProperty
    {
        get { return _privateButtonCaptionProperty; }
    }
    
    public string ButtonCaption
    {
        get { return ButtonCaptionProperty.GetValue(); }
        set { ButtonCaptionProperty.SetValue(value); }
    }
    
    public Property<string> NotFilledImageProperty
    {
        get { return _privateNotFilledImageProperty; }
    }
    
    public string NotFilledImage
    {
        get { return NotFilledImageProperty.GetValue(); }
        set { NotFilledImageProperty.SetValue(value); }
    }
    
    public Property<bool> ProgressVisibleProperty
    {
        get { return _privateProgressVisibleProperty; }
    }
    
    public bool ProgressVisible
    {
        get { return ProgressVisibleProperty.GetValue(); }
        set { ProgressVisibleProperty.SetValue(value); }
    }

    public Property<string> WarriorsIsHereAndWaitingProperty
    {
        get { return _privateWarriorsIsHereAndWaitingProperty; }
    }
    
    public string WarriorsIsHereAndWaiting
    {
        get { return WarriorsIsHereAndWaitingProperty.GetValue(); }
        set { WarriorsIsHereAndWaitingProperty.SetValue(value); }
    }
    
    public Property<bool> ButtonDisabledProperty
    {
        get { return _privateButtonDisabledProperty; }
    }
    
    public bool ButtonDisabled
    {
        get { return ButtonDisabledProperty.GetValue(); }
        set { ButtonDisabledProperty.SetValue(value); }
    }
    
    public Property<bool> ButtonTransporantProperty
    {
        get { return _privateButtonTransporantProperty; }
    }
    
    public bool ButtonTransporant
    {
        get { return ButtonTransporantProperty.GetValue(); }
        set { ButtonTransporantProperty.SetValue(value); }
    }
    #endregion

    #region Methods
    public void PressStart()
    {
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }
    
    /// <summary>
    /// Toggles the expanded view of a filled slot; Free and Blocked slots ignore clicks.
    /// </summary>
    public void Click()
    {
        if (ItemState != PartyItemState.Filled)
            return;
        
        // ArrowDown doubles as the expanded flag: true after the toggle means build the rows,
        // false means tear them down.
        ArrowDown = !ArrowDown;
        
        if (ArrowDown)
        {
            AddSpacingBeforeHero();
            
            if (_partyData.Hero != null)
            {
                AddChild(IoCSetup.Resolve<AssaultPartyUnitInfo>(null, AssaultPartyUnitInfo.PanelType.Hero, _partyData.Hero));
                AddSeparator();
            }
            
            foreach (UnitData unit in _partyData.UnitList)
            {
                AddChild(IoCSetup.Resolve<AssaultPartyUnitInfo>(unit));
                
                // Separators go only between unit rows: three units give two separators and none
                // follows the last.
                if(_partyData.UnitList.IndexOf(unit) < _partyData.UnitList.Count - 1)
                    AddSeparator();
            }
            
            // The creator's own party never gets a remove control, and none is offered once the
            // assault has executed. Because this party's user differs from the creator here, at
            // most one of the two branches below can run.
            if (_partyData.User.Id != _assaultData.UserCreator.Id && 
                _assaultData.Status != AssaultStatus.Executed)
            {
                if (_assaultData.UserCreator.Id == CoreBase.Game.User.Id)
                {
                    // The creator viewing another member's party can exclude that member.
                    _removeMember = new AssaultPartyRemoveMember();
                    ((AssaultPartyRemoveMember)_removeMember).Clicked += RemoveMemberClickHandler;
                    
                    AddChild(_removeMember);
                }
                
                if (_partyData.User.Id == CoreBase.Game.User.Id)
                {
                    // The party's own user gets a remove (leave) button and a speedup button.
                    _removeMember = new AssaultPartyInfoButtonsBlock();
                    ((AssaultPartyInfoButtonsBlock)_removeMember).RemoveClicked += RemoveMemberClickHandler;
                    ((AssaultPartyInfoButtonsBlock)_removeMember).SpeedupClicked += SpeedupClickHandler;
                    
                    AddChild(_removeMember);
                }
            }
        }
        else
        {
            // Collapse: detach and drop the extra control, remove the added rows, and return to
            // the collapsed height.
            CleanRemoveMamber(true);
            CleanChilds();
            UpdateWidgetHeight();
        }

        Update();
        
        if(Clicked != null)
            Clicked(_partyData);
    }

    /// <summary>
    /// Acts only for Free and Blocked slots; for Free, the checks below must pass in order: a march
    /// can be sent from the current city, there are units for the capture march type, and the
    /// assault still has unit capacity.
    /// </summary>
    public void ButtonClick()
    {
        if (ItemState == PartyItemState.Free)
        {
            if (!MarchManager.CanSendMarch(CoreBase.Game.User.CurrentCityId, true))
                return;

            if (!DataHelper.HasUnits(MarchType.WarOfVikingsCapture))
            {
                PanelManager.OpenAlertDialog(Language.Common.Capture, Language.Message.NoAvailableForces,
                                             PanelManager.Back, Language.Common.Close);
                return;
            }

            // Free capacity is MaxUnits minus CurrentUnits; with 5000 of 5000 used it is 0, and
            // the warning shows that same difference.
            var freeSlot = GetMaxMarchUnit(Data.CityId);

            if (freeSlot <= 0)
            {
				PanelManager.OpenWarningDialog(string.Format(Language.Message.Warnings[74], _assaultData.MaxUnits - _assaultData.CurrentUnits));
                return;
            }

            // The send panel opens from the current city towards the creator's location, with the
            // join march type, the assault and its TimeId passed as named values.
            PanelData data = new PanelData();
            data.CityId = CoreBase.Game.User.CurrentCityId;
            data.WorldLocation = new WorldLocationData(_assaultData.UserCreator.Location.Point,
                                                       _assaultData.UserCreator.Location, 0f);

            data.Set("marchType", MarchType.WarOfVikingsJoin);
            data.Set("assaultData", _assaultData);
            data.Set("startTime", _assaultData.TimeId);
            
            PanelManager.Instance.OpenPanel(typeof(WorldSendAssaultPanel)
                                            , data);
        }
        else if (ItemState == PartyItemState.Blocked)
        {
            // Blocked slots open the unlock dialog for this assault.
            PanelData data = new PanelData();
            data.Set("assaultData", _assaultData);
            PanelManager.Instance.OpenPanel(typeof(UnlockAssaultSlotDialog), data);
        }
    }

    /// <summary>
    /// 0 when the item has no party data.
    /// </summary>
    public int UserId
    {
        get
        {
            return _partyData != null ? _partyData.User.Id : 0;
        }
    }
    #endregion

    #region Protected Properties
    /// <summary>
    /// Set only by the constructor, UpdateItem and RemoveUser; Click, FrameUpdate and CreateItem
    /// branch on it.
    /// </summary>
    public PartyItemState ItemState { get; private set; }

    /// <summary>
    /// Content goes under the instance's child named Table; Transform.Find returns null if the
    /// prefab has no such child.
    /// </summary>
    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("Table"); }
    }

    /// <summary>
    /// Mirrors the progress slider: left-to-right keeps scale x at 1 and moves the slider to
    /// negative x, otherwise scale x is -1 and x is positive. For example, x 40 becomes -40 for
    /// left-to-right and stays 40 otherwise; y and z are kept.
    /// </summary>
    protected bool ProgressLeftToRight
    {
        get { return _progressLeftToRight; }
        set
        {
            _progressLeftToRight = value;
            
            ProgressSliderScale = new Vector3(_progressLeftToRight ? 1 : -1, 1, 1);
            var position = ProgressSliderPosition;
            ProgressSliderPosition = new Vector3(Mathf.Abs(position.x) * (_progressLeftToRight ? -1 : 1), position.y, position.z);
        }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Rebinds the item to new data and state, then refreshes bound values through CreateItem
    /// without resubscribing to events.
    /// </summary>
    public void UpdateItem(AssaultPartyData assaultPartyData, AssaultData assaultData, 
        PartyItemState itemState, bool isUserInAssault = false)
    {
        _partyData = assaultPartyData;
        _assaultData = assaultData;
        
        // An expanded filled slot that becomes Free is collapsed first; Click must run while
        // ItemState is still Filled, or it would return without collapsing.
        if(ItemState == PartyItemState.Filled && itemState == PartyItemState.Free && ArrowDown)
            Click();
        
        ItemState = itemState;
        _isUserInAssault = isUserInAssault;
        
        CreateItem();
    }

    /// <summary>
    /// Turns the slot into an empty Free slot: it collapses it, resets the height and rebuilds
    /// through CreateControls. The handlers are removed first because CreateControls adds them
    /// again, and a C# handler added twice runs twice.
    /// </summary>
    public void RemoveUser()
    {
        ItemState = PartyItemState.Free;
        ArrowDown = false;
        CleanRemoveMamber(true);
        CleanChilds();
        Instance.GetComponent<UIWidget>().height = 123;
        CoreBase.Game.AssaultManager.AssaultPartyUpdate -= AssaultPartyUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyReached -= AssaultPartyReachedHandler;
        CreateControls();
    }

    /// <summary>
    /// Detaches the extra control and the assault manager handlers so those events stop calling
    /// into this item.
    /// </summary>
    public override void Clean()
    {
        base.Clean();
        
        CleanRemoveMamber(true);
        
        CoreBase.Game.AssaultManager.AssaultPartyUpdate -= AssaultPartyUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyReached -= AssaultPartyReachedHandler;
    }

    /// <summary>
    /// Runs each frame after the base update; only filled slots refresh their countdown.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();

        if (ItemState != PartyItemState.Filled) 
            return;
        
        UpdateTime();
    }

    /// <summary>
    /// Skipped while the panel is cleaning. ProgressValue is the elapsed share of the party's total
    /// time, rising towards 1 as RemainingTime falls.
    /// </summary>
    protected virtual void UpdateTime()
    {
        if (IsPanelCleaning) 
            return;
        
        // The plain time text is stored first because FormatProgressString wraps the current
        // ProgressString value.
        ProgressString = Helper.SecondsToString(_partyData.RemainingTime, " ");
        ProgressString = FormatProgressString();
        ProgressValue = 1 - _partyData.RemainingTime / _partyData.TotalTime;
        UpdateProgressState();
    }

    /// <summary>
    /// Empty hook that Click calls before the hero row; subclasses can add spacing.
    /// </summary>
    protected virtual void AddSpacingBeforeHero()
    {
        
    }

    /// <summary>
    /// Empty hook that Click calls after the hero row and between unit rows.
    /// </summary>
    protected virtual void AddSeparator()
    {
        
    }

    /// <summary>
    /// Picks one of two markup tags depending on whether the party needs more time than the assault
    /// has left, and closes the tag after the text.
    /// </summary>
    protected virtual string FormatProgressString()
    {
        return (_partyData.RemainingTime > _assaultData.RemainingTime ? "[8D0802]" : "[FFE49C]") + ProgressString + "[-]";
    }

    /// <summary>
    /// Detaches this item's handlers from the extra control and clears the field; it does nothing
    /// when there is no control. The control's own Clean is called only when isCleaning is false,
    /// which only UpdateProgressState passes.
    /// </summary>
    private void CleanRemoveMamber(bool isCleaning)
    {
        if (_removeMember == null)
            return;
        
        // Any control that is not an AssaultPartyRemoveMember is treated as an
        // AssaultPartyInfoButtonsBlock, matching the two types Click creates.
        if(_removeMember is AssaultPartyRemoveMember)
            ((AssaultPartyRemoveMember)_removeMember).Clicked -= RemoveMemberClickHandler;
        else
        {
            ((AssaultPartyInfoButtonsBlock)_removeMember).RemoveClicked -= RemoveMemberClickHandler;
            ((AssaultPartyInfoButtonsBlock)_removeMember).SpeedupClicked -= SpeedupClickHandler;
        }

        if(!isCleaning)
            _removeMember.Clean();
        _removeMember = null;
    }

    /// <summary>
    /// Resets to the same collapsed height that RemoveUser sets; subclasses may override it.
    /// </summary>
    protected virtual void UpdateWidgetHeight()
    {
        UIWidget.height = 123;
    }

    /// <summary>
    /// Builds the marked-up forces text as the party's unit count over the assault's MaxUnits, both
    /// formatted by Helper with a comma separator.
    /// </summary>
    protected virtual string FormatWarriorsCount()
    {
        return "[553615]" + Language.WarBloc_Dialog.Forces + " [b][8E0802]" + Helper.FormatNumberWithSeparator(_partyData.UnitCount, 0, ",", false) + "/[-]"
        + Helper.FormatNumberWithSeparator(_assaultData.MaxUnits, 0, ",", false) + "[-][/b]";
    }

    /// <summary>
    /// Only reached for non-filled slots: Free gets one sprite name, and Blocked gets the lock
    /// sprite.
    /// </summary>
    protected virtual string GetItemStateIcon()
    {
        return ItemState == PartyItemState.Free ? "tile_unknown" : "lock_1";
    }

    /// <summary>
    /// Number is one-based, so index 0 shows 1. Subscribes to the manager's events after the first
    /// build; Clean or RemoveUser must run to unsubscribe.
    /// </summary>
    protected override void CreateControls()
    {
        Number = _index + 1;
        
        WarriorsIsHereAndWaiting = Language.OnslaughtMoreDetailed_Dialog.ForcesArrivedAndAwaitBeginningOfOnslaught;

        CreateItem();

        CoreBase.Game.AssaultManager.AssaultPartyUpdate += AssaultPartyUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyReached += AssaultPartyReachedHandler;
    }
    
    /// <summary>
    /// True if any march of the user's current city is an assault march with this assault id.
    /// </summary>
    private static bool IsUserHasMarchInThisAssault(string assaultId)
    {
        foreach (KeyValuePair<string, MarchData> pair in CoreBase.Game.User.CurrentCity.March)
        {
            if(pair.Value.IsAssault && pair.Value.AssaultId == assaultId)
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// Returns MaxUnits minus CurrentUnits truncated to int; it is zero or negative once the
    /// assault is full.
    /// </summary>
    protected int GetMaxMarchUnit(int CityId)
    {
        float value = DataHelper.GetBuildingBonus(DictionaryInfo.BuildingType.MilitaryBlock, DictionaryInfo.BuildingBonusType.AssaultMaxUnits, CoreBase.Game.User.CurrentCity.Id);
        value = _assaultData.MaxUnits - _assaultData.CurrentUnits;
        return (int)value;
    }
    
    /// <summary>
    /// Refreshes the forces text and the progress-dependent state; runs on build and on each
    /// matching party update.
    /// </summary>
    protected void UpdateData()
    {
        WarriorsCount = FormatWarriorsCount();

        UpdateProgressState();
    }

    /// <summary>
    /// Fills bound values for the current state. Non-filled slots take their text, caption and icon
    /// from the state, and filled slots show the player's name, avatar and force data.
    /// </summary>
    private void CreateItem()
    {
        PlaceFilled = ItemState == PartyItemState.Filled;

        if (!PlaceFilled)
        {
            Description = ItemState == PartyItemState.Free ? Language.OnslaughtMoreDetailed_Dialog.YouCanSendYourForcesAndTakePartInJointOnslaught :
                Language.OnslaughtMoreDetailed_Dialog.YouCanDeblockThisSlotForOneMoreJarl;

            ButtonCaption = ItemState == PartyItemState.Free ? Language.Common.Participate : Language.Common.Unlock;
            NotFilledImage = GetItemStateIcon();

            // && binds tighter than ||, so the button is disabled if the assault has executed, or
            // if a Free slot is seen by a user already in the assault or with a march for it.
            if (_isUserInAssault && ItemState == PartyItemState.Free ||
                _assaultData.Status == AssaultStatus.Executed || IsUserHasMarchInThisAssault(_assaultData.Id) && ItemState == PartyItemState.Free)
            {
                ButtonDisabled = true;
            }
            else
            {
                // Otherwise the button is disabled when exactly one of the creator and the current
                // city has a CityPhantom; it is then also made transparent and the description is
                // replaced.
                ButtonDisabled = (_assaultData.UserCreator.CityPhantom != null && CoreBase.Game.User.CurrentCity.CityPhantom == null) 
                    || (_assaultData.UserCreator.CityPhantom == null && CoreBase.Game.User.CurrentCity.CityPhantom != null);
                    
                if (ButtonDisabled)
                {
                    ButtonTransporant = true;
                    
                    Description = Language.KingdomsWar.YouCannotJoinOnslaughtInAnotherKingdom;
                }
            }
        }
        else
        {
            PlayerName = _partyData.User.Name;
            Helper.LoadUserAvatar(_partyData.User.Photo, ImageProperty);

            UpdateData();
        }
    }

    /// <summary>
    /// ProgressVisible is true while at least half a second remains; the rest only affects the
    /// extra control on other members' parties.
    /// </summary>
    private void UpdateProgressState()
    {
        ProgressVisible = _partyData.RemainingTime >= 0.5;

        if (_partyData.User.Id == _assaultData.UserCreator.Id) 
            return;
        
        if (_removeMember == null)
            return;
        
        // After execution, the control is removed together with its own Clean, the height is reset
        // and the parent panel is refreshed.
        if (_assaultData.Status == AssaultStatus.Executed)
        {
            CleanRemoveMamber(false);
            UpdateWidgetHeight();
            
            ParentPanel.Update();
        }
        else
        {
            // For the owner's button block, the centred cancel button appears once the countdown
            // is hidden.
            var panel = _removeMember as AssaultPartyInfoButtonsBlock;
                
            if (panel != null) 
                panel.CenterCancelButtonVisible = !ProgressVisible;
        }
    }

    /// <summary>
    /// Asks for confirmation: the creator sees the exclude text and a member sees the leave text.
    /// Yes runs CancelAssault, and No goes back.
    /// </summary>
    private void RemoveMemberClickHandler()
    {
        PanelManager.OpenAlertDialog(
                Language.Message.Attention, 
                _assaultData.UserCreator.Id == CoreBase.Game.User.Id 
                    ? Language.Message.YouSureYouWantToExcludeThisJarlFromOnslaughtParticipantsList 
                    : Language.Message.YouSureYouWantToLeaveOnslaught, 
            CancelAssault, 
            Language.Common.Yes, 
            () => PanelManager.Back(), 
            Language.Common.Noo, false);
    }
    #endregion

    #region Event Handlers
    /// <summary>
    /// Ignores updates for other parties, merges matching data into the held object, and refreshes
    /// the text and progress state.
    /// </summary>
    private void AssaultPartyUpdateHandler(AssaultPartyData partyData)
    {
        if (_partyData == null)
            return;
        
        if (partyData.Id != _partyData.Id)
            return;
        
        _partyData.Update(partyData);
        
        UpdateData();
    }
    
    /// <summary>
    /// Plays the arrival sound only for this slot's assault and user.
    /// </summary>
    private void AssaultPartyReachedHandler(string assaultId, int userId)
    {
        if (_partyData == null || _assaultData.Id != assaultId || _partyData.User.Id != userId)
            return;

        SoundManager.Instance.PlaySoundByName("storming_come");
    }
    
    /// <summary>
    /// Closes the confirmation dialog first. The creator asks the server to remove this party's
    /// user. Any other user cancels their forward march for the assault; if there is none, their
    /// reinforcement is returned, and a warning is logged when neither is found.
    /// </summary>
    private void CancelAssault()
    {
        PanelManager.Back();
        
        if (_assaultData.UserCreator.Id == CoreBase.Game.User.Id)
        {
            if (_partyData != null)
                CoreBase.Server.Assault.RemoveMember(CoreBase.Game.User.CurrentCityId, _assaultData.Id, _partyData.User.Id);
        }
        else
        {
            MarchData marchData = DataHelper.GetAssaultForwardMarch(_assaultData.Id);
            
            if (marchData != null)
                MarchManager.CancelMarch(marchData);
            else
            {
                ReinforceData reinforceData = DataHelper.GetAssaultReinforce(_assaultData.Id);

                if (reinforceData == null)
                {
                    CoreBase.LogWarning("No march and reinforce for assault: '{0}'", _assaultData.Id);
                    return;
                }
                
                CoreBase.Server.March.ReturnReinforce(reinforceData.CityId, reinforceData.Key);
            }
        }
    }
    
    /// <summary>
    /// Uses the last march of the current city whose AssaultId matches and opens speedup for it;
    /// nothing happens if none matches.
    /// </summary>
    private void SpeedupClickHandler()
    {
        MarchData marchData = null;
        
        foreach (KeyValuePair<string, MarchData> pair in CoreBase.Game.User.CurrentCity.March)
        {
            if(_assaultData.Id == pair.Value.AssaultId)
                marchData = pair.Value;
        }
        
        if (marchData != null)
            PanelManager.ShowMarchSpeedup(CoreBase.Game.User.CurrentCityId, marchData.Key);
    }
    #endregion
}
