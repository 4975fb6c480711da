/*
 * Renders one bonus row of a research as a value, experience or power row, chosen by the bonus
 * type. It reads the current, next and max-level amounts from the research's Levels and formats
 * them as colored text that includes the gain toward the next level. For value rows it also fills
 * a bar scaled to the max-level amount. Subclasses supply the plus sign and its color.
 */
using System;
using System.Text;
using DictionaryInfo;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public abstract class ResearchBonusItem : BonusBlockItem
{
	private readonly Research _research;
	private readonly int _level;
	private readonly ResearchBonusType _bonusType;
	/// <summary>
	/// True at or past MaxLevel. The next level then equals the current one, so the gain is zero
	/// and is not shown.
	/// </summary>
	private readonly bool _isMaxed;

	protected ResearchBonusItem(Research research, int level, ResearchBonusType bonusType)
	{
		_research = research;
		_level = level;
		_bonusType = bonusType;

		_isMaxed = _research.MaxLevel <= _level;
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();

		if (_research == null) return;

		FillBonus();
	}

	/// <summary>
	/// Builds "[color]value[-]" and, when the value type is not General and both the gain and the
	/// next value are non-zero, appends "[improve color] + gain[-]". Example: value 10, next 15, Km
	/// gives the formatted 10 with KM, then " + " and the formatted 5 with KM. General shows the
	/// next value alone, with no gain part. A negative value gives an empty string.
	/// </summary>
	protected override string GetStringByValueType(float value, float nextValue, BonusValueType valueType,
		bool needPlus, bool needX = false)
	{
		if (value < 0)
		{
			return string.Empty;
		}

		string plus = needPlus ? GetPlusSign() : string.Empty;
		string space = nextValue > value ? " + " : " ";
		string timesSign = needX ? "x" : string.Empty;
		float diff = nextValue - value;


		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("[{0}]", needPlus ? GetPlusColor() : _helper.DefaultColor);

		float shownValue = valueType == BonusValueType.General ? nextValue : value;

		sb.AppendFormat("{0}{1}{2}", timesSign, plus, Helper.FormatNumberWithSeparator(shownValue, 0, ",", valueType == BonusValueType.Percentage));
		if (valueType == BonusValueType.Km)
			sb.Append("KM");
		sb.Append("[-]");

		if (valueType != BonusValueType.General && !Mathf.Approximately(diff, 0) && !Mathf.Approximately(nextValue, 0))
		{
			sb.AppendFormat("[{0}]", _helper.ImproveColor);
			// The gain uses a space as thousands separator, unlike the comma of the main value.
			// The " + " joiner appears only when the value rises.
			sb.AppendFormat(space + "{0}", Helper.FormatNumberWithSeparator(diff, 0, " ", valueType == BonusValueType.Percentage));
			if (valueType == BonusValueType.Km) sb.Append("KM");
			sb.Append("[-]");
		}

		return sb.ToString();
	}

	protected abstract string GetPlusSign();
	protected abstract string GetPlusColor();

	private void FillBonus()
	{
		float currentValue = GetBonusValue(_research, _level);
		float nextValue = GetBonusValue(_research, (_isMaxed) ? _level : _level + 1);
		float maxValue = GetBonusValue(_research, _research.MaxLevel);

		FillValues(currentValue, nextValue, maxValue);

		// If any level's Value truncates to -1, or the research is a storage type with at least
		// one level, the bar is dropped and the text cleared.
		if (_bonusType == ResearchBonusType.Value)
		{
			foreach (var item in _research.Levels)
			{
				if ((int)item.Value.Value == -1 ||
                    _research.Type == ResearchType.CerealStorage ||
                    _research.Type == ResearchType.GoldMaxStorage  ||
                    _research.Type == ResearchType.IronMaxStorage  ||
                    _research.Type == ResearchType.StoneMaxStorage  ||
                    _research.Type == ResearchType.WoodMaxStorage  ||
                    _research.Type == ResearchType.CrystalMaxStorage )
				{
					IsScrollBar = false;
					CurrentBonusValue = string.Empty;
					break;
				}
			}
		}
	}

	private float GetBonusValue(Research research, int level)
	{
		// Level 0 gives 0 without reading Levels, so an unlearned research compares against zero.
		if (level == 0) return 0;

		switch (_bonusType)
		{
			case ResearchBonusType.Xp:
				return research.Levels[level].Xp;
			case ResearchBonusType.Power:
				return (float)research.Levels[level].Power;
			case ResearchBonusType.Value:
				return research.Levels[level].Value;
			default:
				return research.Levels[level].Value;
		}
	}

	private string GetBonusText()
	{
		switch (_bonusType)
		{
			case ResearchBonusType.Xp:
				return Language.Researches_Dialog.Experience;
			case ResearchBonusType.Power:
				return Language.Researches_Dialog.Power;
			case ResearchBonusType.Value:
				return (string)Language.Researches_Dialog.BonusesFromResearches[(int)_research.Type];
			default:
				return "UNKNOWN " + _bonusType;
		}
	}

	private void FillValues(float currentValue, float nextValue, float maxValue)
	{
		// Only value rows get a bar. XP and power rows are text only, and their General type shows
		// just the next-level amount.
		IsScrollBar = _bonusType != ResearchBonusType.Xp && _bonusType != ResearchBonusType.Power;

		BonusText = GetBonusText();
		SetIcon();

		BonusValueType valueType = GetBonusValueType(_bonusType);

		// Cartography and siege workshop show every row as General, meaning the next value alone.
		if (_research.Type == ResearchType.Cartography || _research.Type == ResearchType.SiegeWorkshop)
		{
			valueType = BonusValueType.General;
		}

		if (_research.Type == ResearchType.SpyFindCamp || _research.Type == ResearchType.SpyAttackRange)
		{
			// For these spy and heal types, XP and power rows become Plain instead of General,
			// while value rows stay Percentage.
			valueType = IsScrollBar ? BonusValueType.Percentage : BonusValueType.Plain;
		}

		if (_research.Type == ResearchType.WoundedUnitHealRatio || _research.Type == ResearchType.SpyTransportCapacityAmplifier)
		{
			valueType = IsScrollBar ? BonusValueType.Percentage : BonusValueType.Plain;
		}

		CurrentBonusValue = GetStringByValueType(currentValue, nextValue, valueType, valueType == BonusValueType.General,
			false);

		if (!IsScrollBar) return;

		// These are fractions of the max-level amount: current 10, next 15 and max 40 give 0.25
		// and 0.375.
		CurrentBonusScrollValue = currentValue / maxValue;
		NextBonusScrollValue = nextValue / maxValue;
	}

	private void SetIcon()
	{
		switch (_bonusType)
		{
			case ResearchBonusType.Xp:
				BonusIconName = "icon_01_xp";
				break;
			case ResearchBonusType.Power:
				BonusIconName = "icon_02_power";
				break;
			case ResearchBonusType.Value:
				BonusIconName = "icon_45_bonus";
				break;
			default:
				BonusIconName = string.Empty;
				break;
		}
	}

	private BonusValueType GetBonusValueType(ResearchBonusType researchType)
	{
		switch (researchType)
		{
			case ResearchBonusType.Xp:
			case ResearchBonusType.Power:
				return BonusValueType.General;
			case ResearchBonusType.Value:
				return BonusValueType.Percentage;
			default:
				return BonusValueType.None;
		}
	}

	private int CountDigitsAfterPoint(float value)
	{
		if (Math.Abs(value) <= 0)
		{
			return 0;
		}
		int dotIndex = value.ToString().IndexOf(".");
		return dotIndex == -1 ? 0 : value.ToString().Substring(dotIndex + 1).Length;
	}
}
