/*
 * Shows one tappable row for a protection type, with the number of armor pieces of that type
 * across the user's stored armor and the current hero's equipped armor. The count is refreshed
 * whenever the craft manager or hero manager reports an armor change. Those subscriptions are made
 * in CreateControls and removed in Clean. A click plays a sound and raises ChangeCategoryEvent.
 * The owner then calls OpenSubCategories or RemoveSubCategories, which add or remove a
 * JewelryInlaySubCategory child. UpdateItemsCount also refreshes that child while it is open.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Braredex.Vikings.Server.API.Dictionary;

public class JewelryInlayCategory : DynamicControl
{
	public event ParameterHandler<JewelryInlayCategory> ChangeCategoryEvent;

    private JewelryInlaySubCategory _subCategoies;
    /// <summary>
    /// Each value below is a bindable EZData property paired with a plain get/set wrapper that
    /// reads and writes it.
    /// </summary>
    private readonly EZData.Property<string> _privateInStockCountProperty = new EZData.Property<string>();

	public EZData.Property<string> InStockCountProperty
	{
		get
		{
			return _privateInStockCountProperty;
		}
	}

	public string InStockCount
	{
		get
		{
			return InStockCountProperty.GetValue();
		}
		set
		{
			InStockCountProperty.SetValue(value);
		}
	}
    private readonly EZData.Property<string> _privateNameProperty = new EZData.Property<string>();

	public EZData.Property<string> NameProperty
	{
		get
		{
			return _privateNameProperty;
		}
	}

	public string Name
	{
		get
		{
			return NameProperty.GetValue();
		}
		set
		{
			NameProperty.SetValue(value);
		}
	}
    private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

	public EZData.Property<bool> ClickEffectEnableProperty
	{
		get
		{
			return _privateClickEffectEnableProperty;
		}
	}

	public bool ClickEffectEnable
	{
		get
		{
			return ClickEffectEnableProperty.GetValue();
		}
		set
		{
			ClickEffectEnableProperty.SetValue(value);
		}
	}
	private readonly EZData.Property<bool> _privateCategoryEnabledProperty = new EZData.Property<bool>();

	public EZData.Property<bool> CategoryEnabledProperty
	{
		get
		{
			return _privateCategoryEnabledProperty;
		}
	}

	public bool CategoryEnabled
	{
		get
		{
			return CategoryEnabledProperty.GetValue();
		}
		set
		{
			CategoryEnabledProperty.SetValue(value);
		}
	}
    private readonly EZData.Property<Texture2D> _privateImageProperty = new EZData.Property<Texture2D>();

	public EZData.Property<Texture2D> ImageProperty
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

    /// <summary>
    /// Fixed at construction. It selects the icon and filters every armor count.
    /// </summary>
    public ProtectionType CategoryType { get; private set; }

    public JewelryInlayCategory(ProtectionType categoryType, string categoryName) :
		base("BuildingsPanel/Jewelry/Inlay/JewelryItemsCategory")
	{
        CategoryType = categoryType;
		Name = categoryName;
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.CraftManager.ArmorChanged -= CraftManagerOnArmorChanged;
		CoreBase.Game.HeroManager.HeroArmorChanged -= HeroManagerOnHeroArmorChanged;
	}

	public void OpenSubCategories()
	{
		// A new sub-category child is created on every call. CategoryEnabled is set only after the
		// child is added and the layout updated.
		_subCategoies = new JewelryInlaySubCategory(CategoryType);
		AddChild(_subCategoies, -1);
		Update();
		CategoryEnabled = true;
	}

	/// <summary>
	/// Does nothing when no sub-category is open. Otherwise it removes and cleans the child,
	/// resizes the row, and clears CategoryEnabled.
	/// </summary>
	public void RemoveSubCategories()
	{
		if (_subCategoies != null)
		{
			RemoveChild(_subCategoies);
			_subCategoies.Clean();
			_subCategoies = null;
			SetRect(768, 154);
			Update();
			CategoryEnabled = false;
		}
	}

	/// <summary>
	/// Only raises the event. Opening and closing are decided by the listener.
	/// </summary>
	public void Click()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		if (ChangeCategoryEvent != null)
		{
			ChangeCategoryEvent(this);
		}
	}

	public void OnPressStart()
	{
		ClickEffectEnable = true;
	}

	public void OnPressEnd()
	{
		ClickEffectEnable = false;
	}

    protected override void CreateControls()
	{
		base.CreateControls();
		// The icon comes from the dictionary, keyed by CategoryType.
		string image = CoreBase.Game.Dictionary.ProtectionsIcons[CategoryType];
		SetImage(ImageProperty, image, false);
		UpdateItemsCount();
		AddInnerSpacing();
		CoreBase.Game.CraftManager.ArmorChanged += CraftManagerOnArmorChanged;
		CoreBase.Game.HeroManager.HeroArmorChanged += HeroManagerOnHeroArmorChanged;
	}

	private void HeroManagerOnHeroArmorChanged(int i, List<Data.ArmorData> armors)
	{
		UpdateItemsCount();
	}

	private void CraftManagerOnArmorChanged(UpdateTypes v1, Data.ArmorData v2)
	{
		UpdateItemsCount();
	}

	/// <summary>
	/// Sums stored and equipped pieces of this type. For example, two stored helmets plus one
	/// equipped helmet give 3 for Head.
	/// </summary>
	private void UpdateItemsCount()
	{
		int count = 0;

		// Stored armor is read through item.Value, while equipped armor is read straight from the
		// hero's list.
		count += CoreBase.Game.User.Armor.Count(item => CoreBase.Game.Dictionary.Armors[item.Value.Id].ProtectionType == CategoryType);
		count += CoreBase.Game.User.CurrentCity.Hero.Armors.List.Select(item => CoreBase.Game.Dictionary.Armors[item.Id]).Count(armor => armor.ProtectionType == CategoryType);

		UpdateInStockCount(count);

        // Keeps an open sub-category's split counts in step with the total.
        if (_subCategoies != null)
        {
            _subCategoies.UpdateCount();
        }
	}

	/// <summary>
	/// Overridable format: the localized PlayerHas text, a space, then the number.
	/// </summary>
	protected virtual void UpdateInStockCount(int count)
	{
		InStockCount = Language.Jewellery_Dialog.PlayerHas + " " + count;
	}

	/// <summary>
	/// Overridable spacer added after the count is set.
	/// </summary>
	protected virtual void AddInnerSpacing()
	{
		AddChild(new VBorderSpacingControl(140), -1);
	}
}
