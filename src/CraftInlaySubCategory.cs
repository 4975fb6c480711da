/*
 * A clickable sub-category header for one protection type and armor category pair. A click raises
 * CategorySelectedEvent with that pair. Press start and end switch a bound click-effect flag on
 * and off. It can host at most one craft progress control. When its controls are created it picks
 * its description text from the armor category.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class CraftInlaySubCategory : DynamicControl
{
	private readonly ProtectionType _protectionType;
	private readonly ArmorCategory _armorCategory;
	/// <summary>
	/// Null while no progress is shown; AddProgress and RemoveProgress test it so that repeat calls
	/// do nothing.
	/// </summary>
	private CraftItemsCategoryProgress _progress;

	public CraftInlaySubCategory(ProtectionType protectionType, ArmorCategory armorCategory)
		: base("BuildingsPanel/Blacksmith/Craft/CraftItemsSubCategory")
	{
		_protectionType = protectionType;
		_armorCategory = armorCategory;
	}

	public event Parameter2Handler<ProtectionType, ArmorCategory> CategorySelectedEvent;


	private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();

	public EZData.Property<string> DescriptionProperty
	{
		get { return _privateDescriptionProperty; }
	}

	public string Description
	{
		get { return DescriptionProperty.GetValue(); }
		set { DescriptionProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new EZData.Property<bool>();

	public EZData.Property<bool> ClickEffectEnableProperty
	{
		get { return _privateClickEffectEnableProperty; }
	}

	public bool ClickEffectEnable
	{
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}

	public void Click()
	{
		// With no subscribers a click does nothing.
		if (CategorySelectedEvent != null)
		{
			CategorySelectedEvent(_protectionType, _armorCategory);	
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

	public override UnityEngine.Transform ContentTransform
	{
		get
		{
			// Children are placed under the prefab's "childs" transform, not under the root.
			return Instance.transform.Find("childs");
		}
	}

	public ArmorCategory ArmorCategory
	{
		get
		{
			return _armorCategory;
		}
	}

	public ProtectionType ProtectionType
	{
		get
		{
			return _protectionType;
		}
	}

	public void AddProgress(CraftData craftData)
	{
		if (_progress != null)
		{
			return;
		}
		// Only the first AddProgress adds a control; later calls are ignored until RemoveProgress
		// has run.
		_progress = new CraftItemsCategoryProgress(craftData);
		AddChild(_progress);
	}

	public void RemoveProgress()
	{
		if (_progress == null)
		{
			return;
		}
		// The control is detached before it is cleaned, and the field is cleared so a later
		// AddProgress can add a new one.
		RemoveChild(_progress);
		_progress.Clean();
		_progress = null;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Categories other than Player and Invader leave Description unset.
		if (_armorCategory == ArmorCategory.Player)
		{
			Description = Language.Forge_Dialog.SeparatorPlayerItem;
		}
		else if(_armorCategory == ArmorCategory.Invader)
		{
			Description = Language.Forge_Dialog.SeparatorInvadersItem;
		}
	}
}
