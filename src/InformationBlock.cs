/*
 * The detail card for one craftable armor. It shows the armor's title, required level, silver
 * price and image, followed by the material slot controls and a percentage block. The slot
 * controls come from the owning item and are added here as children. The percentage block's header
 * and frame are registered as hint targets, so a click on them loads the current chance
 * percentages into the hint. Click plays a sound and opens the armor crafting panel.
 */
using Assets.Scripts.NGUIScripts.Dynamic.Controls.Common.Hint.Craft;
using System.Collections.Generic;
using Data;
using EZData;
using Ninject;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class InformationBlock : DynamicControl
{
	protected readonly DictionaryInfo.Armor _armor;
	/// <summary>
	/// Slot count at construction time, used only to size the block.
	/// </summary>
	private readonly int _materialsCount;
	private CraftPercentageBlock _percentageBlock;
	private readonly Dictionary<MaterialClassType, int> _enabledMaterials;
	/// <summary>
	/// Slot controls owned by the item that built this block; UpdateItem adds each of them as a
	/// child here.
	/// </summary>
	private readonly Dictionary<int, CraftArmorItemMaterial> _craftArmorItem;
	private readonly CraftHintControl _hint;
	private readonly bool _allMaterialsEnabled;

	public InformationBlock(DictionaryInfo.Armor armor, bool allMaterialsEnabled, Dictionary<MaterialClassType, int> enabledMaterials, Dictionary<int, CraftArmorItemMaterial> craftArmorItem, int materialsCount, CraftHintControl hint)
		:base("BuildingsPanel/Blacksmith/Craft/ArmorItemInformationBlock")
	{
		_armor = armor;
		_allMaterialsEnabled = allMaterialsEnabled;
		_enabledMaterials = enabledMaterials;
		_craftArmorItem = craftArmorItem;
		_materialsCount = materialsCount;
		_hint = hint;
	}

	private readonly Property<string> _privateTitleProperty = new Property<string>();

	public Property<string> TitleProperty
	{
		get { return _privateTitleProperty; }
	}

	public string Title
	{
		get { return TitleProperty.GetValue(); }
		set { TitleProperty.SetValue(value); }
	}

	private readonly Property<string> _privateTimeLeftProperty = new Property<string>();

	public Property<string> TimeLeftProperty
	{
		get { return _privateTimeLeftProperty; }
	}

	public string TimeLeft
	{
		get { return TimeLeftProperty.GetValue(); }
		set { TimeLeftProperty.SetValue(value); }
	}

	private readonly Property<string> _privateLevelTextProperty = new Property<string>();

	public Property<string> LevelTextProperty
	{
		get { return _privateLevelTextProperty; }
	}

	public string LevelText
	{
		get { return LevelTextProperty.GetValue(); }
		set { LevelTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSelectButtonTextProperty = new Property<string>();

	public Property<string> SelectButtonTextProperty
	{
		get { return _privateSelectButtonTextProperty; }
	}

	public string SelectButtonText
	{
		get { return SelectButtonTextProperty.GetValue(); }
		set { SelectButtonTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSilverTextProperty = new Property<string>();

	public Property<string> SilverTextProperty
	{
		get { return _privateSilverTextProperty; }
	}

	public string SilverText
	{
		get { return SilverTextProperty.GetValue(); }
		set { SilverTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateSilverCountProperty = new Property<string>();

	public Property<string> SilverCountProperty
	{
		get { return _privateSilverCountProperty; }
	}

	public string SilverCount
	{
		get { return SilverCountProperty.GetValue(); }
		set { SilverCountProperty.SetValue(value); }
	}

	private readonly Property<bool> _privateLevelEnabledProperty = new Property<bool>();

	public Property<bool> LevelEnabledProperty
	{
		get { return _privateLevelEnabledProperty; }
	}

	public bool LevelEnabled
	{
		get { return LevelEnabledProperty.GetValue(); }
		set { LevelEnabledProperty.SetValue(value); }
	}

	private readonly Property<Texture2D> _privateImageProperty = new Property<Texture2D>();

	public Property<Texture2D> ImageProperty
	{
		get { return _privateImageProperty; }
	}

	public Texture2D Image
	{
		get { return ImageProperty.GetValue(); }
		set { ImageProperty.SetValue(value); }
	}

	public override Point PreferableSize
	{
		get
		{
		    if (_armor != null && _armor.MaterialBoosts != null)
		    {
		        // The material boost count goes in under the simplePrices key. If the armor or its
		        // boosts are null, that key keeps whatever value it had before.
		        _preferableSizeController.SetParameter("simplePrices", _armor.MaterialBoosts.Count);
		    }
		    _preferableSizeController.SetParameter("materialCount", _materialsCount);
		    
		    return base.PreferableSize;
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		Title = Language.Armors.Armors_Name[_armor.Id].Value;
		SetLevelText();
		SelectButtonText = Language.Common.Craft;
		SilverText = Language.Common.Silver + ":";

		// True when the hero has reached the armor's minimum level, e.g. minimum 10 with hero
		// level 10 gives true.
		LevelEnabled = _armor.MinHeroLevel <= CoreBase.Game.User.CurrentCity.Hero.Level;

		// The percentage block gets the per-class slot counts and the all-enabled flag that the
		// owner passed in.
		_percentageBlock = IoCSetup.Resolve<CraftPercentageBlock>(_armor, _enabledMaterials, _allMaterialsEnabled);

		// Children are added in this order: top offset, slot controls, a 7 spacer, the percentage
		// block and a 10 spacer.
		AddChildOffset();
		UpdateItem();
		AddChild(new VBorderSpacingControl(7));
		AddChild(_percentageBlock);
		_percentageBlock.StartUpdate();
        AddChild(new VBorderSpacingControl(10));

		SetImage(ImageProperty, _armor.IconURL);

	    // These children are looked up inside the percentage block's instance, so this step has to
	    // come after that block has been added.
	    var headerObject = _percentageBlock.Instance.transform.Find("ItemHeader/FrameTop").gameObject;
		var frameObject = _percentageBlock.Instance.transform.Find("ItemHeader/Frame").gameObject;
		_hint.RegisterTarget(headerObject, frameObject, _percentageBlock, OnClickTarget);
		_hint.UpdateEvents();
	}

	/// <summary>
	/// Virtual so a subclass can format the level line in its own way.
	/// </summary>
	protected virtual void SetLevelText()
	{
		LevelText = string.Format(Language.Attack_Dialog.Level, _armor.MinHeroLevel);
	}

	protected virtual void AddChildOffset()
	{
		AddChild(new VBorderSpacingControl(140));
	}

	private void OnClickTarget()
	{
		// The percentages are read at click time, so the hint shows the block's current values.
		var data = new PanelData();
		data.Set("epicPercent", _percentageBlock.EpicPercent);
		data.Set("legendaryPercent", _percentageBlock.LegendaryPercent);
		data.Set("magicPercent", _percentageBlock.Magic);
		data.Set("unusualPercent", _percentageBlock.UnusualPercent);
		data.Set("usualPercent", _percentageBlock.UsualPercen);
		data.Set("simplePercent", _percentageBlock.SimplePercent);
		_hint.SetData(data);
	}

	private void UpdateItem()
	{
		// Uses the Metal resource for the silver price and shows "0" when the armor has no
		// resource price.
		SilverCount = _armor.ResourcePrice != null ? GetPriceValue(ResourceType.Metal, _armor.ResourcePrice.Value) : "0";
		foreach (var item in _craftArmorItem)
		{
			AddChild(item.Value);
		}
	}

	/// <summary>
	/// Negative counts are clamped to 0. If the city lacks the resource, the number is wrapped in
	/// an NGUI color tag that closes with [-]. With no city given, the current city is used.
	/// </summary>
	protected string GetPriceValue(ResourceType type, long count, CityData city = null)
	{
		if (city == null)
		{
			city = CoreBase.Game.User.CurrentCity;
		}
		if (count < 0)
		{
			count = 0;
		}
		var value = Helper.ConvertIntNumberToString(count);
		if (!DataHelper.IsResourcesEnough(type, count, city.Id))
		{
			value = string.Format(GetNotEnoughSilverColor() + "{0}[-]", value);
		}
		return value;
	}

	/// <summary>
	/// Virtual so a subclass can use a different color for amounts the player cannot afford.
	/// </summary>
	protected virtual string GetNotEnoughSilverColor()
	{
		return "[FF0000]";
	}

	public void Click()
	{
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty );
		PanelManager.OpenCraftArmorPanel(_armor);
	}
}
