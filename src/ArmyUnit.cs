/*
 * One unit tile showing an icon and a count, optionally opening unit details when clicked. The
 * constructor fixes all state: the counter type decides the count text and whether the counter is
 * shown, and the unit's dictionary entry supplies the icon. The showDetails flag gates both the
 * press highlight and Click.
 */
using System;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class ArmyUnit : DynamicControl
{
	/// <summary>
	/// Default shows an exact count prefixed with "x", Near shows a coarse Little or Many label,
	/// Invisible hides the counter.
	/// </summary>
	public enum UnitCounterType
	{
		Default,
		Near,
		Invisible
	}

	private readonly ArmyBaseBlock.UnitData _unit;

	private readonly bool _showDetails;

	private readonly bool _isMyUnit;

	private readonly bool _isDismissal;

	private readonly Property<UnityEngine.Texture2D> _privateTextureProperty = new Property<UnityEngine.Texture2D>();

	private readonly Property<string> _privateCountProperty = new Property<string>();

	private readonly Property<bool> _privateCounterVisibleProperty = new Property<bool>();

	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

	public Property<UnityEngine.Texture2D> TextureProperty
	{
		get
		{
			return _privateTextureProperty;
		}
	}

	public UnityEngine.Texture2D Texture
	{
		get
		{
			return TextureProperty.GetValue();
		}
		set
		{
			TextureProperty.SetValue(value);
		}
	}

	public Property<string> CountProperty
	{
		get
		{
			return _privateCountProperty;
		}
	}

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

	public Property<bool> CounterVisibleProperty
	{
		get
		{
			return _privateCounterVisibleProperty;
		}
	}

	public bool CounterVisible
	{
		get
		{
			return CounterVisibleProperty.GetValue();
		}
		set
		{
			CounterVisibleProperty.SetValue(value);
		}
	}

	public Property<bool> ClickEffectEnableProperty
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

	public ArmyUnit(ArmyBaseBlock.UnitData unit, UnitCounterType counterType = UnitCounterType.Default, bool showDetails = false, bool isMyUnit = false, bool isDismissal = false)
		: base("Common/ArmyUnit")
	{
		_unit = unit;
		_showDetails = showDetails;
		_isMyUnit = isMyUnit;
		_isDismissal = isDismissal;
		// An Invisible counter still gets its text through the default branch of CountToString; it
		// is only hidden.
		CounterVisible = counterType != UnitCounterType.Invisible;
		Count = CountToString(counterType, unit.Count);
		// The unit id must exist in the game dictionary; the entry is handed to the virtual
		// SetUnitImage so subclasses can pick another icon.
		DictionaryInfo.Unit unitInfo = CoreBase.Game.Dictionary.Units[_unit.Id];
		SetUnitImage(unitInfo);
	}

	public void PressStart()
	{
		// No highlight starts while a panel is already opening.
		if (_showDetails && !PanelManager.Instance.IsPanelOpening)
		{
			ClickEffectEnable = true;
		}
	}

	public void PressEnd()
	{
		if (_showDetails)
		{
			ClickEffectEnable = false;
		}
	}

	public void Click()
	{
		if (_showDetails)
		{
			// Details open with this tile's count and its own-unit and dismissal flags.
			PanelManager.OpenUnitDetails(Data.CityId, _unit.Id, _isMyUnit, true, _isDismissal, false, _unit.Count);
		}
	}

	protected virtual void SetUnitImage(DictionaryInfo.Unit unit)
	{
		SetImage(TextureProperty, DataHelper.GetUnitIcon(unit));
	}

	private string CountToString(UnitCounterType counterType, int count)
	{
		switch (counterType)
		{
		case UnitCounterType.Near:
			// Near threshold: 99 gives Little, 100 gives Many.
			if (count < 100)
			{
				return Language.CommandCenter_MarchMoreDetailed_Screen.Little;
			}
			return Language.CommandCenter_MarchMoreDetailed_Screen.Many;
		default:
			return "x" + Helper.FormatNumberWithSeparator(count, 0, ",");
		}
	}
}
