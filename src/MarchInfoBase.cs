/*
 * Drives one march entry in the city bar: the constructor fills the home castle and target icons,
 * and a set of bound EZData properties feeds the NGUI widgets. Two refresh paths share those
 * properties. FrameUpdate calls UpdateTime every frame to redraw the remaining time and bar fill.
 * CreateControls and each Update notice from MarchChanged call UpdateData, which recomputes the
 * button visibility, the bar direction and color, and the description and caption. Subclasses can
 * override the virtual update and description methods, while the markup helpers at the end wrap
 * every text piece in colored tags.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

/// <summary>
/// Base for march entries. It assumes the current user's city is loaded, because the constructor
/// and the assault checks read Game.User.CurrentCity directly.
/// </summary>
public abstract class MarchInfoBase : MarchControl
{
    /// <summary>
    /// Supplies the colors and the slider x position used below. It is resolved first in the
    /// constructor so that every later call finds it set.
    /// </summary>
    protected IMarchInfoBaseHelper _helper;
    private bool _progressLeftToRight;

    /// <summary>
    /// The left icon always shows the current city's castle at its level. The right icon depends on
    /// the march target and is skipped when the player may not see the target's user.
    /// </summary>
    protected MarchInfoBase(Data.MarchBaseData march, string prefabName)
        : base(march, prefabName)
    {
        _helper = IoCSetup.Resolve<IMarchInfoBaseHelper>();
        LeftUnknownVisible = false;
        
        // Uses the boost skin id when the city has one and skin 0 otherwise, so the castle icon
        // matches the city's current look.
        if (Game.User.CurrentCity.BoostSkin != null)
            SetImage(ImageLeftProperty, DataHelper.GetLocationIconPath(LocationType.Castle, Game.User.CurrentCity.Castle.Level, Game.User.CurrentCity.BoostSkin.Skin.Id));
        else
            SetImage(ImageLeftProperty, DataHelper.GetLocationIconPath(LocationType.Castle, Game.User.CurrentCity.Castle.Level ,0));
        

        // When the target user is hidden, the right question mark is shown and the method returns
        // before any right image is set, so no avatar or target icon leaks through.
        RightUnknownVisible = !DataHelper.CanShowMarchValue(march, MarchValueType.User);
        // Only the MarchData subclass carries a Monster, so monster lair previews are set only
        // when this cast succeeds.
        var marchData = march as Data.MarchData;
        if (RightUnknownVisible) return;
        
        // Picks the right image by target type. Castles load the owner's avatar, wonders use their
        // kingdom's small icon, and the six lair types use the march's own preview. Every other
        // type falls back to the generic location icon for its level and city skin.
        switch (march.Location.Type)
        {
            case LocationType.Castle:
                Helper.LoadUserAvatar(march.User.Photo, ImageRightProperty);
                break;
            case LocationType.Wonder:
                SetImage(ImageRightProperty, DataHelper.GetWonderByKingdom(march.Location.KingdomId).EmailIconSmall);
                break;
            case LocationType.MonsterLair:
                if (marchData != null) SetImage(ImageRightProperty, marchData.Monster.PreviewUrl);
                break;
            case LocationType.LairWood:
            case LocationType.LairStone:
            case LocationType.LairFood:
            case LocationType.LairIron:
            case LocationType.LairIllusion:
            case LocationType.LairSpirit:
                SetImage(ImageRightProperty, march.LairPreview);
                break;
            default:
                SetImage(ImageRightProperty, DataHelper.GetLocationIconPath(march.Location.Type, march.Location.Level, march.Location.CitySkinId));
                break;
        }
    }

    #region Properties
    
    
    //tooltip:Text left at the top of the window
    public EZData.Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }
    private readonly EZData.Property<string> _privateTitleProperty = new EZData.Property<string>();

    /// <summary>
    /// Each plain property in this region reads and writes its EZData property, so any value set
    /// here reaches the NGUI widget bound to that property.
    /// </summary>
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
    //tooltip:Description of march
    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

    public string Description
    {
        get
        {
            return DescriptionProperty.GetValue();
        }
        set
        {
            DescriptionProperty.SetValue(value);
        }
    }
    //tooltip:Sprite name in icons atlas for caption
    public EZData.Property<string> CaptionSpriteProperty
    {
        get { return _privateCaptionSpriteProperty; }
    }
    private readonly EZData.Property<string> _privateCaptionSpriteProperty = new EZData.Property<string>();

    public string CaptionSprite
    {
        get
        {
            return CaptionSpriteProperty.GetValue();
        }
        set
        {
            CaptionSpriteProperty.SetValue(value);
        }
    }
    // ON/OFF enemy Level label
    public EZData.Property<bool> EnemyLevelVisibleProperty
    {
        get { return _privateEnemyLevelVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateEnemyLevelVisibleProperty = new EZData.Property<bool>();

    /// <summary>
    /// Always reset to false by UpdateDescription, so the enemy level label stays hidden unless a
    /// subclass turns it on after the base call.
    /// </summary>
    public bool EnemyLevelVisible
    {
        get
        {
            return EnemyLevelVisibleProperty.GetValue();
        }
        set
        {
            EnemyLevelVisibleProperty.SetValue(value);
        }
    }
    // Enemy level
    public EZData.Property<int> EnemyLevelProperty
    {
        get { return _privateEnemyLevelProperty; }
    }
    private readonly EZData.Property<int> _privateEnemyLevelProperty = new EZData.Property<int>();

    /// <summary>
    /// Filled from the target location's level on every data refresh, whether or not the label is
    /// visible.
    /// </summary>
    public int EnemyLevel
    {
        get
        {
            return EnemyLevelProperty.GetValue();
        }
        set
        {
            EnemyLevelProperty.SetValue(value);
        }
    }
    // Value for progressbar
    //tooltip:Value for progressbar
    public EZData.Property<float> ProgressValueProperty
    {
        get { return _privateProgressValueProperty; }
    }
    private readonly EZData.Property<float> _privateProgressValueProperty = new EZData.Property<float>();

    /// <summary>
    /// Holds the share of the trip already covered, from 0 to 1. It is forced to 1 when the
    /// remaining time is hidden.
    /// </summary>
    public float ProgressValue
    {
        get
        {
            return ProgressValueProperty.GetValue();
        }
        set
        {
            ProgressValueProperty.SetValue(value);
        }
    }
    public EZData.Property<UIProgressBar.FillDirection> ProgressDirectionProperty
    {
        get { return _privateProgressDirectionProperty; }
    }
    private readonly EZData.Property<UIProgressBar.FillDirection> _privateProgressDirectionProperty = new EZData.Property<UIProgressBar.FillDirection>();

    /// <summary>
    /// Written only by the ProgressLeftToRight setter, together with the slider scale,
    /// IsLeftToRight and the slider x position, so the four values stay in step.
    /// </summary>
    public UIProgressBar.FillDirection ProgressDirection
    {
        get
        {
            return ProgressDirectionProperty.GetValue();
        }
        set
        {
            ProgressDirectionProperty.SetValue(value);
        }
    }
    // Text for progressbar
    //tooltip:Text for progressbar
    public EZData.Property<string> ProgressStringProperty
    {
        get { return _privateProgressStringProperty; }
    }
    private readonly EZData.Property<string> _privateProgressStringProperty = new EZData.Property<string>();

    public string ProgressString
    {
        get
        {
            return ProgressStringProperty.GetValue();
        }
        set
        {
            ProgressStringProperty.SetValue(value);
        }
    }
    //tooltip:Sprite name for progressbar
    // Sprite name for progressbar
    public EZData.Property<string> ProgressSpriteProperty
    {
        get { return _privateProgressSpriteProperty; }
    }
    private readonly EZData.Property<string> _privateProgressSpriteProperty = new EZData.Property<string>();

    /// <summary>
    /// Holds the color sprite name chosen by march type in UpdateProgressState. Types with no case
    /// there keep the previous value.
    /// </summary>
    public string ProgressSprite
    {
        get
        {
            return ProgressSpriteProperty.GetValue();
        }
        set
        {
            ProgressSpriteProperty.SetValue(value);
        }
    }
    //tooltip:Cancel button enabled
    // Cancel button enabled
    public EZData.Property<bool> CancelVisibleProperty
    {
        get { return _privateCancelVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateCancelVisibleProperty = new EZData.Property<bool>();

    /// <summary>
    /// Computed in UpdateButtonState from ownership, direction and the assault rules.
    /// </summary>
    public bool CancelVisible
    {
        get
        {
            return CancelVisibleProperty.GetValue();
        }
        set
        {
            CancelVisibleProperty.SetValue(value);
        }
    }
    //tooltip:Speedup button enabled

    // Speedup button enabled
    public EZData.Property<bool> SpeedupVisibleProperty
    {
        get { return _privateSpeedupVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateSpeedupVisibleProperty = new EZData.Property<bool>();

    public bool SpeedupVisible
    {
        get
        {
            return SpeedupVisibleProperty.GetValue();
        }
        set
        {
            SpeedupVisibleProperty.SetValue(value);
        }
    }
    //tooltip:Question mark label on the left
    // Question mark label on the left
    public EZData.Property<bool> LeftUnknownVisibleProperty
    {
        get { return _privateLeftUnknownVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateLeftUnknownVisibleProperty = new EZData.Property<bool>();

    /// <summary>
    /// The constructor sets this to false, because the left side always shows the player's own
    /// castle.
    /// </summary>
    public bool LeftUnknownVisible
    {
        get
        {
            return LeftUnknownVisibleProperty.GetValue();
        }
        set
        {
            LeftUnknownVisibleProperty.SetValue(value);
        }
    }
    //tooltip:Question mark label on the right
    // Question mark label on the right
    public EZData.Property<bool> RightUnknownVisibleProperty
    {
        get { return _privateRightUnknownVisibleProperty; }
    }
    private readonly EZData.Property<bool> _privateRightUnknownVisibleProperty = new EZData.Property<bool>();

    public bool RightUnknownVisible
    {
        get
        {
            return RightUnknownVisibleProperty.GetValue();
        }
        set
        {
            RightUnknownVisibleProperty.SetValue(value);
        }
    }
    // Is progressbar time unknown
    public EZData.Property<bool> IsTimeUnknownProperty
    {
        get { return _privateIsTimeUnknownProperty; }
    }
    private readonly EZData.Property<bool> _privateIsTimeUnknownProperty = new EZData.Property<bool>();

    /// <summary>
    /// True exactly when UpdateTime cannot show the remaining time, the same case in which the bar
    /// text becomes the Unknown caption.
    /// </summary>
    public bool IsTimeUnknown
    {
        get
        {
            return IsTimeUnknownProperty.GetValue();
        }
        set
        {
            IsTimeUnknownProperty.SetValue(value);
        }
    }
    //tooltip:Progress image left
    // Progress image left
    public EZData.Property<Texture2D> ImageLeftProperty
    {
        get { return _privateImageLeftProperty; }
    }
    private readonly EZData.Property<Texture2D> _privateImageLeftProperty = new EZData.Property<Texture2D>();

    public Texture2D ImageLeft
    {
        get
        {
            return ImageLeftProperty.GetValue();
        }
        set
        {
            ImageLeftProperty.SetValue(value);
        }
    }
    //tooltip:Progress image right
    // Progress image right
    public EZData.Property<Texture2D> ImageRightProperty
    {
        get { return _privateImageRightProperty; }
    }
    private readonly EZData.Property<Texture2D> _privateImageRightProperty = new EZData.Property<Texture2D>();

    public Texture2D ImageRight
    {
        get
        {
            return ImageRightProperty.GetValue();
        }
        set
        {
            ImageRightProperty.SetValue(value);
        }
    }
    // Progressbar slider position
    public EZData.Property<Vector3> ProgressSliderPositionProperty
    {
        get { return _privateProgressSliderPositionProperty; }
    }
    private readonly EZData.Property<Vector3> _privateProgressSliderPositionProperty = new EZData.Property<Vector3>();

    /// <summary>
    /// Only the x value is recomputed when the bar direction changes. The y and z values keep
    /// whatever the prefab or an earlier write left.
    /// </summary>
    public Vector3 ProgressSliderPosition
    {
        get
        {
            return ProgressSliderPositionProperty.GetValue();
        }
        set
        {
            ProgressSliderPositionProperty.SetValue(value);
        }
    }
    // Progressbar slider scale
    public EZData.Property<Vector3> ProgressSliderScaleProperty
    {
        get { return _privateProgressSliderScaleProperty; }
    }
    private readonly EZData.Property<Vector3> _privateProgressSliderScaleProperty = new EZData.Property<Vector3>();

    /// <summary>
    /// An x of -1 mirrors the slider horizontally for right-to-left bars, and an x of 1 keeps its
    /// normal orientation.
    /// </summary>
    public Vector3 ProgressSliderScale
    {
        get
        {
            return ProgressSliderScaleProperty.GetValue();
        }
        set
        {
            ProgressSliderScaleProperty.SetValue(value);
        }
    }
    // Progressbar is left to right
    public EZData.Property<bool> IsLeftToRightProperty
    {
        get { return _privateIsLeftToRightProperty; }
    }
    private readonly EZData.Property<bool> _privateIsLeftToRightProperty = new EZData.Property<bool>();

    public bool IsLeftToRight
    {
        get
        {
            return IsLeftToRightProperty.GetValue();
        }
        set
        {
            IsLeftToRightProperty.SetValue(value);
        }
    }
    #endregion

    #region Handlers

    /// <summary>
    /// Cancels the whole march through MarchManager. UpdateButtonState hides the button for marches
    /// the player cannot cancel.
    /// </summary>
    public void CancelClick()
    {
        MarchManager.CancelMarch(March);
    }

    /// <summary>
    /// Opens the speedup panel for this entry's city id and march key.
    /// </summary>
    public void SpeedupClick()
    {
        PanelManager.ShowMarchSpeedup(Data.CityId, March.Key);
    }
    #endregion

    /// <summary>
    /// Setting this one flag updates all the direction-dependent bindings in one go.
    /// </summary>
    protected bool ProgressLeftToRight
    {
        get
        {
            return _progressLeftToRight;
        }
        set
        {
            _progressLeftToRight = value;

            // Left to right fills toward the target. Right to left fills back toward the home
            // castle, which is how returning and foreign marches are drawn.
            ProgressDirection = (_progressLeftToRight ? UIProgressBar.FillDirection.LeftToRight : UIProgressBar.FillDirection.RightToLeft);
            ProgressSliderScale = new Vector3(_progressLeftToRight ? 1 : -1, 1, 1);
            IsLeftToRight = _progressLeftToRight;

            // The current x is handed to the helper so that it can derive the new x from the
            // existing position. The y and z values are copied through unchanged.
            var currentPosition = ProgressSliderPosition;
            ProgressSliderPosition = new Vector3(_helper.GetProgressSliderPosition(_progressLeftToRight, currentPosition.x), currentPosition.y, currentPosition.z);
        }
    }

    /// <summary>
    /// The base call must run first, because UpdateProgressState looks for the progress bar under
    /// Instance and returns early while it is missing.
    /// </summary>
    protected override void CreateControls()
    {
        base.CreateControls();
        UpdateData();
    }

    /// <summary>
    /// Only Update notices refresh the entry. Other update types leave the displayed values as they
    /// are.
    /// </summary>
    protected override void MarchChanged(UpdateTypes type, int cityId, string key)
    {
        if (type == UpdateTypes.Update)
            UpdateData();
    }

    /// <summary>
    /// The countdown changes every frame, so only the time runs here. The heavier text and button
    /// refresh waits for march notices.
    /// </summary>
    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        UpdateTime();
    }

    protected virtual void UpdateTime()
    {
        // Stops writing to bindings while the panel is being torn down.
        if (IsPanelCleaning) return;

        if (DataHelper.CanShowMarchValue(MarchBase, MarchValueType.RemainTime))
        {
            ProgressString = Helper.SecondsToString(MarchBase.RemainingTime, " ");
            // The fill is one minus the remaining share of the total time. For example, with 30 of
            // 120 seconds left the share is 0.25, so the bar reads 0.75.
            ProgressValue = 1 - MarchBase.RemainingTime / MarchBase.TotalTime;
            IsTimeUnknown = false;
        }
        else
        {
            ProgressString = Language.CommandCenter_MarchMoreDetailed_Screen.Unknown;
            // When the time may not be shown, a full bar with the Unknown text avoids revealing
            // how far along the march is.
            ProgressValue = 1;
            IsTimeUnknown = true;
        }
    }

    /// <summary>
    /// The order is buttons, then bar state, then text. Each step reads only the march data, so
    /// none depends on another's output.
    /// </summary>
    protected virtual void UpdateData()
    {
        if (IsPanelCleaning) return;

        UpdateButtonState();
        UpdateProgressState();
        UpdateDescription();
    }

    /// <summary>
    /// Visibility follows ownership and direction. For example, a player's own outgoing raid shows
    /// both buttons, while their returning raid shows only speedup, because cancelling is never
    /// offered once the troops are heading back.
    /// </summary>
    protected virtual void UpdateButtonState()
    {
        if (March != null)
        {
            if (!March.IsAssault)
            {
                SpeedupVisible = IsMyMarch && (MarchBase.Direction == MarchDirection.Outgoing || MarchBase.Direction == MarchDirection.Returning);
                CancelVisible = IsMyMarch && MarchBase.Direction != MarchDirection.Returning;
            }
            else
            {
                // For an assault, TryGetValue leaves the assault null when the id is absent from
                // the current city, which makes isAssaultCreator false.
                var city = Game.User.CurrentCity;
                AssaultData assault;
                city.Assault.TryGetValue(March.AssaultId, out assault);
                var isAssaultCreator = assault != null && assault.UserCreator.Id == Game.User.Id;
                // In an assault, only the assault's creator or a Sally march may speed up, and
                // only while outgoing or returning. Cancel is limited to Sally marches that are
                // not yet returning.
                SpeedupVisible = IsMyMarch && (isAssaultCreator || MarchBase.Type == MarchType.Sally) && (MarchBase.Direction == MarchDirection.Outgoing || MarchBase.Direction == MarchDirection.Returning);
                CancelVisible = IsMyMarch && MarchBase.Type == MarchType.Sally && MarchBase.Direction != MarchDirection.Returning;
            }
        }
        else
        {
            // Without a March object there is nothing the buttons could act on, so both are
            // hidden.
            SpeedupVisible = false;
            CancelVisible = false;
        }
    }

    private void UpdateProgressState()
    {
        // The exclamation mark uses Unity's object test, so a destroyed Instance also stops the
        // method here.
        if (IsPanelCleaning || !Instance) return;

        // Passing true includes inactive children, so the bar is found even while its object is
        // hidden. Nothing changes when the prefab has no AnimatedProgressBar.
        AnimatedProgressBar[] bars = Instance.GetComponentsInChildren<AnimatedProgressBar>(true);
        if (bars == null || bars.Length == 0)
            return;
        AnimatedProgressBar bar = bars[0];
        if(!bar)
            return;
        // The direction is applied one frame later through Helper.Wait1Frame. Until then, the
        // direction, scale and slider position keep their previous values.
        Helper.Wait1Frame(() =>
        {
            // The bar runs left to right only for the player's own march that is not returning.
            // Foreign marches and own returning marches run right to left.
            ProgressLeftToRight = (IsMyMarch && (March.Direction != MarchDirection.Returning));
        });

        // Hostile types share one color, reinforcements and sallies share another, and espionage
        // and support each have their own. Types with no case leave the sprite unchanged.
        switch (MarchBase.Type)
        {
            case MarchType.Assault:
            case MarchType.Raid:
            case MarchType.Relocation:
            case MarchType.InvaderAttack:
                ProgressSprite = ("red");
                break;
            case MarchType.Reinforce:
            case MarchType.Sally:
                ProgressSprite = ("blue");
                break;
            case MarchType.Espionage:
                ProgressSprite = ("violette");
                break;
            case MarchType.Support:
                ProgressSprite = ("green");
                break;
        }
    }

    /// <summary>
    /// March types with no case below keep the previous Description and CaptionSprite.
    /// </summary>
    protected virtual void UpdateDescription()
    {
        EnemyLevelVisible = false;
        EnemyLevel = MarchBase.Location.Level;

        switch (MarchBase.Type)
        {
            case MarchType.Assault:
            case MarchType.Raid:
            case MarchType.Relocation:
                // The assault flag changes only the description wording. The caption sprite is
                // chosen by ownership alone in both branches.
                if (MarchBase.IsAssault)
                {
                    Description = GetAssaultCreatorDescription();
                    CaptionSprite = IsMyMarch ? "icon_67_uspeshnaja_atack" : "icon_25_atack";
                }
                else
                {
                    Description = GetAttackDescription();
                    CaptionSprite = IsMyMarch ? "icon_67_uspeshnaja_atack" : "icon_25_atack";
                }
                break;
            case MarchType.Reinforce:
            case MarchType.Sally:
                Description = GetReinforceDescription();
                // Only the player's own returning reinforcement or sally gets the alternate
                // caption. All other directions, and all foreign ones, use the default
                // reinforcement icon.
                CaptionSprite = IsMyMarch && MarchBase.Direction == MarchDirection.Returning ? "icon_68_podkreplenia_bezuspeshnie" : "icon_06_max_number_of_reinforcements";
                break;
            case MarchType.Espionage:
                Description = GetSpyDescription();
                CaptionSprite = "icon_70_spy_uspeshnij";
                break;
            case MarchType.Support:
                Description = GetSupportDescription();
                CaptionSprite = "icon_66_sbor_resoursec";
                break;
            case MarchType.InvaderAttack:
                // Invader attacks on a monster lair use the lair wording. Any other target uses
                // the monster's own name.
                Description = MarchBase.Location.IsMonsterLair ? GetMonsterLairDescription() : GetMonsterDescription();
                CaptionSprite = "icon_67_uspeshnaja_atack";
                break;
        }
    }

    /// <summary>
    /// Foreign assaults show the attacker's name, or a generic attacked message when the user is
    /// hidden. The player's own assaults are worded by direction, using the target owner's name for
    /// castles and the location name elsewhere.
    /// </summary>
    protected virtual string GetAssaultCreatorDescription()
    {
        if (!IsMyMarch)
        {
            //Other casued attack
            if (!DataHelper.CanShowMarchValue(MarchBase, MarchValueType.User))
            {
                return GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouBeenAttacked);
            }
            return string.Format(GetDescriptionText(Language.CommandCenter_Dialog.YouAreAttackedByPlayer), GetOtherUserName());
        }
        else //Currnetly watched user caused attack
        {
            // Castle targets are described by their owner's name. Every other target is described
            // by its location name.
            var cityAttacked = MarchBase.Location.Type == LocationType.Castle;

            switch (MarchBase.Direction)
            {
                case MarchDirection.Outgoing:
                case MarchDirection.ToDestination:
                    if (cityAttacked)
                        return string.Format(GetDescriptionText(Language.CommandCenter_Dialog.OnslaughtOnTownOfJarlN), GetOtherUserName());
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.OnslaughtOnLocationNIsPerformed), GetOtherLocationName());
                case MarchDirection.Produce:
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.ResourceProductionInLocationNInProgress), GetOtherLocationName());
                case MarchDirection.Returning:
                    if (cityAttacked)
                        return string.Format(GetDescriptionText(Language.CommandCenter_Dialog.TroopReturnsFromCityOfPlayer), GetOtherUserName());
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());

                default: return "TODO~GetAssaultCreatorDescription";
            }
        }
    }

    /// <summary>
    /// Follows the same branching as GetAssaultCreatorDescription but uses the texts for plain
    /// attacks.
    /// </summary>
    protected virtual string GetAttackDescription()
    {
        if (!IsMyMarch)
        {
            //Other casued attack
            if (!DataHelper.CanShowMarchValue(MarchBase, MarchValueType.User))
            {
                return GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouBeenAttacked);
            }
            return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouAreAttackedByJarlN), GetOtherUserName());
        }
        else //Currnetly watched user caused attack
        {
            var cityAttacked = MarchBase.Location.Type == LocationType.Castle;

            switch (MarchBase.Direction)
            {
                case MarchDirection.Outgoing:
                case MarchDirection.ToDestination:
                    if (cityAttacked)
                        return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouAttackCityOfJarlN), GetOtherUserName());
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouAttackLocationN), GetOtherLocationName());
                case MarchDirection.Produce:
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.ResourceProductionInLocationNInProgress), GetOtherLocationName());
                case MarchDirection.Returning:
                    if (cityAttacked)
                        return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN), GetOtherUserName());
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());

                default: return "TODO~GetAttackDescription";
            }
        }
    }

    /// <summary>
    /// Wonder targets are always named by location. Otherwise an outgoing march reads as sent by
    /// the player or sent to the player, depending on IsMyMarch, and a returning one names the
    /// other user's city.
    /// </summary>
    protected virtual string GetReinforceDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.Outgoing:
            case MarchDirection.ToDestination:
                if (MarchBase.Location.Type == LocationType.Wonder) return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.ReinforceSendInLocationN), GetOtherLocationName());
                if (IsMyMarch) return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouSentReinforcementsToJarlN), GetOtherUserName());
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.JarlNSentYouReinforcement), GetOtherUserName());
            case MarchDirection.Returning:
                if (MarchBase.Location.Type == LocationType.Wonder) return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN), GetOtherUserName());

            default: return "TODO~GetReinforceDescription";
        }
    }

    /// <summary>
    /// Outgoing, to-destination and producing spies share one wording. Wonders, monster lairs and
    /// resource locations are named by location, and any other target is named by its owner.
    /// </summary>
    protected virtual string GetSpyDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.Outgoing:
            case MarchDirection.ToDestination:
            case MarchDirection.Produce:
                if (MarchBase.Location.Type == LocationType.Wonder || MarchBase.Location.IsMonsterLair || DataHelper.IsResourceLocation(MarchBase.Location.Type))
                    return string.Format(GetDescriptionText(Language.ReportsMoreDetailed_Dialogs.YouSentEspionageToLocationN), GetOtherLocationName());
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouSentEspionageIntoCityJarlN), GetOtherUserName());
            case MarchDirection.Returning:
                if (MarchBase.Location.Type == LocationType.Wonder || MarchBase.Location.IsMonsterLair || DataHelper.IsResourceLocation(MarchBase.Location.Type))
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), GetOtherLocationName());
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN), GetOtherUserName());

            default: return "TODO~GetSpyDescription";
        }
    }

    /// <summary>
    /// The player's own outgoing support passes two arguments, the receiving user and their
    /// location. Incoming support names only the sender.
    /// </summary>
    protected virtual string GetSupportDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.Outgoing:
            case MarchDirection.ToDestination:
                if (IsMyMarch)
                    return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouSentResourcesToJarlNInCityN), GetOtherUserName(), GetOtherLocationName());
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.JarlNSentYouResources), GetOtherUserName());
            case MarchDirection.Returning:
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromCityJarlN), GetOtherUserName());

            default: return "TODO~GetSupportDescription";
        }
    }

    protected virtual string GetMonsterDescription()
    {
        // Marches that do not carry monster data produce an empty description instead of failing
        // on the Monster access.
        var marchData = MarchBase as Data.MarchData;
        if (marchData == null) return string.Empty;
        // Uses the monster name in the current language, or an empty name when no translation
        // exists, so the description text still formats.
        var monsterName = marchData.Monster.Names.ContainsKey(LanguageInitializer.currentLang) ? marchData.Monster.Names[LanguageInitializer.currentLang] : string.Empty;
        switch (MarchBase.Direction)
        {
            case MarchDirection.Outgoing:
            case MarchDirection.ToDestination:
                // The monster name gets the same color and bold tags as user and location names,
                // then is placed inside the colored description text.
                return string.Format(GetDescriptionText(Language.CommandCenter_Dialog.PlayerAttackedInvaders), string.Format("[{0}][b]{1}[/b][-]", _helper.LocationNameColor, monsterName));
            case MarchDirection.RaidBack:
                return GetDescriptionText(Language.InvadersReport_Dialog.HeroFigthWithInvaders);
            case MarchDirection.Returning:
                return GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.HeroBackAfterFightWithInvaders);

            default: return string.Empty;
        }
    }

    protected virtual string GetMonsterLairDescription()
    {
        switch (MarchBase.Direction)
        {
            case MarchDirection.Outgoing:
            case MarchDirection.ToDestination:
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.YouAttackLocationN), Language.InvadersReport_Dialog.InvaderLair);
            case MarchDirection.Returning:
                return string.Format(GetDescriptionText(Language.CommandCenter_MarchMoreDetailed_Screen.TroopReturnsFromLocationN), Language.InvadersReport_Dialog.InvaderLair);

            default: return string.Empty;
        }
    }
    #region Helpers
    /// <summary>
    /// Wraps the text in an NGUI color tag, closed by [-], which restores the previous color. The
    /// text's placeholders stay inside, so a later string.Format inserts names that carry their own
    /// nested color tags.
    /// </summary>
    protected string GetDescriptionText(string str)
    {
        return string.Format("[{0}]{1}[-]", _helper.DescriptionColor, str);
    }

    /// <summary>
    /// All the name helpers share the same format: the location-name color plus bold, so names
    /// stand out inside the description color.
    /// </summary>
    protected string GetMyName()
    {
        return string.Format("[{0}][b]{1}[/b][-]", _helper.LocationNameColor, Game.User.Name);
    }

    /// <summary>
    /// Names the march's user together with their alliance tag, as DataHelper formats it.
    /// </summary>
    protected string GetOtherUserName()
    {
        return string.Format("[{0}][b]{1}[/b][-]", _helper.LocationNameColor, DataHelper.GetUserNameWithAllianceTag(MarchBase.User));
    }

    protected string GetMyLocationName()
    {
        return string.Format("[{0}][b]{1}[/b][-]",_helper.LocationNameColor, Data.City.Name);
    }


    /// <summary>
    /// For a castle, the location's own name is preferred, then the march user's name. For example,
    /// a castle with an empty name and a known user shows that user's name.
    /// </summary>
    protected string GetOtherLocationName()
    {
        var cityAttacked = MarchBase.Location.Type == LocationType.Castle;
        string name = null;
        if (cityAttacked)
        {
            if (!string.IsNullOrEmpty(MarchBase.Location.Name))
            {
                name = MarchBase.Location.Name;
            }
            else if (MarchBase.User != null)
            {
                name = DataHelper.GetUserName(MarchBase.User);
            }
        }
        // When neither castle name source produced text, or the target is not a castle, the
        // localized type name is used, looked up by the location type's numeric value.
        if (string.IsNullOrEmpty(name))
            name = Language.Locations.Name[(int)MarchBase.Location.Type].Value;

        return string.Format("[{0}][b]{1}[/b][-]", _helper.LocationNameColor, name);
    }

    #endregion
}
