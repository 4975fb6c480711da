/*
 * Shows one task reward. CreateControls reads the PresentData given to the constructor and, based
 * on the present's type, sets a title, an image, and flags for the border, image background and
 * non-URL image. It then writes the amount into Value. Titles start with a bracket tag prefix, and
 * material and jewellery titles add their class name after the item name. The image comes from a
 * local resource path, a dictionary icon or a fixed name in NotURLImagePath, depending on the
 * type.
 */
using System;
using System.Collections.Generic;
using EZData;
using Data;
using DictionaryInfo;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class TaskAwardBonusBlock : DynamicControl
{
	private readonly Property<string> _privateTitleProperty = new Property<string>();

	private readonly Property<string> _privateValueProperty = new Property<string>();

	private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

	/// <summary>
	/// Set true by gold, VIP point, loyalty, valour and unhandled types. Set false by item, unit,
	/// material and jewellery, whose icon is loaded into ImageProperty. Experience and resources
	/// leave it unchanged.
	/// </summary>
	private readonly Property<bool> _privateNotURLImageProperty = new Property<bool>();

	private readonly Property<string> _privateNotURLImagePathProperty = new Property<string>();

	/// <summary>
	/// Background behind the icon. Only materials load it, from a path ending in the class's
	/// numeric value.
	/// </summary>
	private readonly Property<Texture2D> _privateImageBackgroundProperty = new Property<Texture2D>();

	private readonly Property<bool> _privateShowBorderProperty = new Property<bool>();

	private readonly Property<bool> _privateImageBackgroundVisibleProperty = new Property<bool>();

	/// <summary>
	/// Reward described by this block. It is read only in CreateControls.
	/// </summary>
	private readonly Data.PresentData _present;
	
	public TaskAwardBonusBlock(Data.PresentData present)
		: base("Blocks/Task/TaskAwardBonusBlock")
	{
		_present = present;
	}

	public Property<string> TitleProperty
	{
		get
		{
			return _privateTitleProperty;
		}
	}
	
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

	public Property<string> ValueProperty
	{
		get
		{
			return _privateValueProperty;
		}
	}
	
	public string Value
	{
		get
		{
			return ValueProperty.GetValue();
		}
		set
		{
			ValueProperty.SetValue(value);
		}
	}

	public Property<Texture2D> ImageProperty
	{
		get
		{
			return _privateImageProperty;
		}
	}
	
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

	public Property<bool> NotURLImageProperty
	{
		get
		{
			return _privateNotURLImageProperty;
		}
	}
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

	public Property<string> NotURLImagePathProperty
	{
		get
		{
			return _privateNotURLImagePathProperty;
		}
	}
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

	public Property<Texture2D> ImageBackgroundProperty
	{
		get
		{
			return _privateImageBackgroundProperty;
		}
	}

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

	public Property<bool> ShowBorderProperty
	{
		get
		{
			return _privateShowBorderProperty;
		}
	}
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

	public Property<bool> ImageBackgroundVisibleProperty
	{
		get
		{
			return _privateImageBackgroundVisibleProperty;
		}
	}
	public bool ImageBackgroundVisible
	{
		get
		{
			return ImageBackgroundVisibleProperty.GetValue();
		}
		set
		{
			ImageBackgroundVisibleProperty.SetValue(value);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Amounts are shown with "+". Countable rewards (items, units, materials, jewellery)
		// switch it to "x", so an item with value 5 reads "x" followed by the formatted 5.
		string valueSeparator = "+";
		// Hidden by default. Only the material case turns the background on.
		ImageBackgroundVisible = false;
		// Tag placed before every title except the unhandled-type fallback. Most titles close it
		// with "[-]".
		string titlePrefix = "[dca563]";
		switch (_present.Type)
		{
			case PresentType.Exp:
				Title = titlePrefix + Language.Common.Experience + "[-]";
				ShowBorder = true;
				SetImageFromResource(ImageProperty, "market/market_experience");
				break;

			case PresentType.Gold:
				Title = titlePrefix + Language.Common.Gold + "[-]";
				// The gold case sets no image path here.
				NotURLImage = true;
				break;

			case PresentType.Item:
				valueSeparator = "x";
				Title = titlePrefix + (string)Language.Items.Name[_present.ItemId] + "[-]";
				NotURLImage = false;
				// The item icon is loaded from the item's dictionary IconURL.
				SetImage(ImageProperty, CoreBase.Game.Dictionary.Items[_present.ItemId].IconURL);
				break;
			case PresentType.Resource:
				// A resource type other than the five listed leaves Title, border and image unset.
				switch (_present.Resource)
				{
					case ResourceType.Wood:
						Title = titlePrefix + Language.Common.Wood + "[-]";
						ShowBorder = true;
						SetImageFromResource(ImageProperty, "market/market_wood");
						break;
					case ResourceType.Stone:
						ShowBorder = true;
						Title = titlePrefix + Language.Common.Stone + "[-]";
						SetImageFromResource(ImageProperty, "market/market_stone");
						break;
					case ResourceType.Metal:
						ShowBorder = true;
						Title = titlePrefix + Language.Common.Metal + "[-]";
						SetImageFromResource(ImageProperty, "market/market_metal");
						break;
					case ResourceType.Food:
						ShowBorder = true;
						Title = titlePrefix + Language.Common.Food + "[-]";
						SetImageFromResource(ImageProperty, "market/market_food");
						break;
					case ResourceType.Silver:
						ShowBorder = true;
						Title = titlePrefix + Language.Common.Silver + "[-]";
						SetImageFromResource(ImageProperty, "market/market_silver");
						break;
				}
				break;
			case Braredex.Vikings.Server.API.Dictionary.PresentType.Unit:
				valueSeparator = "x";
				// Uses the localized unit name when the lookup key is found, otherwise the name
				// from the units dictionary.
				Title = Language.Units.Name.ContainsKey(_present.UnitId.ToString())
					? (titlePrefix + Language.Units.Name[(int)_present.UnitId].ToString())
					: (titlePrefix + CoreBase.Game.Dictionary.Units[_present.UnitId].Name);
				NotURLImage = false;
				SetImage(ImageProperty, DataHelper.GetUnitIcon(CoreBase.Game.Dictionary.Units[_present.UnitId]));
				break;

			case PresentType.Material:
				ShowBorder = true;
				valueSeparator = "x";
				// The title is the material name, then the class name in parentheses wrapped in a
				// tag specific to each class. A class not listed leaves Title unset, but the icon
				// and background are still loaded.
				switch (_present.MaterialClassType)
				{
					case MaterialClassType.Legendary:
						Title = titlePrefix + (string)Language.Materials.Name[_present.MaterialId] +
								"[-] [efba00](" +
								(string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
								")" + "[efba00]";
						break;
					case MaterialClassType.Epic:
						Title = titlePrefix + (string)Language.Materials.Name[_present.MaterialId] +
								"[-] [84268f](" +
								(string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
								")" + "[84268f]";
						break;
					case MaterialClassType.Magic:
						Title = titlePrefix + (string)Language.Materials.Name[_present.MaterialId] +
								"[-] [1860aa](" +
								(string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
								")" + "[1860aa]";
						break;
					case MaterialClassType.Unusual:
						Title = titlePrefix + (string)Language.Materials.Name[_present.MaterialId] +
						        "[-] [46870d](" +
						        (string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
						        ")" + "[46870d]";
						break;
					case MaterialClassType.Usual:
						Title = titlePrefix + (string)Language.Materials.Name[_present.MaterialId] +
						        "[-] [ffffff](" +
						        (string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
						        ")" + "[ffffff]";
						break;
					case MaterialClassType.Simple:
						Title = titlePrefix + (string)Language.Materials.Name[_present.MaterialId] +
						        "[-] [7d7d7d](" +
						        (string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
						        ")" + "[7d7d7d]";
						break;
				}
				NotURLImage = false;
				ImageBackgroundVisible = true;
				SetImage(ImageProperty, CoreBase.Game.Dictionary.Materials[_present.MaterialId].Icon);
				// The path ends with the class's numeric value, so a class value of 3 gives
				// "materialClassBackground/material_background3".
				SetImageFromResource(ImageBackgroundProperty,
					"materialClassBackground/material_background" + (int) _present.MaterialClassType);
				break;

			case PresentType.VipPoint:
				Title = titlePrefix + Language.Bank_Dialog.VipPoints + "[-]";
				NotURLImage = true;
				NotURLImagePath = "icon_75_vip_points";
				break;

			case PresentType.Loyalty:
				ShowBorder = true;
				Title = titlePrefix + Language.Common.PointsOfLoyalty + "[-]";
				NotURLImage = true;
				NotURLImagePath = "loyalnost";
				break;

			case PresentType.Valor:
				ShowBorder = true;
				Title = titlePrefix + Language.Common.PointsOfValour + "[-]";
				NotURLImage = true;
				NotURLImagePath = "doblest";
				break;

			case PresentType.Jewellery:
				ShowBorder = true;
				valueSeparator = "x";
				// Same title layout as materials, with the stone name in place of the material
				// name.
				switch (_present.MaterialClassType)
				{
					case MaterialClassType.Legendary:
						Title = titlePrefix + (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] +
								"[-] [efba00](" +
								(string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
								")" + "[efba00]";
						break;
					case MaterialClassType.Epic:
						Title = titlePrefix + (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] +
								"[-] [84268f](" +
								(string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
								")" + "[84268f]";
						break;
					case MaterialClassType.Magic:
						Title = titlePrefix + (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] +
								"[-] [1860aa](" +
								(string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
								")" + "[1860aa]";
						break;
					case MaterialClassType.Unusual:
						Title = titlePrefix + (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] +
						        "[-] [46870d](" +
						        (string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
						        ")" + "[46870d]";
						break;
					case MaterialClassType.Usual:
						Title = titlePrefix + (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] +
						        "[-] [ffffff](" +
						        (string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
						        ")" + "[ffffff]";
						break;
					case MaterialClassType.Simple:
						Title = titlePrefix + (string)Language.Jewellery_Dialog.StoneName[_present.JewelryId] +
						        "[-] [7d7d7d](" +
						        (string)Language.Forge_Dialog.Material_Types[(int) _present.MaterialClassType] +
						        ")" + "[7d7d7d]";
						break;
				}
				NotURLImage = false;
				// The jewel icon is chosen by level, using the class's numeric value as that
				// level.
				SetImage(ImageProperty, CoreBase.Game.Dictionary.Jewels[_present.JewelryId].GetIconByLevel((int) _present.MaterialClassType));
				break;

			default:
				// An unhandled type shows its enum name as the title, without the prefix tag.
				Title = _present.Type.ToString();
				NotURLImage = true;
				break;
		}

		// Written for every type, including the unhandled fallback, so each reward shows an
		// amount.
		Value = valueSeparator + Helper.FormatNumberWithSeparator(_present.Value);
	}
}
