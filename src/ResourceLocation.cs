/*
 * Abstract base for sentinel rows that show resource-style locations. CreateControls fills in the
 * icon, resource type and quantity, then picks one of three owner cases. In the first, the user
 * has a march there, handled by SetMyLocationState. In the second, another player holds it:
 * friends get reinforce and help buttons, others get attack and spy. In the third, it is neutral
 * and gets a capture button, and a bonus gold lair also gets a countdown. Countdowns reschedule
 * themselves through Helper.Wait under string keys that Clean stops. Subclasses supply the three
 * title texts and may override the alliance text and the icon.
 */
using System;
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class ResourceLocation : SentinelLocation
{
    #region Construct/Destroy

    protected ResourceLocation(WorldLocationData worldLocationData, string prefab)
        : base(worldLocationData, prefab)
    {
    }

    /// <summary>
    /// The gold countdown key uses the hash code of the current WorldLocationData.Data. It matches
    /// only while that is the same instance that started GoldKbWaitHandler. The march wait is
    /// stopped after base.Clean, using whatever march GetMarch still returns.
    /// </summary>
    public override void Clean()
    {

        if (this.WorldLocationData.Data != null && this.WorldLocationData.Data.Type == LocationType.BonusGoldLair)
        {
            Helper.StopWait("locationGold" + this.WorldLocationData.Data.GetHashCode());
        }

        base.Clean();

        var march = GetMarch();

        if (march != null)
        {
            Helper.StopWait("march" + march.GetHashCode());
        }
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();

        // ResourceType stores the converted type as an int, so a raw field and its production type
        // get the same value. For example, FoodField and GardensUnderTheMushroomTrees both store
        // GardensUnderTheMushroomTrees.
        ResourceIcon = GetIcon();
        ResourceType = (int)ConverLocationType(this.WorldLocationData.Data.Type);
        ResourceText = Helper.ConvertIntNumberToString(this.WorldLocationData.Data.ResourceQuantity);

        var userData = WorldLocationData.Data.User;

		var march = GetMarch();

        // Reset on every build. Only the neutral bonus gold lair branch sets it back to true.
        IsGoldKb = false;

		// The user's own march wins over any occupant: a field held by another player still takes
		// the march branch when the user has a march there.
		if (march != null)
		{
            SetMyLocationState(march);
		}
		else if (userData != null)
		{
			// The occupant's alliance text comes from AllianceData. It is empty when that is null
			// or has Id 0.
			UpdateAllianceName(AllianceData);
			ResourceLocationState = (int)ResourceLocationOwnerState.OtherPlayerLocationState;

            // The occupant's avatar is loaded into CityIconProperty, the same slot the
            // returning-march branch fills with the user's own avatar.
            Helper.LoadUserAvatar(WorldLocationData.Data.User.Photo, CityIconProperty);

			var isFriend = IsFriend();
            UpdateUserNameTitle(userData.Name, isFriend);

			// IsFriend decides between cooperative buttons and hostile buttons, and it also sets
			// the matching State.
			if (isFriend)
			{
				Buttons.AddButton(Language.Common.Reinforcement, new Action(Reinforce), false);
			    Buttons.AddButton(Language.Common.Help, Help, false);
				State = LocationState.FriendFriendState;
			}
			else
			{
				Buttons.AddButton(Language.Common.Attack, new Action(Attack), true);
				Buttons.AddButton(Language.Common.Spy, new Action(Spy), true);
				State = LocationState.EnemyLocationState;
			}
		}
		else
		{
		    // A location with neither a march nor an occupant is treated as neutral.
		    ResourceLocationState = (int) ResourceLocationOwnerState.NeutralLocation;

            State = LocationState.NeutralLocation;
            UpdateLocationTitle();
            Buttons.AddButton(Language.Common.Capture, Capture, true);

		    // Only unoccupied bonus gold lairs start the gold countdown. Occupied ones, or ones
		    // with a march, never reach this branch.
		    if (this.WorldLocationData.Data.Type == LocationType.BonusGoldLair)
                {
                    IsGoldKb = true;
                    GoldKbWaitHandler();
                }
		}

        // Copies the final State as an int after whichever branch ran, so it reflects State as
        // each branch left it.
        LocationOwnerState = (int)State;

    }

    /// <summary>
    /// Handles a location where the user has a march. For direction vgo, the row describes the
    /// target: occupant or location title, friend, enemy or neutral state, and InLocation false.
    /// For direction back, it shows the user's own name, avatar and alliance, with InLocation true.
    /// Any other direction changes only ResourceLocationState, the countdown and the withdraw
    /// button.
    /// </summary>
    private void SetMyLocationState(MarchData march)
    {
        ResourceLocationState = (int)ResourceLocationOwnerState.MylocationState;

        if (march.Direction == MarchDirection.vgo)
        {
            var userData = this.WorldLocationData.Data.User;
            if (userData != null)
            {
                UpdateUserNameTitle(userData.Name, false);
            }
            else
            {
                UpdateLocationTitle();
            }
            // IsFriend is checked before whether there is an occupant, so a friendly result takes
            // precedence over enemy and neutral.
            if (this.IsFriend())
            {
                this.State = LocationState.FriendFriendState;
            }
            else if (userData != null)
            {
                this.State = LocationState.EnemyLocationState;
            }
            else
            {
                State = LocationState.NeutralLocation;
            }
            this.InLocation = false;
            this.CapturedInfoText = Language.WatchTower_Dialog.MarchTroops;
        }
        else if(march.Direction == MarchDirection.back)
        {
            this.UpdateMyUserNameTitle();
            this.State = LocationState.MylocationState;
            this.InLocation = true;
            this.CapturedInfoText = Language.WatchTower_Dialog.TroopsYeldingResources;

            Helper.LoadUserAvatar(CoreBase.Game.User.Avatar, CityIconProperty);
            this.UpdateAllianceName(CoreBase.Game.User.Alliance);
        }

        // The march countdown and withdraw button are added whatever the direction.
        this.MarchWaitHandler();

        Buttons.AddButton(Language.Common.Withdraw, new Action(Recall), true);
    }

    /// <summary>
    /// Polls every 0.3 s under the same "march" key that Clean stops, and ends once remaining time
    /// is 1 s or less, or when Data or the march is gone.
    /// </summary>
    private void MarchWaitHandler()
    {
        if (Data == null)
        {
            return;
        }

        var march = GetMarch();

        if (march == null)
        {
            return;
        }


        TimeLeft = Helper.SecondsToString(march.RemainingTime, " ");

        if (march.RemainingTime > 1.0f)
        {
            Helper.Wait(0.3f, MarchWaitHandler, "march" + march.GetHashCode());
        }
    }

    /// <summary>
    /// Ticks every 0.3 s while GoldMineKbLeftTime is above 1. At 1.2 it reschedules, and at the
    /// next tick of 0.9 it stops its key and cleans the enclosing SentinelItemContent, which takes
    /// down the whole row. Any other location type does nothing.
    /// </summary>
    private void GoldKbWaitHandler()
    {


        if (Data == null || this.WorldLocationData == null || this.WorldLocationData.Data == null)
        {
            return;
        }

        if (this.WorldLocationData.Data.Type == LocationType.BonusGoldLair)
        {
            TimeLeft = Helper.SecondsToString(this.WorldLocationData.Data.GoldMineKbLeftTime, " ");

            if (this.WorldLocationData.Data.GoldMineKbLeftTime > 1)
            {
                Helper.Wait(0.3f, GoldKbWaitHandler, "locationGold" + this.WorldLocationData.Data.GetHashCode());
            }
            else
            {


                if (this.WorldLocationData.Data != null && this.WorldLocationData.Data.Type == LocationType.BonusGoldLair)
                {
                    Helper.StopWait("locationGold" + this.WorldLocationData.Data.GetHashCode());
                }
                // If the row is not inside a SentinelItemContent, the countdown simply stops and
                // nothing is cleaned.
                var sentinelItemContent = this.FindParent<SentinelItemContent>();

                if (sentinelItemContent != null)
                {
                    sentinelItemContent.Clean();
                }
            }
        }

    }

    #endregion

    #region Methods

    /// <summary>
    /// Used when the user's march is coming back, the direction back.
    /// </summary>
    protected abstract void UpdateMyUserNameTitle();
    /// <summary>
    /// Used for an occupied location, and for an occupied target of an outgoing march, where
    /// isFriend is passed as false.
    /// </summary>
    protected abstract void UpdateUserNameTitle(string userName, bool isFriend);
    /// <summary>
    /// Used for unoccupied locations, both neutral ones and the target of an outgoing march.
    /// </summary>
    protected abstract void UpdateLocationTitle();

    /// <summary>
    /// Formats the alliance with no space after the tag: tag "ABC" and name "North" give
    /// "[ABC]North". A null alliance or Id 0 clears the text.
    /// </summary>
    protected virtual void UpdateAllianceName(AllianceData alliance)
    {
        if (alliance == null || alliance.Id == 0)
        {
            TypeText = string.Empty;
        }
        else
        {
            TypeText = "[" + alliance.Tag + "]" + alliance.Name;
        }
    }

    /// <summary>
    /// Maps each raw field type to its production type, and GoldLair and BonusGoldLair both map to
    /// Mines. Every other type, including the production types themselves, is returned unchanged,
    /// so converting twice gives the same result.
    /// </summary>
    protected LocationType ConverLocationType(LocationType type)
    {
        switch (type)
        {
            case LocationType.FoodField:
                return LocationType.GardensUnderTheMushroomTrees;
            case LocationType.WoodField:
                return LocationType.WoodCutting;
            case LocationType.GoldLair:
            case LocationType.BonusGoldLair:
                return LocationType.Mines;
            case LocationType.MetalField:
                return LocationType.Metallurgy;
            case LocationType.SilverField:
                return LocationType.SilverPit;
            case LocationType.StoneField:
                return LocationType.StoneQuarry;
            default:
                return type;
        }
    }

    /// <summary>
    /// Picks an icon name from the converted type. Fort, City and any other unlisted type give an
    /// empty string.
    /// </summary>
    protected virtual string GetIcon()
    {
        switch (ConverLocationType(WorldLocationData.Data.Type))
        {
            case LocationType.GardensUnderTheMushroomTrees:
                return "icon_17_food_production_color";
            case LocationType.Metallurgy:
                return "icon_20_metal_production_color";
            case LocationType.SilverPit:
                return "icon_21_silver_production_color";
            case LocationType.StoneQuarry:
                return "icon_19_stone_production_color";
            case LocationType.WoodCutting:
                return "icon_18_wood_production_color";
            case LocationType.Mines:
            case LocationType.BonusGoldLair:
                return "resource_gold";
        }
        return string.Empty;
    }

    #endregion

    #region Inner

    /// <summary>
    /// Owner cases stored as int in ResourceLocationState: 0 for another player, 1 for the user's
    /// march, 2 for neutral.
    /// </summary>
    private enum ResourceLocationOwnerState
    {
        OtherPlayerLocationState = 0,
        MylocationState = 1,
        NeutralLocation = 2,
    }

    #endregion

    #region Properties

    private readonly Property<int> _privateResourceLocationStateProperty = new Property<int>();
    public Property<int> ResourceLocationStateProperty
    {
        get { return _privateResourceLocationStateProperty; }
    }

    public int ResourceLocationState
    {
        get { return ResourceLocationStateProperty.GetValue(); }
        set
        {
            ResourceLocationStateProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Receives avatars loaded by Helper.LoadUserAvatar, either the occupant's or the user's own.
    /// </summary>
    private readonly Property<Texture2D> _privateCityIconProperty = new Property<Texture2D>();
    public Property<Texture2D> CityIconProperty
    {
        get { return _privateCityIconProperty; }
    }

    public Texture2D CityIcon
    {
        get { return CityIconProperty.GetValue(); }
        set
        {
            CityIconProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateTitleProperty = new Property<string>();
    public Property<string> TitleProperty
    {
        get { return _privateTitleProperty; }
    }

    public string Title
    {
        get { return TitleProperty.GetValue(); }
        set
        {
            TitleProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Holds the alliance text written by UpdateAllianceName.
    /// </summary>
    private readonly Property<string> _privateTypeTextProperty = new Property<string>();
    public Property<string> TypeTextProperty
    {
        get { return _privateTypeTextProperty; }
    }

    public string TypeText
    {
        get { return TypeTextProperty.GetValue(); }
        set
        {
            TypeTextProperty.SetValue(value);
        }
    }

    /// <summary>
    /// True only when the user's march is in the back direction.
    /// </summary>
    private readonly Property<bool> _privateInLocationProperty = new Property<bool>();
    public Property<bool> InLocationProperty
    {
        get { return _privateInLocationProperty; }
    }

    public bool InLocation
    {
        get { return InLocationProperty.GetValue(); }
        set
        {
            InLocationProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateCapturedInfoTextProperty = new Property<string>();
    public Property<string> CapturedInfoTextProperty
    {
        get { return _privateCapturedInfoTextProperty; }
    }

    public string CapturedInfoText
    {
        get { return CapturedInfoTextProperty.GetValue(); }
        set
        {
            CapturedInfoTextProperty.SetValue(value);
        }
    }

    private readonly Property<int> _privateResourceTypeProperty = new Property<int>();
    public Property<int> ResourceTypeProperty
    {
        get { return _privateResourceTypeProperty; }
    }

    public int ResourceType
    {
        get { return ResourceTypeProperty.GetValue(); }
        set
        {
            ResourceTypeProperty.SetValue(value);
        }
    }
    
    /// <summary>
    /// Written by both MarchWaitHandler and GoldKbWaitHandler. The branches in CreateControls never
    /// start both for the same build.
    /// </summary>
    private readonly Property<string> _privateTimeLeftProperty = new Property<string>();
    public Property<string> TimeLeftProperty
    {
        get { return _privateTimeLeftProperty; }
    }

    public string TimeLeft
    {
        get { return TimeLeftProperty.GetValue(); }
        set
        {
            TimeLeftProperty.SetValue(value);
        }
    }

    /// <summary>
    /// The resource quantity, formatted by Helper.ConvertIntNumberToString.
    /// </summary>
    private readonly Property<string> _privateResourceTextProperty = new Property<string>();
    public Property<string> ResourceTextProperty
    {
        get { return _privateResourceTextProperty; }
    }

    public string ResourceText
    {
        get { return ResourceTextProperty.GetValue(); }
        set
        {
            ResourceTextProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateResourceIconProperty = new Property<string>();
    public Property<string> ResourceIconProperty
    {
        get { return _privateResourceIconProperty; }
    }

    public string ResourceIcon
    {
        get { return ResourceIconProperty.GetValue(); }
        set
        {
            ResourceIconProperty.SetValue(value);
        }
    }

    private readonly Property<int> _privateLocationOwnerStateProperty = new Property<int>();
    public Property<int> LocationOwnerStateProperty
    {
        get { return _privateLocationOwnerStateProperty; }
    }

    public int LocationOwnerState
    {
        get { return LocationOwnerStateProperty.GetValue(); }
        set
        {
            LocationOwnerStateProperty.SetValue(value);
        }
    }

    /// <summary>
    /// True only for a neutral bonus gold lair, where the gold countdown runs.
    /// </summary>
    private readonly Property<bool> _privateIsGoldKbProperty = new Property<bool>();
    public Property<bool> IsGoldKbProperty
    {
        get { return _privateIsGoldKbProperty; }
    }

    public bool IsGoldKb
    {
        get { return IsGoldKbProperty.GetValue(); }
        set
        {
            IsGoldKbProperty.SetValue(value);
        }
    }
    #endregion
}
