/*
 * Feeds the resource bar: colour-tagged totals for food, wood, iron, stone and silver, the user's
 * money, and short floating plus or minus labels when amounts change. Init subscribes to the
 * city's resource-changed event and to two server events for animated resource and gold changes.
 * It then hides every floating label and fills the totals once. Totals are rebuilt in full on each
 * resource change. A floating label appears when its text and enabled flag are set, and a timed
 * callback clears the flag after _resourceAnimationDuration seconds. All label strings carry
 * bracketed colour markup of the form [RRGGBB]...[-].
 */
using UnityEngine;
using System;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using EZData;

public class ResourcesPanel : Context 
{

	#region Properties
	
	
	/// <summary>
	/// Holds the complete label text, including the colour tags, not a bare number; UpdateResources
	/// writes it, as it does the other totals.
	/// </summary>
	private readonly Property<string> _privateFoodProperty = new Property<string>();
	public Property<string> FoodProperty
	{
		get { return _privateFoodProperty; }
	}
	
	

	#region Food
	/// <summary>
	/// Gets or sets the Food property.
	/// </summary> 
	public string Food
	{
		get { return FoodProperty.GetValue(); }
		set { FoodProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<string> _privateIronProperty = new Property<string>();
	public Property<string> IronProperty
	{
		get { return _privateIronProperty; }
	}
	
	

	#region Iron
	/// <summary>
	/// Gets or sets the Iron property.
	/// </summary> 
	public string Iron
	{
		get { return IronProperty.GetValue(); }
		set { IronProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<string> _privateWoodProperty = new Property<string>();
	public Property<string> WoodProperty
	{
		get { return _privateWoodProperty; }
	}
	
	

	#region Wood
	/// <summary>
	/// Gets or sets the Wood property.
	/// </summary> 
	public string Wood
	{
		get { return WoodProperty.GetValue(); }
		set { WoodProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<string> _privateStoneProperty = new Property<string>();
	public Property<string> StoneProperty
	{
		get { return _privateStoneProperty; }
	}
	
	

	#region Stone
	/// <summary>
	/// Gets or sets the Stone property.
	/// </summary> 
	public string Stone
	{
		get { return StoneProperty.GetValue(); }
		set { StoneProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<string> _privateSilverProperty = new Property<string>();
	public Property<string> SilverProperty
	{
		get { return _privateSilverProperty; }
	}
	#region Silver
	/// <summary>
	/// Gets or sets the Silver property.
	/// </summary> 
	public string Silver
	{
		get { return SilverProperty.GetValue(); }
		set { SilverProperty.SetValue(value); }
	}
	#endregion
	/// <summary>
	/// Unlike the resource totals, this holds the formatted Money value with no colour tag.
	/// </summary>
	private readonly Property<string> _privateDonateProperty = new Property<string>();
	public Property<string> DonateProperty
	{
		get { return _privateDonateProperty; }
	}
	
	

	#region Donate
	/// <summary>
	/// Gets or sets the Donate property.
	/// </summary> 
	public string Donate
	{
		get { return DonateProperty.GetValue(); }
		set { DonateProperty.SetValue(value); }
	}
	#endregion

	/// <summary>
	/// Text of the floating change label for food; it is shown only while AnimatedFoodEnabled is
	/// true, and each new food change overwrites it.
	/// </summary>
	private readonly Property<string> _privateAnimatedFoodProperty = new Property<string>();
	public Property<string> AnimatedFoodProperty
	{
		get { return _privateAnimatedFoodProperty; }
	}
	
	

	#region Food Animation
	/// <summary>
	/// Gets or sets the AnimatedFood property.
	/// </summary> 
	public string AnimatedFood
	{
		get { return AnimatedFoodProperty.GetValue(); }
		set { AnimatedFoodProperty.SetValue(value); }
	}
	#endregion
	/// <summary>
	/// The floating food label is visible while this is true; the handler sets it and a timed
	/// callback clears it.
	/// </summary>
	private readonly Property<bool> _privateAnimatedFoodEnabledProperty = new Property<bool>();
	public Property<bool> AnimatedFoodEnabledProperty
	{
		get { return _privateAnimatedFoodEnabledProperty; }
	}
	
	

	#region Food Animation Enabled Property
	/// <summary>
	/// Gets or sets the AnimatedFoodEnabled property.
	/// </summary> 
	public bool AnimatedFoodEnabled
	{
		get { return AnimatedFoodEnabledProperty.GetValue(); }
		set { AnimatedFoodEnabledProperty.SetValue(value); }
	}
	#endregion

	/// <summary>
	/// Iron, wood, stone and silver follow the same pattern as food: one text property and one
	/// enabled flag each, both written by ResourcesAnimatedChangedHandler.
	/// </summary>
	private readonly Property<string> _privateAnimatedIronProperty = new Property<string>();
	public Property<string> AnimatedIronProperty
	{
		get { return _privateAnimatedIronProperty; }
	}
	
	

	#region Iron Animation
	/// <summary>
	/// Gets or sets the AnimatedIron property.
	/// </summary> 
	public string AnimatedIron
	{
		get { return AnimatedIronProperty.GetValue(); }
		set { AnimatedIronProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<bool> _privateAnimatedIronEnabledProperty = new Property<bool>();
	public Property<bool> AnimatedIronEnabledProperty
	{
		get { return _privateAnimatedIronEnabledProperty; }
	}
	
	

	#region Iron Animation Enabled Property
	/// <summary>
	/// Gets or sets the AnimatedIronEnabled property.
	/// </summary> 
	public bool AnimatedIronEnabled
	{
		get { return AnimatedIronEnabledProperty.GetValue(); }
		set { AnimatedIronEnabledProperty.SetValue(value); }
	}
	#endregion
	
	
	private readonly Property<string> _privateAnimatedWoodProperty = new Property<string>();
	public Property<string> AnimatedWoodProperty
	{
		get { return _privateAnimatedWoodProperty; }
	}
	
	

	#region Wood Animation
	/// <summary>
	/// Gets or sets the AnimatedWood property.
	/// </summary> 
	public string AnimatedWood
	{
		get { return AnimatedWoodProperty.GetValue(); }
		set { AnimatedWoodProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<bool> _privateAnimatedWoodEnabledProperty = new Property<bool>();
	public Property<bool> AnimatedWoodEnabledProperty
	{
		get { return _privateAnimatedWoodEnabledProperty; }
	}
	
	

	#region Wood Animation Enabled Property
	/// <summary>
	/// Gets or sets the AnimatedWoodEnabled property.
	/// </summary> 
	public bool AnimatedWoodEnabled
	{
		get { return AnimatedWoodEnabledProperty.GetValue(); }
		set { AnimatedWoodEnabledProperty.SetValue(value); }
	}
	#endregion
	
	private readonly Property<string> _privateAnimatedStoneProperty = new Property<string>();
	public Property<string> AnimatedStoneProperty
	{
		get { return _privateAnimatedStoneProperty; }
	}
	
	

	#region Stone Animation
	/// <summary>
	/// Gets or sets the AnimatedStone property.
	/// </summary> 
	public string AnimatedStone
	{
		get { return AnimatedStoneProperty.GetValue(); }
		set { AnimatedStoneProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<bool> _privateAnimatedStoneEnabledProperty = new Property<bool>();
	public Property<bool> AnimatedStoneEnabledProperty
	{
		get { return _privateAnimatedStoneEnabledProperty; }
	}
	
	

	#region Stone Animation Enabled Property
	/// <summary>
	/// Gets or sets the AnimatedStoneEnabled property.
	/// </summary> 
	public bool AnimatedStoneEnabled
	{
		get { return AnimatedStoneEnabledProperty.GetValue(); }
		set { AnimatedStoneEnabledProperty.SetValue(value); }
	}
	#endregion
	
	private readonly Property<string> _privateAnimatedSilverProperty = new Property<string>();
	public Property<string> AnimatedSilverProperty
	{
		get { return _privateAnimatedSilverProperty; }
	}
	
	

	#region Silver Animation
	/// <summary>
	/// Gets or sets the AnimatedSilver property.
	/// </summary> 
	public string AnimatedSilver
	{
		get { return AnimatedSilverProperty.GetValue(); }
		set { AnimatedSilverProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<bool> _privateAnimatedSilverEnabledProperty = new Property<bool>();
	public Property<bool> AnimatedSilverEnabledProperty
	{
		get { return _privateAnimatedSilverEnabledProperty; }
	}
	
	

	#region Silver Animation Enabled Property
	/// <summary>
	/// Gets or sets the AnimatedSilverEnabled property.
	/// </summary> 
	public bool AnimatedSilverEnabled
	{
		get { return AnimatedSilverEnabledProperty.GetValue(); }
		set { AnimatedSilverEnabledProperty.SetValue(value); }
	}
	#endregion
	
	/// <summary>
	/// The gold pair is driven by GoldAnimationChanged, not by the animated resource event.
	/// </summary>
	private readonly Property<string> _privateAnimatedAnimatedDonateProperty = new Property<string>();
	public Property<string> AnimatedDonateProperty
	{
		get { return _privateAnimatedAnimatedDonateProperty; }
	}
	
	

	#region Donate Animation
	/// <summary>
	/// Gets or sets the AnimatedDonate property.
	/// </summary> 
	public string AnimatedDonate
	{
		get { return AnimatedDonateProperty.GetValue(); }
		set { AnimatedDonateProperty.SetValue(value); }
	}
	#endregion
	private readonly Property<bool> _privateAnimatedDonateEnabledProperty = new Property<bool>();
	public Property<bool> AnimatedDonateEnabledProperty
	{
		get { return _privateAnimatedDonateEnabledProperty; }
	}
	
	

	#region Donate Animation Enabled Property
	/// <summary>
	/// Gets or sets the AnimatedDonateEnabled property.
	/// </summary> 
	public bool AnimatedDonateEnabled
	{
		get { return AnimatedDonateEnabledProperty.GetValue(); }
		set { AnimatedDonateEnabledProperty.SetValue(value); }
	}
	#endregion
	#endregion

	/// <summary>
	/// Seconds each floating label stays enabled after it is shown; all six labels share this
	/// value.
	/// </summary>
	private float _resourceAnimationDuration = 1.2f;

	/// <summary>
	/// InitAnimatedResources runs first, so no floating label is enabled when the totals are first
	/// filled. Each call adds further event subscriptions, so call it once.
	/// </summary>
	public void Init()
	{
		CoreBase.Game.CityManager.ResourcesChanged += ResourcesChangedHandler;
		CoreBase.Server.City.CityResourceAnimatedChanged += ResourcesAnimatedChangedHandler;
		CoreBase.Server.City.GoldAnimationChanged += GoldAnimationChanged;
		InitAnimatedResources();
		UpdateResources();
	}

	/// <summary>
	/// Starts every floating label hidden so none shows before its first change arrives.
	/// </summary>
	private void InitAnimatedResources()
	{
		AnimatedFoodEnabled = false;
		AnimatedIronEnabled = false;
		AnimatedWoodEnabled = false;
		AnimatedSilverEnabled = false;
		AnimatedStoneEnabled = false;
		AnimatedDonateEnabled = false;
	}

	void ResourcesChangedHandler()
	{
		UpdateResources();
	}

	/// <summary>
	/// The sign and colour come from isAdded rather than from the sign of value, so value is
	/// formatted as a magnitude. For example, value 50 with isAdded true gives "[00FF00]+", then
	/// the formatted 50, then "[-]".
	/// </summary>
	private void GoldAnimationChanged(int value, bool isAdded)
	{
		string sign = isAdded ? "+" : "-";
		string colorTag = isAdded ? "[00FF00]" : "[FF0000]";
		AnimatedDonate = colorTag + sign + Helper.ConvertIntNumberToString(value) + "[-]";
		AnimatedDonateEnabled = true;
		// The label stays enabled for _resourceAnimationDuration seconds after this call, then the
		// callback hides it.
		Helper.Wait(_resourceAnimationDuration, () => AnimatedDonateEnabled = false);
	}

	/// <summary>
	/// Walks every entry in data.Resources. Each recognised type gets its own sign, colour, text
	/// and timed flag: green "+" when IsAdded, red "-" otherwise. Ids outside the five listed
	/// types, including any money entry, fall through to default and change nothing.
	/// </summary>
	private void ResourcesAnimatedChangedHandler(CityResourceAnimatedEventData data)
	{
		foreach (var res in data.Resources)
		{
			// These defaults are reset for each entry, so one resource's sign and colour never
			// carry over to the next.
			string sign = string.Empty;
			string colorTag = "[FFFFFF]";
			switch (res.Value.Id)
			{
				case ResourceType.Food:
					sign = res.Value.IsAdded ? "+" : "-";
					colorTag = res.Value.IsAdded ? "[00FF00]" : "[FF0000]";
					AnimatedFood = colorTag + sign + Helper.ConvertIntNumberToString((int)res.Value.Value) + "[-]";
					AnimatedFoodEnabled = true;
					Helper.Wait(_resourceAnimationDuration, () => AnimatedFoodEnabled = false);
					break;
				case ResourceType.Iron:
					sign = res.Value.IsAdded ? "+" : "-";
					colorTag = res.Value.IsAdded ? "[00FF00]" : "[FF0000]";
					AnimatedIron = colorTag + sign + Helper.ConvertIntNumberToString((long)res.Value.Value) + "[-]";
					AnimatedIronEnabled = true;
					Helper.Wait(_resourceAnimationDuration, () => AnimatedIronEnabled = false);
					break;
				case ResourceType.Silver:
					sign = res.Value.IsAdded ? "+" : "-";
					colorTag = res.Value.IsAdded ? "[00FF00]" : "[FF0000]";
					AnimatedSilver = colorTag + sign + Helper.ConvertIntNumberToString((long)res.Value.Value) + "[-]";
					AnimatedSilverEnabled = true;
					Helper.Wait(_resourceAnimationDuration, () => AnimatedSilverEnabled = false);
					break;
				case ResourceType.Stone:
					sign = res.Value.IsAdded ? "+" : "-";
					colorTag = res.Value.IsAdded ? "[00FF00]" : "[FF0000]";
					AnimatedStone = colorTag + sign + Helper.ConvertIntNumberToString((long)res.Value.Value) + "[-]";
					AnimatedStoneEnabled = true;
					Helper.Wait(_resourceAnimationDuration, () => AnimatedStoneEnabled = false);
					break;
					case ResourceType.Wood:
					sign = res.Value.IsAdded ? "+" : "-";
					colorTag = res.Value.IsAdded ? "[00FF00]" : "[FF0000]";
					AnimatedWood = colorTag + sign + Helper.ConvertIntNumberToString((long)res.Value.Value) + "[-]";
					AnimatedWoodEnabled = true;
					Helper.Wait(_resourceAnimationDuration, () => AnimatedWoodEnabled = false);
					break;
				default:
					break;
			}
		}
	}

	private void AnimateResources()
	{
		
	}

	/// <summary>
	/// Without a user it returns at once and leaves the previous label texts in place.
	/// </summary>
	private void UpdateResources()
	{
		if(CoreBase.Game.User == null)
			return;
		
		// Food shows red when DataHelper.CheckUnitResourceGain() returns false; otherwise it uses
		// the same neutral colour as the other resources.
		string foodColor = DataHelper.CheckUnitResourceGain() ? "[92907B]" : "[FF0000]";

		// Each total is floored before formatting, so a stored 1234.7 is shown from 1234 and a
		// fraction never rounds up the displayed amount.
		Food = foodColor + Helper.ConvertDoubleNumberToString(Math.Floor(DataHelper.GetResourceCountInDouble(ResourceType.Food))) + "[-]";
		Wood = "[92907B]" + Helper.ConvertDoubleNumberToString(Math.Floor(DataHelper.GetResourceCountInDouble(ResourceType.Wood))) + "[-]";
		Iron = "[92907B]" + Helper.ConvertDoubleNumberToString(Math.Floor(DataHelper.GetResourceCountInDouble(ResourceType.Iron))) + "[-]";
		Stone = "[92907B]" + Helper.ConvertDoubleNumberToString(Math.Floor(DataHelper.GetResourceCountInDouble(ResourceType.Stone))) + "[-]";
		Silver = "[92907B]" + Helper.ConvertDoubleNumberToString(Math.Floor(DataHelper.GetResourceCountInDouble(ResourceType.Silver))) + "[-]";
		// Money is formatted as an int without colour markup, matching the plain Donate label.
		Donate =  Helper.ConvertIntNumberToString(CoreBase.Game.User.Money);
	}
}
