/*
 * Displays one reward entry from a PresentData: a localized title, an icon and a count string.
 * CreateControls picks these per reward type. Built-in rewards set NotURLImage and a fixed sprite
 * path, while items, troops and materials load PresentIcon through SetImage from dictionary data.
 * The count prefix is "x" for items, troops and materials and "+" for everything else, followed by
 * the formatted Value.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class CompetitionRatingItem : DynamicControl
{
    /// <summary>
    /// Reward to display, fixed at construction and read only in CreateControls.
    /// </summary>
    private readonly PresentData _present;
    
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
    public EZData.Property<string> CountProperty
    {
		get { return _privateCountProperty; }
	}
	public string Count
    {
        get { return CountProperty.GetValue(); }
        set { CountProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateCountProperty = new EZData.Property<string>();
    /// <summary>
    /// When true, the layout shows the sprite named by NotURLImagePath; otherwise the icon comes
    /// from PresentIcon.
    /// </summary>
    public EZData.Property<bool> NotURLImageProperty
    {
		get { return _privateNotURLImageProperty; }
	}
	public bool NotURLImage
    {
        get { return NotURLImageProperty.GetValue(); }
        set { NotURLImageProperty.SetValue(value); }
    }
	private readonly EZData.Property<bool> _privateNotURLImageProperty = new EZData.Property<bool>();
    public EZData.Property<string> NotURLImagePathProperty
    {
		get { return _privateNotURLImagePathProperty; }
	}
	public string NotURLImagePath
    {
        get { return NotURLImagePathProperty.GetValue(); }
        set { NotURLImagePathProperty.SetValue(value); }
    }
	private readonly EZData.Property<string> _privateNotURLImagePathProperty = new EZData.Property<string>();
    /// <summary>
    /// Filled through SetImage only for Item, Troop and Material rewards; the other branches leave
    /// it unset.
    /// </summary>
    public EZData.Property<Texture2D> PresentIconProperty
    {
		get { return _privatePresentIconProperty; }
	}
	public Texture2D PresentIcon
    {
        get { return PresentIconProperty.GetValue(); }
        set { PresentIconProperty.SetValue(value); }
    }
	private readonly EZData.Property<Texture2D> _privatePresentIconProperty = new EZData.Property<Texture2D>();
    
    public CompetitionRatingItem(PresentData present) : base("Competitions/CompetitionRatingItem")
    {
        _present = present;
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();
        // "+" is the default prefix, so the Resources, Diamond, Loyalty, MoralPoints and default
        // branches keep it without assigning it again.
        var countString = "+";
        switch (_present.Type)
        {
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Experience:
                countString = "+";
                Title = Language.Common.Experience;
                NotURLImage = true;
                NotURLImagePath = "icon_01_xp";
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Gold:
                countString = "+";
                Title = Language.Common.Gold;
                NotURLImage = true;
                NotURLImagePath = "resource_gold";
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Item:
                countString = "x";
                // The item, troop and material lookups index dictionaries by the reward's id. Each
                // id must exist in both the language table and CoreBase.Game.Dictionary for the
                // title and icon to resolve.
                Title = (string)Language.Items.Name[_present.ItemId];
                SetImage(PresentIconProperty, CoreBase.Game.Dictionary.Items[_present.ItemId].IconURL);
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Resources:
                // NotURLImage is set before the inner switch, so a resource type outside the five
                // listed cases gets the flag but no title or sprite path.
                NotURLImage = true;
                switch (_present.Resource)
                {
                    case Braredex.Vikings.Server.API.Dictionary.ResourceType.Wood:
                        Title = Language.Common.Wood;
                        NotURLImagePath = "icon_18_wood_production";
                        break;
                    case Braredex.Vikings.Server.API.Dictionary.ResourceType.Stone:
                        Title = Language.Common.Stone;
                        NotURLImagePath = "icon_19_stone_production";
                        break;
                    case Braredex.Vikings.Server.API.Dictionary.ResourceType.Metal:
                        Title = Language.Common.Metal;
                        NotURLImagePath = "icon_20_metal_production";
                        break;
                    case Braredex.Vikings.Server.API.Dictionary.ResourceType.Food:
                        Title = Language.Common.Food;
                        NotURLImagePath = "icon_17_food_production";
                        break;
                    case Braredex.Vikings.Server.API.Dictionary.ResourceType.Silver:
                        Title = Language.Common.Silver;
                        NotURLImagePath = "icon_21_silver_production";
                        break;
                }
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Troop:
                countString = "x";
                // The troop title is indexed by UnitId cast to int, while the unit dictionary is
                // indexed by UnitId itself.
                Title = Language.Units.Name[(int)_present.UnitId].ToString();
                SetImage(PresentIconProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[_present.UnitId]));
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Material:
                countString = "x";
                Title = Language.Materials.Name[_present.MaterialId].ToString();
                SetImage(PresentIconProperty, CoreBase.Game.Dictionary.Materials[_present.MaterialId].Icon);
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Diamond:
                Title = Language.Bank_Dialog.VipPoints;
                NotURLImage = true;
                NotURLImagePath = "icon_75_vip_points";
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.Loyalty:
                Title = Language.Common.PointsOfLoyalty;
                NotURLImage = true;
                NotURLImagePath = "loyalnost";
                break;
            case Braredex.Vikings.Server.API.Dictionary.PresentType.MoralPoints:
                Title = Language.Common.PointsOfValour;
                NotURLImage = true;
                NotURLImagePath = "doblest";
                break;
            default:
                // Unlisted reward types show the enum name as the title and set no image.
                Title = _present.Type.ToString();
                break;
        }
        // Value is cast to double before formatting. For example, an Item with Value 3 gives "x3",
        // and Gold with Value 1500 gives "+" followed by 1500 formatted with a comma separator.
        Count = countString + Helper.FormatNumberWithSeparator((double)_present.Value, 0, ",", false);
    }
}
