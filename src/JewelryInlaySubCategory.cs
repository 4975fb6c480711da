/*
 * Shows, inside an expanded category row, two counts for one protection type: monster items and
 * standard items. Each count has its own button that opens JewelryItemsPanel filtered by type and
 * item category. Counts are computed in CreateControls and recomputed when the parent row calls
 * UpdateCount after armor changes. Press start and end methods toggle a separate click effect flag
 * for each button.
 */
using System.Collections.Generic;
using System.Globalization;
using Data;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class JewelryInlaySubCategory : DynamicControl
{
    /// <summary>
    /// Fixed at construction. It filters the counts and is passed to the items panel.
    /// </summary>
    private readonly ProtectionType _categoryType;
	private readonly EZData.Property<string> _privateCountMonsterProperty = new EZData.Property<string>();

	public EZData.Property<string> CountMonsterProperty
	{
		get
		{
			return _privateCountMonsterProperty;
		}
	}

	public string CountMonster
	{
		get
		{
			return CountMonsterProperty.GetValue();
		}
		set
		{
			CountMonsterProperty.SetValue(value);
		}
	}
	private readonly EZData.Property<string> _privateCountSimpleProperty = new EZData.Property<string>();

	public EZData.Property<string> CountSimpleProperty
	{
		get
		{
			return _privateCountSimpleProperty;
		}
	}

	public string CountSimple
	{
		get
		{
			return CountSimpleProperty.GetValue();
		}
		set
		{
			CountSimpleProperty.SetValue(value);
		}
	}
	private readonly EZData.Property<bool> _privateStandartClickEffectEnableProperty = new EZData.Property<bool>();

	public EZData.Property<bool> StandartClickEffectEnableProperty
	{
		get
		{
			return _privateStandartClickEffectEnableProperty;
		}
	}

	public bool StandartClickEffectEnable
	{
		get
		{
			return StandartClickEffectEnableProperty.GetValue();
		}
		set
		{
			StandartClickEffectEnableProperty.SetValue(value);
		}
	}
	private readonly EZData.Property<bool> _privateMonsterClickEffectEnableProperty = new EZData.Property<bool>();

	public EZData.Property<bool> MonsterClickEffectEnableProperty
	{
		get
		{
			return _privateMonsterClickEffectEnableProperty;
		}
	}

	public bool MonsterClickEffectEnable
	{
		get
		{
			return MonsterClickEffectEnableProperty.GetValue();
		}
		set
		{
			MonsterClickEffectEnableProperty.SetValue(value);
		}
	}

	public JewelryInlaySubCategory(ProtectionType categoryType) :
		base("BuildingsPanel/Jewelry/Inlay/JewelryItemsSubCategory")
	{
		// Children of this control are laid out vertically.
		_layoutType = LayoutType.Vertical;
		_categoryType = categoryType;
	}
    
	/// <summary>
	/// Stored and equipped armor are counted the same way. A piece of another protection type, or
	/// of a category other than Monster or Standart, adds to neither count.
	/// </summary>
	public void UpdateCount()
	{
		int monsterCount = 0;
		int standartCount = 0;

		foreach (var item in CoreBase.Game.User.Armor)
		{
			var armor = CoreBase.Game.Dictionary.Armors[item.Value.Id];
			if (armor.ProtectionType == _categoryType)
			{
				switch (armor.Category)
				{
					case ArmorCategory.Monster:
						monsterCount++;
						break;
					case ArmorCategory.Standart:
						standartCount++;
						break;
				}
			}
		}

    	// Example: one stored monster helmet and one equipped standard helmet give CountMonster
    	// "1" and CountSimple "1" for Head.
    	foreach (var item in CoreBase.Game.User.CurrentCity.Hero.Armors.List)
		{
			var armor = CoreBase.Game.Dictionary.Armors[item.Id];
			if (armor.ProtectionType == _categoryType)
			{
				switch (armor.Category)
				{
					case ArmorCategory.Monster:
						monsterCount++;
						break;
					case ArmorCategory.Standart:
						standartCount++;
						break;
				}
			}
		}

		// Invariant culture keeps the digit format independent of the device locale.
		CountMonster = monsterCount.ToString(CultureInfo.InvariantCulture);
		CountSimple = standartCount.ToString(CultureInfo.InvariantCulture);
    }

	/// <summary>
	/// The panel receives the protection type under "type" and the armor category under "category".
	/// </summary>
	public void OpenMonsterItems()
	{
		SoundManager.Instance.PlaySoundByName("items", string.Empty);
		PanelData data = new PanelData();
		data.Set("type",_categoryType);
		data.Set("category", ArmorCategory.Monster);
		PanelManager.Instance.OpenPanel(typeof(JewelryItemsPanel), data, -1f);
	}
    
    public void OpenStandartItems()
    {
		SoundManager.Instance.PlaySoundByName("items", string.Empty);
		PanelData data = new PanelData();
		data.Set("type",_categoryType);
		data.Set("category", ArmorCategory.Standart);
		PanelManager.Instance.OpenPanel(typeof(JewelryItemsPanel), data, -1f);
    }

	/// <summary>
	/// These press handlers only flip the bindable flags that enable each button's click effect.
	/// </summary>
	public void StandartPressEnd()
	{
		StandartClickEffectEnable = false;
	}

	public void StandartPressStart()
	{
		StandartClickEffectEnable = true;
	}

	public void MonsterPressEnd()
	{
		MonsterClickEffectEnable = false;
	}

	public void MonsterPressStart()
	{
		MonsterClickEffectEnable = true;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
        UpdateCount();
	}
}
