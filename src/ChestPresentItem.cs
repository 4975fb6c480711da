/*
 * Shows one won prize as a tile. From the PresentData type it picks the icon, sets the unit, jewel
 * or material badges, and builds the amount text and the localized title. The tile starts almost
 * fully transparent with its alpha and scale tweens off, and EnableEffect later turns the tweens
 * on; ChestBlock calls it item by item. When a hint is given, clicking the tile fills that shared
 * hint with the prize title. Subclasses can change the icon logic, prefix, round frame and reveal
 * through the virtual methods.
 */
using System;
using NGUI;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using Data;

public class ChestPresentItem : DynamicControl
{
	private readonly EZData.Property<bool> _privatePrizeEnabledProperty = new EZData.Property<bool>();

	public EZData.Property<bool> PrizeEnabledProperty { get { return _privatePrizeEnabledProperty; } }
	public bool PrizeEnabled {
		get { return PrizeEnabledProperty.GetValue(); }
		set { PrizeEnabledProperty.SetValue(value); }
	}

	private readonly EZData.Property<Texture2D> _privateIconProperty = new EZData.Property<Texture2D>();

	public EZData.Property<Texture2D> IconProperty { get { return _privateIconProperty; } }
	public Texture2D Icon {
		get { return IconProperty.GetValue(); }
		set { IconProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateShowTileRoundProperty = new EZData.Property<bool>();

	public EZData.Property<bool> ShowTileRoundProperty { get { return _privateShowTileRoundProperty; } }
	public bool ShowTileRound {
		get { return ShowTileRoundProperty.GetValue(); }
		set { ShowTileRoundProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateIsUnitProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsUnitProperty { get { return _privateIsUnitProperty; } }
	public bool IsUnit {
		get { return IsUnitProperty.GetValue(); }
		set { IsUnitProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateIsJewelProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsJewelProperty { get { return _privateIsJewelProperty; } }
	public bool IsJewel {
		get { return IsJewelProperty.GetValue(); }
		set { IsJewelProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateIsMaterialProperty = new EZData.Property<bool>();
	public EZData.Property<bool> IsMaterialProperty { get { return _privateIsMaterialProperty; } }
	public bool IsMaterial {
		get { return IsMaterialProperty.GetValue(); }
		set { IsMaterialProperty.SetValue(value); }
	}

	private readonly EZData.Property<Texture2D> _privateMaterialClassProperty = new EZData.Property<Texture2D>();

	public EZData.Property<Texture2D> MaterialClassProperty { get { return _privateMaterialClassProperty; } }
	public Texture2D MaterialClass {
		get { return MaterialClassProperty.GetValue(); }
		set { MaterialClassProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateValueProperty = new EZData.Property<string>();

	public EZData.Property<string> ValueProperty { get { return _privateValueProperty; } }
	public string Value {
		get { return ValueProperty.GetValue(); }
		set { ValueProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privatePrizeTitleProperty = new EZData.Property<string>();

	public EZData.Property<string> PrizeTitleProperty { get { return _privatePrizeTitleProperty; } }
	public string PrizeTitle {
		get { return PrizeTitleProperty.GetValue(); }
		set { PrizeTitleProperty.SetValue(value); }
	}

	/// <summary>
	/// Set once in the constructor; every displayed value is derived from it.
	/// </summary>
	protected Data.PresentData _presentData;
	private HintControl _hint;
	private TweenAlpha _tweenAlpha;
	private TweenScale _tweenScale;

	public ChestPresentItem(Data.PresentData data, HintControl hint) :
		base("ChestPanel/ChestPanelAward")
	{
		_presentData = data;
		_hint = hint;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Both tweens come from the Tile child and are switched off at once, and the tile widget
		// is set to alpha 0.001. The tile stays practically invisible until EnableEffect starts
		// the tweens.
		_tweenAlpha = Instance.transform.Find("Tile").GetComponent<TweenAlpha>();
		_tweenScale = Instance.transform.Find("Tile").GetComponent<TweenScale>();
		Instance.transform.Find("Tile").GetComponent<UIWidget>().alpha = 0.001f;
		_tweenAlpha.enabled = false;
		_tweenScale.enabled = false;
		ApplyPresentData();
		// Without a hint the tile gets no click handling.
		if (_hint != null)
		{
			_hint.RegisterTarget(Instance, Instance, Parent, ItemClickHandler);
		}
	}

	/// <summary>
	/// The badge flags are only ever set to true here, so each item is set up once. Present types
	/// without a case, such as Disloyalty and Valour, get no icon but still get a value and a
	/// title.
	/// </summary>
	protected virtual void ApplyPresentData()
	{
		switch (_presentData.Type)
		{
			case PresentType.Gold:
				SetImageFromResource(IconProperty, "bonuses/gold");
				break;
			case PresentType.Experience:
				SetImageFromResource(IconProperty, "bonuses/xp");
				break;
			case PresentType.Vipki:
				SetImageFromResource(IconProperty, "bonuses/vip");
				break;
			case PresentType.Item:
				SetImage(IconProperty, CoreBase.Game.Dictionary.Items[_presentData.ItemId].IconURL);
				break;
			case PresentType.Unit:
				IsUnit = true;
				SetImage(IconProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[_presentData.UnitId]));
				break;
			case PresentType.Material:
				SetImage(IconProperty, CoreBase.Game.Dictionary.Materials[_presentData.MaterialId].Icon);
				// Only a non-zero MaterialClassType adds the class background and the material
				// badge.
				if (_presentData.MaterialClassType != 0)
				{
					IsMaterial = true;
					SetImageFromResource(MaterialClassProperty, DataHelper.GetMaterialBackgroundPath(_presentData.MaterialClassType));
				}
				break;
			case PresentType.Jewelry:
				IsJewel = true;
				// The class value, cast to int, is used as the level that picks the jewel icon.
				// The MaterialClass sprite is tinted with the class color parsed from the hex
				// string DataHelper returns.
				SetImage(IconProperty, CoreBase.Game.Dictionary.Jewels[_presentData.JewelryId].GetIconByLevel((int)_presentData.MaterialClassType));
				var materialClass = Instance.transform.Find("Tile/IconContainer/MaterialClass").GetComponent<UISprite>();
				Color colorBackground;
				NGUI.NguiColorBinding.HexToColor(DataHelper.GetMaterialClassTypeColor(_presentData.MaterialClassType), out colorBackground);
				materialClass.color = colorBackground;
				break;
			case PresentType.Resource:
				switch (_presentData.Resource)
				{
					case ResourceType.Food:
						SetImageFromResource(IconProperty, "market/market_food");
						break;
					case ResourceType.Wood:
						SetImageFromResource(IconProperty, "market/market_wood");
						break;
					case ResourceType.Metal:
						SetImageFromResource(IconProperty, "market/market_metal");
						break;
					case ResourceType.Stone:
						SetImageFromResource(IconProperty, "market/market_stone");
						break;
					case ResourceType.Silver:
						SetImageFromResource(IconProperty, "market/market_silver");
						break;
				}
				break;
		}
		// The prefix from GetPrefix goes in front of the amount, which is formatted with a comma
		// separator. Counted rewards start with x and quantity rewards with +.
		Value = GetPrefix() + Helper.FormatNumberWithSeparator(_presentData.Value, 0, ",");
		PrizeTitle = GetPresentDescription(_presentData);
		ShowTileRound = GetShowTileRound();
	}

	/// <summary>
	/// Every type except Unit shows the round tile frame.
	/// </summary>
	protected virtual bool GetShowTileRound()
	{
		return _presentData.Type != PresentType.Unit;
	}

	/// <summary>
	/// Counted things (items, units, materials, jewels) get x; all other rewards are amounts and
	/// get +.
	/// </summary>
	protected virtual string GetPrefix()
	{
		switch (_presentData.Type)
		{
			case PresentType.Item:
			case PresentType.Unit:
			case PresentType.Material:
			case PresentType.Jewelry:
				return "x";
			default:
				return "+";
		}
	}

	/// <summary>
	/// Returns the NGUI color tag for a material class; classes without a case, Simple among them,
	/// get the default tag. The Jewelry titles in GetPresentDescription repeat the same tags, so
	/// both must change together.
	/// </summary>
	protected virtual string GetMaterialColor(MaterialClassType present, bool isHint)
	{
		switch (present)
		{
			case MaterialClassType.Legendary:
				return "[efba00]";
			case MaterialClassType.Epic:
				return "[84268f]";
			case MaterialClassType.Magic:
				return "[1860aa]";
			case MaterialClassType.Unusual:
				return "[46870d]";
			case MaterialClassType.Usual:
				return "[ffffff]";
			default:
				return "[7d7d7d]";
		}
	}

	/// <summary>
	/// Marks the prize enabled and starts the alpha and scale tweens that CreateControls left
	/// disabled, which reveals the tile.
	/// </summary>
	public virtual void EnableEffect()
	{
		PrizeEnabled = true;
		_tweenAlpha.enabled = true;
		_tweenScale.enabled = true;
	}

	/// <summary>
	/// Builds the localized title used under the tile and in the hint. Material and jewel titles
	/// end the current color with [-], then put the class name in parentheses inside its class
	/// color tag. A jewel with an unlisted class gets an empty title, and a type with no case falls
	/// back to its enum name.
	/// </summary>
	private string GetPresentDescription(Data.PresentData present, bool isHint = false)
	{
		switch (present.Type)
		{
			case PresentType.Experience:
				return Language.Common.Experience;
			case PresentType.Gold:
				return Language.Common.Gold;
			case PresentType.Item:
				return Language.Items.Name[present.ItemId];
			case PresentType.Resource:
				switch (present.Resource)
				{
					case ResourceType.Wood:
						return Language.Common.Wood;
					case ResourceType.Stone:
						return Language.Common.Stone;
					case ResourceType.Metal:
						return Language.Common.Metal;
					case ResourceType.Food:
						return Language.Common.Food;
					case ResourceType.Silver:
						return Language.Common.Silver;
					default:
						return string.Empty;
				}
			case PresentType.Unit:
				// Checks for a localized name using the id as a string key, then reads it by the
				// int id; without a localized entry it uses the dictionary's unit name.
				return Language.Units.Name.ContainsKey(present.UnitId.ToString()) ? Language.Units.Name[(int)present.UnitId].ToString() : CoreBase.Game.Dictionary.Units[present.UnitId].Name;
			case PresentType.Material:
				return Language.Materials.Name[present.MaterialId] + "[-] " + GetMaterialColor(present.MaterialClassType, isHint) + "(" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
			case PresentType.Vipki:
				return Language.Bank_Dialog.VipPoints;
			case PresentType.Disloyalty:
				return Language.Common.PointsOfLoyalty;
			case PresentType.Valour:
				return Language.Common.PointsOfValour;
			case PresentType.Jewelry:
				switch (present.MaterialClassType)
				{
					case MaterialClassType.Legendary:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [efba00](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Epic:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [84268f](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Magic:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [1860aa](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Unusual:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [46870d](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Usual:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [ffffff](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					case MaterialClassType.Simple:
						return Language.Jewellery_Dialog.StoneName[present.JewelryId] + "[-] [7d7d7d](" + Language.Forge_Dialog.Material_Types[(int)present.MaterialClassType] + ")";
					default:
						return string.Empty;
				}
			default:
				return present.Type.ToString();
		}
	}

	/// <summary>
	/// Runs when the hinted tile is clicked. It does nothing without a running game; otherwise it
	/// wraps the title in a color tag and hands it to the shared hint as its text entry.
	/// </summary>
	private void ItemClickHandler()
	{
		if (CoreBase.Game == null)
		{
			return;
		}
		PanelData data = new PanelData();
		data.Set("text", "[FFE49C]" + GetPresentDescription(_presentData, true) + "[-]");
		_hint.SetData(data);
	}
}
