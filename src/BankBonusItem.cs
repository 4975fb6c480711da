/*
 * Shows one present or bonus from a PresentData as a bindable UI item: icon, optional background,
 * name, description and a count text. Each shown value is kept in a Property<T> and exposed twice,
 * as the Property and as a plain get/set wrapper that reads and writes through it. The constructor
 * picks the prefab and resolves the colour helper. CreateControls fills the text fields and flags
 * from the present type. UpdateImage is a separate public step that fills the icons and visibility
 * flags, and CreateControls does not call it.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using System.Text;
using UnityEngine;

public class BankBonusItem : DynamicControl
{
	/// <summary>
	/// Each backing Property is created once and never replaced, so the Property returned by an
	/// accessor stays the same object that the wrappers below read and write.
	/// </summary>
	private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();
	private readonly Property<bool> _privateNotURLImageProperty = new Property<bool>();
	private readonly Property<string> _privateNotURLImagePathProperty = new Property<string>();
	private readonly Property<Texture2D> _privateImageBackgroundProperty = new Property<Texture2D>();
	private readonly Property<bool> _privateShowBorderProperty = new Property<bool>();
	private readonly Property<string> _privateCountProperty = new Property<string>();
	private readonly Property<string> _privateDescriptionProperty = new Property<string>();
	private readonly Property<string> _privateItemNameProperty = new Property<string>();
	private readonly Property<Texture2D> _privateUnitProperty = new Property<Texture2D>();
	private readonly Property<bool> _privateUnitIconVisibleProperty = new Property<bool>();
	private readonly Property<bool> _privateBackgroundImageVisibleProperty = new Property<bool>();

	public Property<Texture2D> ImageProperty => _privateImageProperty;

	public Texture2D Image
	{
		get
		{
			return ImageProperty.GetValue();
		}
		set
		{
			ImageProperty.SetValue(value);
		}
	}

	public Property<bool> NotURLImageProperty => _privateNotURLImageProperty;

	public bool NotURLImage
	{
		get
		{
			return NotURLImageProperty.GetValue();
		}
		set
		{
			NotURLImageProperty.SetValue(value);
		}
	}

	public Property<string> NotURLImagePathProperty => _privateNotURLImagePathProperty;

	public string NotURLImagePath
	{
		get
		{
			return NotURLImagePathProperty.GetValue();
		}
		set
		{
			NotURLImagePathProperty.SetValue(value);
		}
	}

	public Property<Texture2D> ImageBackgroundProperty => _privateImageBackgroundProperty;

	public Texture2D ImageBackground
	{
		get
		{
			return ImageBackgroundProperty.GetValue();
		}
		set
		{
			ImageBackgroundProperty.SetValue(value);
		}
	}

	public Property<bool> ShowBorderProperty => _privateShowBorderProperty;

	public bool ShowBorder
	{
		get
		{
			return ShowBorderProperty.GetValue();
		}
		set
		{
			ShowBorderProperty.SetValue(value);
		}
	}

	public Property<string> CountProperty => _privateCountProperty;

	public string Count
	{
		get
		{
			return CountProperty.GetValue();
		}
		set
		{
			CountProperty.SetValue(value);
		}
	}

	public Property<string> DescriptionProperty => _privateDescriptionProperty;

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

	public Property<string> ItemNameProperty => _privateItemNameProperty;

	public string ItemName
	{
		get
		{
			return ItemNameProperty.GetValue();
		}
		set
		{
			ItemNameProperty.SetValue(value);
		}
	}

	public Property<Texture2D> UnitProperty => _privateUnitProperty;

	public Texture2D Unit
	{
		get
		{
			return UnitProperty.GetValue();
		}
		set
		{
			UnitProperty.SetValue(value);
		}
	}

	public Property<bool> UnitIconVisibleProperty => _privateUnitIconVisibleProperty;

	public bool UnitIconVisible
	{
		get
		{
			return UnitIconVisibleProperty.GetValue();
		}
		set
		{
			UnitIconVisibleProperty.SetValue(value);
		}
	}

	public Property<bool> BackgroundImageVisibleProperty => _privateBackgroundImageVisibleProperty;

	public bool BackgroundImageVisible
	{
		get
		{
			return BackgroundImageVisibleProperty.GetValue();
		}
		set
		{
			BackgroundImageVisibleProperty.SetValue(value);
		}
	}

	public PresentData PresentData
	{
		get;
		private set;
	}

	/// <summary>
	/// Used only by GetMaterialItemName to colour the material class label.
	/// </summary>
	protected IColorsHelper colorsHelper;

	/// <summary>
	/// When isInDetail is true the prefab is "BankPanel/BankBonusItemInDetail"; otherwise it is
	/// "BankPanel/BankBonusItem".
	/// </summary>
	public BankBonusItem(PresentData presentData, bool isInDetail = false)
		: base("BankPanel/BankBonusItem" + (isInDetail ? "InDetail" : string.Empty))
	{
		PresentData = presentData;
		colorsHelper = IoCSetup.Resolve<IColorsHelper>();
	}

	/// <summary>
	/// Resets UnitIconVisible to true and BackgroundImageVisible to false first, so each call
	/// starts from the same defaults before the branch for the present type changes them. Types
	/// with no case, such as RatingPoints and MightPoints, keep the defaults and set no image.
	/// </summary>
	public void UpdateImage()
	{
		UnitIconVisible = true;
		BackgroundImageVisible = false;
		switch (PresentData.Type)
		{
		case PresentType.Experience:
			SetImageFromResource(UnitProperty, "bonuses/xp");
			break;
		case PresentType.Gold:
			SetImageFromResource(UnitProperty, "bonuses/gold");
			break;
		case PresentType.CardItem:
			// An item id missing from the dictionary leaves the image unset with no log, unlike
			// the Unit branch, which logs.
			if (CoreBase.Game.Dictionary.Items.ContainsKey(PresentData.ItemId))
			{
				SetImage(ImageProperty, CoreBase.Game.Dictionary.Items[PresentData.ItemId].IconURL);
			}
			// Card items show their own picture through ImageProperty, so the unit icon is hidden
			// even when the item was not found.
			UnitIconVisible = false;
			break;
		case PresentType.Resource:
			switch (PresentData.Resource)
			{
			case ResourceType.Wood:
				SetImageFromResource(UnitProperty, "market/market_wood");
				break;
			case ResourceType.Stone:
				SetImageFromResource(UnitProperty, "market/market_stone");
				break;
			case ResourceType.Metal:
				SetImageFromResource(UnitProperty, "market/market_metal");
				break;
			case ResourceType.Food:
				SetImageFromResource(UnitProperty, "market/market_food");
				break;
			case ResourceType.Silver:
				SetImageFromResource(UnitProperty, "market/market_silver");
				break;
			}
			break;
		case PresentType.Unit:
			if (CoreBase.Game.Dictionary.Units.ContainsKey(PresentData.UnitId))
			{
				SetImage(UnitProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[PresentData.UnitId]));
			}
			else
			{
				CoreBase.LogError("Can't find unit data in dictionary with id '{0}'", PresentData.UnitId);
			}
			break;
		case PresentType.Material:
			UnitIconVisible = false;
			// Materials alone use the picture plus a class background, so the unit icon is hidden
			// and the background is shown.
			BackgroundImageVisible = true;
			SetImage(ImageProperty, CoreBase.Game.Dictionary.Materials[PresentData.MaterialId].Icon);
			// The suffix is the numeric value of MaterialClassType. A class whose enum value is 2
			// loads "materialClassBackground/little_material_background2".
			SetImageFromResource(ImageBackgroundProperty, "materialClassBackground/little_material_background" + (int)PresentData.MaterialClassType);
			break;
		case PresentType.VipPoint:
			SetImageFromResource(UnitProperty, "bonuses/vip");
			break;
		}
	}

	/// <summary>
	/// Fills Description, ItemName, NotURLImage, ShowBorder and Count from PresentData.Type. The
	/// builder collects a count prefix. Counted things (CardItem, Unit, Material) get "x", and
	/// every other type gets "+" later on. The value is then added after the prefix.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();
		StringBuilder stringBuilder = new StringBuilder();
		switch (PresentData.Type)
		{
		case PresentType.Experience:
		{
			string description = Language.Common.Experience;
			Description = description;
			ItemName = description;
			NotURLImage = false;
			ShowBorder = true;
			break;
		}
		case PresentType.Gold:
		{
			ShowBorder = true;
			string description = Language.Common.Gold;
			Description = description;
			ItemName = description;
			NotURLImage = false;
			ShowBorder = true;
			break;
		}
		case PresentType.CardItem:
		{
			ShowBorder = true;
			NotURLImage = false;
			string description = (string)Language.Items.Name[PresentData.ItemId];
			Description = description;
			ItemName = description;
			stringBuilder.Append("x");
			break;
		}
		case PresentType.Resource:
		{
			// NotURLImage is set to true here, but each known resource sets it back to false. Only
			// a resource value with no case keeps it true, and that value also leaves the name and
			// description unset.
			NotURLImage = true;
			ShowBorder = true;
			switch (PresentData.Resource)
			{
			case ResourceType.Wood:
			{
				string description = Language.Common.Wood;
				Description = description;
				ItemName = description;
				NotURLImage = false;
				break;
			}
			case ResourceType.Stone:
			{
				string description = Language.Common.Stone;
				Description = description;
				ItemName = description;
				NotURLImage = false;
				break;
			}
			case ResourceType.Metal:
			{
				string description = Language.Common.Metal;
				Description = description;
				ItemName = description;
				NotURLImage = false;
				break;
			}
			case ResourceType.Food:
			{
				string description = Language.Common.Food;
				Description = description;
				ItemName = description;
				NotURLImage = false;
				break;
			}
			case ResourceType.Silver:
			{
				string description = Language.Common.Silver;
				Description = description;
				ItemName = description;
				NotURLImage = false;
				break;
			}
			}
			break;
		}
		case PresentType.Unit:
		{
			ShowBorder = true;
			string description = (string)Language.Units.Name[(int)PresentData.UnitId];
			Description = description;
			ItemName = description;
			NotURLImage = false;
			stringBuilder.Append("x");
			break;
		}
		case PresentType.Material:
			ShowBorder = true;
			stringBuilder.Append("x");
			ItemName = GetMaterialItemName();
			Description = (string)Language.Materials.Description[PresentData.MaterialId];
			NotURLImage = false;
			break;
		case PresentType.VipPoint:
		{
			string description = Language.Bank_Dialog.VipPoints;
			Description = description;
			ItemName = description;
			NotURLImage = false;
			ShowBorder = true;
			break;
		}
		case PresentType.RatingPoints:
		{
			ShowBorder = true;
			string description = Language.Common.PointsOfLoyalty;
			Description = description;
			ItemName = description;
			// Loyalty and valour points pair NotURLImage = true with a fixed image path name in
			// NotURLImagePath instead of a URL image.
			NotURLImage = true;
			NotURLImagePath = "loyalnost";
			break;
		}
		case PresentType.MightPoints:
		{
			ShowBorder = true;
			string description = Language.Common.PointsOfValour;
			Description = description;
			ItemName = description;
			NotURLImage = true;
			NotURLImagePath = "doblest";
			break;
		}
		// Unknown types show the enum name as text and leave NotURLImage and ShowBorder at
		// whatever they already hold.
		default:
		{
			string description = PresentData.Type.ToString();
			Description = description;
			ItemName = description;
			break;
		}
		}
		// An empty builder means no "x" was added, so the count reads as a bonus. A Gold present
		// gets "+" followed by its formatted value, while a Unit present gets "x" followed by it.
		if (stringBuilder.Length == 0)
		{
			stringBuilder.Append("+");
		}
		// The value is formatted by Helper.FormatNumberWithSeparator with 0 and "," as the extra
		// arguments.
		stringBuilder.Append(Helper.FormatNumberWithSeparator(PresentData.Value, 0, ","));
		Count = stringBuilder.ToString();
	}

	/// <summary>
	/// Builds a coloured label: main colour tag, material name, "[-]", a space, then the class
	/// colour tag, the class type name in parentheses, and "[-]". The format places argument {2},
	/// the colour, before {1}, the type name. A class with no case leaves the colour empty, so that
	/// part has no opening tag.
	/// </summary>
	private string GetMaterialItemName()
	{
		string color = string.Empty;
		switch (PresentData.MaterialClassType)
		{
		case MaterialClassType.Legendary:
			color = colorsHelper.GetLegendaryColor();
			break;
		case MaterialClassType.Epic:
			color = colorsHelper.GetEpicColor();
			break;
		case MaterialClassType.Magic:
			color = colorsHelper.GetMagicColor();
			break;
		case MaterialClassType.Unusual:
			color = colorsHelper.GetUnusualColor();
			break;
		case MaterialClassType.Usual:
			color = colorsHelper.GetUsualColor();
			break;
		case MaterialClassType.Simple:
			color = colorsHelper.GetSimpleColor();
			break;
		}
		return string.Format(GetHitDescriptionMainColor() + "{0}[-] {2}({1})[-]", Language.Materials.Name[PresentData.MaterialId].Value, Language.Forge_Dialog.Material_Types[(int)PresentData.MaterialClassType].Value, color);
	}

	/// <summary>
	/// Virtual so subclasses can change the colour tag that opens the material name. The default is
	/// a fixed hex tag in square brackets.
	/// </summary>
	protected virtual string GetHitDescriptionMainColor()
	{
		return "[FFE49C]";
	}
}
