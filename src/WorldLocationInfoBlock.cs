/*
 * Fills a location info panel with the level, the resource quantity and, for resource or monster
 * resource locations, a type-specific label and icon. UpdateControls runs on each update: it sets
 * the level text and number, formats the quantity, then picks the label and icon from the location
 * type.
 */
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

using EZData;

public class WorldLocationInfoBlock : DialogControl
{
	private readonly Property<Texture2D> _privateResourceIconProperty = new Property<Texture2D>();
	public Property<Texture2D> ResourceIconProperty {get {return _privateResourceIconProperty;}}
	public Texture2D ResourceIcon
	{
		get
		{
			return ResourceIconProperty.GetValue();
		}
		set
		{
			ResourceIconProperty.SetValue(value);
		}
	}

	private readonly Property<string> _privateLevelTextProperty = new Property<string>();
	public Property<string> LevelTextProperty {get {return _privateLevelTextProperty;}}
	public string LevelText
	{
		get
		{
			return LevelTextProperty.GetValue();
		}
		set
		{
			LevelTextProperty.SetValue(value);
		}
	}

	private readonly Property<int> _privateLevelProperty = new Property<int>();
	public Property<int> LevelProperty {get {return _privateLevelProperty;}}
	public int Level
	{
		get
		{
			return LevelProperty.GetValue();
		}
		set
		{
			LevelProperty.SetValue(value);
		}
	}

	private readonly Property<string> _privateResourcesTextProperty = new Property<string>();
	public Property<string> ResourcesTextProperty {get {return _privateResourcesTextProperty;}}
	public string ResourcesText
	{
		get
		{
			return ResourcesTextProperty.GetValue();
		}
		set
		{
			ResourcesTextProperty.SetValue(value);
		}
	}

	private readonly Property<string> _privateResourcesProperty = new Property<string>();
	public Property<string> ResourcesProperty {get {return _privateResourcesProperty;}}
	public string Resources
	{
		get
		{
			return ResourcesProperty.GetValue();
		}
		set
		{
			ResourcesProperty.SetValue(value);
		}
	}

	private readonly Property<int> _privateResourceTypeProperty = new Property<int>();
	public Property<int> ResourceTypeProperty {get {return _privateResourceTypeProperty;}}
	public int ResourceType
	{
		get
		{
			return ResourceTypeProperty.GetValue();
		}
		set
		{
			ResourceTypeProperty.SetValue(value);
		}
	}

	public WorldLocationInfoBlock()
		: base("World/LocationInfoBlock")
	{
	}
	
	#region Overrides
	
	protected override void UpdateControls()
	{
		base.UpdateControls();
		LevelText = Language.Locations_Dialog.LocationLevel;
		
		var worldLoc = Data.WorldLocation;
		Level = worldLoc.Data.Level;
		// Set for every location, not only resource ones.
		Resources = Helper.ConvertIntNumberToString(worldLoc.Data.ResourceQuantity);
		if(DataHelper.IsResourceLocation(worldLoc) || 
		   DataHelper.IsMonsterResourceLocation(worldLoc))
		{
			// Stored as an int so the switch can match both a resource type and that type plus 8;
			// gold also matches its value plus 10. Any other type leaves the label and icon from
			// the previous update.
			ResourceType = (int)worldLoc.Data.Type;
			switch(ResourceType)
			{
				case (int)LocationType.ResourceFood:
				case ((int)LocationType.ResourceFood + 8):
				{
					ResourcesText = Language.Locations_Dialog.FoodAmount;
					LoadFoodIcon();
					break;
				}
					
				case (int)LocationType.ResourceMetal:
				case ((int)LocationType.ResourceMetal + 8):
				{
					ResourcesText = Language.Locations_Dialog.MetalAmount;
					LoadMetalIcon();
					break;
				}
					
				case (int)LocationType.ResourceStone:
				case ((int)LocationType.ResourceStone + 8):
				{
					ResourcesText = Language.Locations_Dialog.StoneAmount;
					LoadStoneIcon();
					break;
				}
					
				case (int)LocationType.ResourceWood:
				case ((int)LocationType.ResourceWood + 8):
				{
					ResourcesText = Language.Locations_Dialog.WoodAmount;
					LoadWoodIcon();
					break;
				}
					
				case (int)LocationType.ResourceSilver:
				case ((int)LocationType.ResourceSilver + 8):
				{
					ResourcesText = Language.Locations_Dialog.SilverAmount;
					LoadSilverIcon();
					break;
				}
					
				case (int)LocationType.ResourceGold:
				case ((int)LocationType.ResourceGold + 8):
				case (int)LocationType.ResourceGold + 10:
				{
					ResourcesText = Language.Locations_Dialog.GoldAmount;
					LoadGoldIcon();
					break;
				}
			}
			
		}
	}
	
	#endregion
	
	/// <summary>
	/// The icons load from market resource paths; only the gold icon passes true as the first flag.
	/// </summary>
	protected virtual void LoadFoodIcon()
	{
		SetImageFromResource(ResourceIconProperty, "market/market_food", false, false);
	}
	
	protected virtual void LoadMetalIcon()
	{
		SetImageFromResource(ResourceIconProperty, "market/market_metal", false, false);
	}
	
	protected virtual void LoadStoneIcon()
	{
		SetImageFromResource(ResourceIconProperty, "market/market_stone", false, false);
	}
	
	protected virtual void LoadWoodIcon()
	{
		SetImageFromResource(ResourceIconProperty, "market/market_wood", false, false);
	}
	
	protected virtual void LoadSilverIcon()
	{
		SetImageFromResource(ResourceIconProperty, "market/market_silver", false, false);
	}
	
	protected virtual void LoadGoldIcon()
	{
		SetImageFromResource(ResourceIconProperty, "market/market_money", true, false);
	}
}
