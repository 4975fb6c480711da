/*
 * Abstract search-result entry for a city on the world map. It exposes bindable properties for the
 * icon, title, alliance text, march state, countdown and owner state, and CreateControls fills
 * them from the location's user and picks which action buttons to show. Friendship comes from the
 * base IsFriend, the title from the subclass's UpdateTitle, and any march at the point from the
 * base GetMarch. While an outbound march is moving, MarchWaitHandler reschedules itself through
 * Helper.Wait to refresh TimeLeft. Clean stops that wait with the same key, built from the march's
 * hash code.
 */
using Data;
using Server;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class CityLocation: SentinelLocation {
    private readonly EZData.Property<bool> _privateMarchComingProperty = new EZData.Property<bool>();
    public EZData.Property<bool> MarchComingProperty {
        get {
            return _privateMarchComingProperty;
        }
    }
    public bool MarchComing {
        get {
            return MarchComingProperty.GetValue();
        }
        set {
            MarchComingProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<UnityEngine.Texture2D> _privateCityIconProperty = new EZData.Property<UnityEngine.Texture2D>();
    public EZData.Property<UnityEngine.Texture2D> CityIconProperty {
        get {
            return _privateCityIconProperty;
        }
    }
    public UnityEngine.Texture2D CityIcon {
        get {
            return CityIconProperty.GetValue();
        }
        set {
            CityIconProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();
    public EZData.Property<string> TitleProperty {
        get {
            return _privateTitleProperty;
        }
    }
    public string Title {
        get {
            return TitleProperty.GetValue();
        }
        set {
            TitleProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateTypeTextProperty = new EZData.Property<string>();
    public EZData.Property<string> TypeTextProperty {
        get {
            return _privateTypeTextProperty;
        }
    }
    public string TypeText {
        get {
            return TypeTextProperty.GetValue();
        }
        set {
            TypeTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateCapturedInfoTextProperty = new EZData.Property<string>();
    public EZData.Property<string> CapturedInfoTextProperty {
        get {
            return _privateCapturedInfoTextProperty;
        }
    }
    public string CapturedInfoText {
        get {
            return CapturedInfoTextProperty.GetValue();
        }
        set {
            CapturedInfoTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateTimeLeftProperty = new EZData.Property<string>();
    public EZData.Property<string> TimeLeftProperty {
        get {
            return _privateTimeLeftProperty;
        }
    }
    public string TimeLeft {
        get {
            return TimeLeftProperty.GetValue();
        }
        set {
            TimeLeftProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Integer copy of State, written at the end of CreateControls, for bindings that need a number
    /// instead of the enum.
    /// </summary>
    private readonly EZData.Property<int> _privateLocationOwnerStateProperty = new EZData.Property<int>();
    public EZData.Property<int> LocationOwnerStateProperty {
        get {
            return _privateLocationOwnerStateProperty;
        }
    }
    public int LocationOwnerState {
        get {
            return LocationOwnerStateProperty.GetValue();
        }
        set {
            LocationOwnerStateProperty.SetValue(value);
        }
    }

    /// <summary>
    /// March found at this location by CreateControls; its hash code also keys the countdown wait
    /// that Clean stops.
    /// </summary>
    private MarchData _currentMarch;
    

    protected CityLocation(WorldLocationData worldLocationData) : base(worldLocationData, "BuildingsPanel/Sentinel/SearchTab/Item/Locations/CityLocation") {
    }

    /// <summary>
    /// Called from CreateControls with the IsFriend result before State is assigned.
    /// </summary>
    protected abstract void UpdateTitle(bool isFriend);

    /// <summary>
    /// Gates the Attack and Spy buttons. Outside a kingdom competition it is true, and so is a null
    /// target user or one at or above the level read from Commons. Below that level, a target in an
    /// alliance (id not 0) is allowed, and so is a phantom target while the viewer has none; the
    /// remaining cases are decided by the kingdom test below.
    /// </summary>
    private bool CanAttackUser {
        get {
            if (!CoreBase.Game.CompetitionsManager.KingdomCompetitionIsActive)
            {
                return true;
            }

            UserData userData = WorldLocationData.Data.User; 
            float workingSchemeUserCircleLevel = CoreBase.Game.Dictionary.Commons[CommonConstants.WorkingSchemeUserCircleLevel].Value;

            if (userData != null && userData.CityLevel < workingSchemeUserCircleLevel)
            {
                if(userData.Alliance != null && userData.Alliance.Id != 0)
                {
                    return true;
                }

                CityData currentUserCity = CoreBase.Game.User.CurrentCity;
                // The Z of the location's point is compared with the viewer city's KingdomId.
                int kingdomId = WorldLocationData.Data.Point.Z;

                if (currentUserCity.CityPhantom == null && userData.CityPhantom != null)
                {
                    return true;
                }

                // Example: a viewer without a phantom in kingdom 3, a target at Z 3 without a
                // phantom: all three tests fail, so the result is true; the same viewer in kingdom
                // 4 gets false.
                if ((currentUserCity.CityPhantom != null && currentUserCity.KingdomId == kingdomId) 
                    || ((currentUserCity.CityPhantom == null && currentUserCity.KingdomId != kingdomId)
                        || userData.CityPhantom != null))
                {                    
                    return false;
                }

                return true;
            }

            return true;
        }
    }

    public override void Clean()
    {
        base.Clean();
        if (_currentMarch != null)
        {
            // The key must match the one MarchWaitHandler builds, or the countdown keeps running
            // after Clean.
            Helper.StopWait("march" + _currentMarch.GetHashCode());
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        UserData user = WorldLocationData.Data.User;

        Helper.LoadUserAvatar(user.Photo, CityIconProperty);

        bool isFriend = IsFriend();

        UpdateTitle(isFriend);
        State = isFriend ? LocationState.FriendFriendState : LocationState.EnemyLocationState;
        
        // Alliance id 0 counts as no alliance; otherwise the tag in brackets comes before the
        // name, e.g. tag ABC and name Wolves give [ABC]Wolves.
        if (AllianceData == null || AllianceData.Id == 0) {
            TypeText = string.Empty;
        } else {
            TypeText = "[" + this.AllianceData.Tag + "]" + this.AllianceData.Name;
        }

        _currentMarch = GetMarch();

        // Any march found gives a single Withdraw button; only a Movement march also shows the
        // incoming flag and the countdown.
        if (_currentMarch != null) {
            Buttons.AddButton(Language.Common.Withdraw, Recall);
            
            if (_currentMarch.Direction == MarchDirection.Movement) {
                MarchComing = true;
                CapturedInfoText = Language.WatchTower_Dialog.MarchTroops;
                MarchWaitHandler();
            }
        } else {
            // Without a march, allies get Reinforcement and Help, enemies get Attack and Spy only
            // when CanAttackUser allows, and otherwise no buttons are added.
            if (IsFriend()) {
                Buttons.AddButton(Language.Common.Reinforcement, Reinforce);
                Buttons.AddButton(Language.Common.Help, Help);
            } else if (CanAttackUser) {
                Buttons.AddButton(Language.Common.Attack, Attack);
                Buttons.AddButton(Language.Common.Spy, Spy);
            }
        }

        LocationOwnerState = (int)State;
    }

    /// <summary>
    /// Refreshes TimeLeft and waits 0.3 seconds again only while more than one second remains; e.g.
    /// at 0.8 seconds left the text is written once and the chain ends. A null Data or march also
    /// ends it.
    /// </summary>
    private void MarchWaitHandler() {
        if (Data == null) {
            return;
        }

        if (_currentMarch == null) {
            return;
        }

        TimeLeft = Helper.SecondsToString(_currentMarch.RemainingTime, " ");

        if (_currentMarch.RemainingTime > 1f) {
            Helper.Wait(0.3f, MarchWaitHandler, "march" + _currentMarch.GetHashCode());
        }
    }
}
