/*
 * Fills one party panel of a battle report, labelled as attacked, from a BattlePartyData. The
 * constructor picks a full or an empty prefab depending on whether data is present, and
 * CreateControls binds user, hero, experience bar and power, then lays out unit tiles. Units are
 * sorted by losses and filtered by battle type. Tiles go three per row in horizontal layouts, and
 * blank tiles pad the last row. PreferableSize repeats the same filtering to count shown units and
 * derives the panel height from the number of rows, so any change to the filters in AddUnits must
 * be mirrored there.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class UserAttackersDetails : ReportMailBattlePartyBlock
{
	private EZData.Property<int> _privateLevelProperty = new global::EZData.Property<int>();

	private EZData.Property<string> _privateXpLabelProperty = new global::EZData.Property<string>();

	private EZData.Property<string> _privateXpProperty = new global::EZData.Property<string>();

	private EZData.Property<int> _privateReinforceCountProperty = new global::EZData.Property<int>();

	private EZData.Property<string> _privateHeroCaptionTextProperty = new global::EZData.Property<string>();

	private EZData.Property<string> _privateHeroNameProperty = new global::EZData.Property<string>();

	private EZData.Property<bool> _privateHeroExistsProperty = new global::EZData.Property<bool>();

	private EZData.Property<int> _privateHeroLevelProperty = new global::EZData.Property<int>();

	private EZData.Property<float> _privateScrollValueFirstProperty = new global::EZData.Property<float>();

	private EZData.Property<float> _privateScrollValueSecondProperty = new global::EZData.Property<float>();

	private EZData.Property<string> _privateLevelFirstProperty = new global::EZData.Property<string>();

	private EZData.Property<string> _privateLevelSecondProperty = new global::EZData.Property<string>();

	private EZData.Property<string> _privateUnitsCaptionProperty = new global::EZData.Property<string>();

	private EZData.Property<bool> _privateNoLossesProperty = new global::EZData.Property<bool>();

	private EZData.Property<string> _privateLostTextProperty = new global::EZData.Property<string>();

	/// <summary>
	/// Bound to whether the hero has a positive FantomId.
	/// </summary>
	private EZData.Property<bool> _privateFantomVisibleProperty = new global::EZData.Property<bool>();

    #region Properties

    public EZData.Property<int> LevelProperty
	{
		get
		{
			return _privateLevelProperty;
		}
	}

	public int Level
	{
		get
		{
			return LevelProperty.GetValue();
		}
		set
		{
			LevelProperty.SetValue(value);
		}
	}

	public EZData.Property<string> XpLabelProperty
	{
		get
		{
			return _privateXpLabelProperty;
		}
	}

	public string XpLabel
	{
		get
		{
			return XpLabelProperty.GetValue();
		}
		set
		{
			XpLabelProperty.SetValue(value);
		}
	}

	public EZData.Property<string> XpProperty
	{
		get
		{
			return _privateXpProperty;
		}
	}

	public string Xp
	{
		get
		{
			return XpProperty.GetValue();
		}
		set
		{
			XpProperty.SetValue(value);
		}
	}

	public EZData.Property<int> ReinforceCountProperty
	{
		get
		{
			return _privateReinforceCountProperty;
		}
	}

	public int ReinforceCount
	{
		get
		{
			return ReinforceCountProperty.GetValue();
		}
		set
		{
			ReinforceCountProperty.SetValue(value);
		}
	}

	public EZData.Property<string> HeroCaptionTextProperty
	{
		get
		{
			return _privateHeroCaptionTextProperty;
		}
	}

	public string HeroCaptionText
	{
		get
		{
			return HeroCaptionTextProperty.GetValue();
		}
		set
		{
			HeroCaptionTextProperty.SetValue(value);
		}
	}

	public EZData.Property<string> HeroNameProperty
	{
		get
		{
			return _privateHeroNameProperty;
		}
	}

	public string HeroName
	{
		get
		{
			return HeroNameProperty.GetValue();
		}
		set
		{
			HeroNameProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> HeroExistsProperty
	{
		get
		{
			return _privateHeroExistsProperty;
		}
	}

	public bool HeroExists
	{
		get
		{
			return HeroExistsProperty.GetValue();
		}
		set
		{
			HeroExistsProperty.SetValue(value);
		}
	}

	public EZData.Property<int> HeroLevelProperty
	{
		get
		{
			return _privateHeroLevelProperty;
		}
	}

	public int HeroLevel
	{
		get
		{
			return HeroLevelProperty.GetValue();
		}
		set
		{
			HeroLevelProperty.SetValue(value);
		}
	}

	public EZData.Property<float> ScrollValueFirstProperty
	{
		get
		{
			return _privateScrollValueFirstProperty;
		}
	}

	public float ScrollValueFirst
	{
		get
		{
			return ScrollValueFirstProperty.GetValue();
		}
		set
		{
			ScrollValueFirstProperty.SetValue(value);
		}
	}

	public EZData.Property<float> ScrollValueSecondProperty
	{
		get
		{
			return _privateScrollValueSecondProperty;
		}
	}

	public float ScrollValueSecond
	{
		get
		{
			return ScrollValueSecondProperty.GetValue();
		}
		set
		{
			ScrollValueSecondProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LevelFirstProperty
	{
		get
		{
			return _privateLevelFirstProperty;
		}
	}

	public string LevelFirst
	{
		get
		{
			return LevelFirstProperty.GetValue();
		}
		set
		{
			LevelFirstProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LevelSecondProperty
	{
		get
		{
			return _privateLevelSecondProperty;
		}
	}

	public string LevelSecond
	{
		get
		{
			return LevelSecondProperty.GetValue();
		}
		set
		{
			LevelSecondProperty.SetValue(value);
		}
	}

	public EZData.Property<string> UnitsCaptionProperty
	{
		get
		{
			return _privateUnitsCaptionProperty;
		}
	}

	public string UnitsCaption
	{
		get
		{
			return UnitsCaptionProperty.GetValue();
		}
		set
		{
			UnitsCaptionProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> NoLossesProperty
	{
		get
		{
			return _privateNoLossesProperty;
		}
	}

	public bool NoLosses
	{
		get
		{
			return NoLossesProperty.GetValue();
		}
		set
		{
			NoLossesProperty.SetValue(value);
		}
	}

	public EZData.Property<string> LostTextProperty
	{
		get
		{
			return _privateLostTextProperty;
		}
	}

	public string LostText
	{
		get
		{
			return LostTextProperty.GetValue();
		}
		set
		{
			LostTextProperty.SetValue(value);
		}
	}

	public EZData.Property<bool> FantomVisibleProperty
	{
		get
		{
			return _privateFantomVisibleProperty;
		}
	}

	public bool FantomVisible
	{
		get
		{
			return FantomVisibleProperty.GetValue();
		}
		set
		{
			FantomVisibleProperty.SetValue(value);
		}
	}

    #endregion

    /// <summary>
    /// Null selects the empty variant, and CreateControls, ContentTransform and PreferableSize then
    /// fall back to the base behaviour.
    /// </summary>
    private readonly BattlePartyData _data;

	/// <summary>
	/// The prefab name passed to the base depends on whether data is null. Victory is set in both
	/// cases.
	/// </summary>
	public UserAttackersDetails(bool attacker, bool victory, BattlePartyData data)
		: base(attacker, (data == null) ? "UserAttackersDetailsEmpty" : "UserAttackersDetails")
	{
		_data = data;
		Victory = victory;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// Empty variant: nothing beyond the base controls is built.
		if (_data == null)
		{
			return;
		}
		// _user and later _hero are base-class fields. They are assigned here before AddAvatar and
		// AddHeroAvatar are called, and _user is read again below for nickname, position and
		// power.
		_user = _data.User;
		ActionText = Language.ReportsMoreDetailed_Dialogs.Attacked;
		UnitsCaption = Language.ReportsMoreDetailed_Dialogs.Losses;
		AddAvatar();
		HeroCaptionText = Language.ReportsMoreDetailed_Dialogs.Hero;
		HeroExists = _data.Hero != null;
		// The picture flag is on only when this party belongs to the current game user.
		ShowPict = _data.User.Id == CoreBase.Game.User.Id;
		if (_data.Hero != null)
		{
			_hero = _data.Hero;
			AddHeroAvatar();
			FantomVisible = _hero.FantomId > 0;
			HeroName = _hero.Name;
			HeroLevel = _hero.Level;
			XpLabel = Language.Common.Experience;
			// Shows current and received experience side by side. For example, Xp 1200 and
			// ReceiveXp 300 give "1200(300)".
			Xp = _hero.Xp + "(" + _hero.ReceiveXp + ")";
			Dictionary<int, DictionaryInfo.HeroLevel> heroLevels = CoreBase.Game.Dictionary.HeroLevels;
			// Uses the Xp of the next level when the table has it. Otherwise it uses the entry
			// keyed by the table's Count, so a hero at the top level of a 30-entry table reads key
			// 30. The indexer throws if no key equals Count.
			int nextLevelXp = ((!heroLevels.ContainsKey(_hero.Level + 1)) ? heroLevels[heroLevels.Count].Xp : heroLevels[_hero.Level + 1].Xp);
			// Bar fill is current Xp over that threshold. For example, 500 of 2000 gives 0.25.
			ScrollValueFirst = _hero.Xp / (float)nextLevelXp;
			ScrollValueSecond = 0f;
			if (heroLevels.ContainsKey(_hero.Level + 1))
			{
				// Below the top level, the bar is labelled with the current and next level
				// numbers.
				LevelFirst = Language.ReportsMoreDetailed_Dialogs.Level + _hero.Level;
				LevelSecond = Language.ReportsMoreDetailed_Dialogs.Level + (_hero.Level + 1);
			}
			else
			{
				// At the top level the first label is blank and the second shows the table's last
				// level.
				LevelFirst = string.Empty;
				LevelSecond = Language.ReportsMoreDetailed_Dialogs.Level + heroLevels.Count;
			}
		}
		else
		{
			// Without a hero, a missing-hero message is bound instead of hero details.
			Message = Language.ReportsMoreDetailed_Dialogs.HeroIsMissing;
		}
		Nickname = DataHelper.GetUserName(_user);
		Position = _user.Location.Point;
        PowerLabel = Language.Stronghold_Dialog.Power;
        Power = Helper.FormatNumberWithSeparator(_user.PowerTotal);
        // Unit tiles are built before Update so the refresh sees them.
        AddUnits();
		Update();
	}

	/// <summary>
	/// Lays out unit tiles three per row, sets the no-losses flag, then pads the last row with
	/// blank tiles.
	/// </summary>
	private void AddUnits()
	{
		// Sorts the party's own list in place, by Lost descending, so a unit with Lost 5 comes
		// before one with Lost 2.
		List<UnitData> units = _data.Units.List;
		units.Sort((UnitData it1, UnitData it2) => it2.Lost - it1.Lost);
		int inLineCount = 0;
		HorizontalLayout horizontalLayout = CreateLine();
		int shownCount = 0;
		foreach (UnitData item in units)
		{
			// With a battle mail attached, foundation and stronghold battles show only citizens.
			// Fortify-out, fortify-in-to-kingdom and outgoing reinforcement reports hide citizens,
			// and other types show every unit.
			if (Battle != null)
			{
				if ((Battle.Type == BattleMailType.BattleFoundation || Battle.Type == BattleMailType.BattleStronghold) && item.Unit.Type != UnitType.Citizen)
				{
					continue;
				}
				if ((Battle.Type == BattleMailType.FortifyOutToKingdom || Battle.Type == BattleMailType.FortifyOutToUser) && item.Unit.Type == UnitType.Citizen)
				{
					continue;
				}
				if (Battle.Type == BattleMailType.FortifyInToKingdom && item.Unit.Type == UnitType.Citizen)
				{
					continue;
				}
				if (Battle.Type == BattleMailType.ReinforcementOutgoing && item.Unit.Type == UnitType.Citizen)
				{
					continue;
				}
			}
			// A fresh row is started once the current one already holds three tiles.
			if (inLineCount >= 3)
			{
				horizontalLayout = CreateLine();
				inLineCount = 0;
			}
			// Units with zero total and zero losses get no tile and do not count toward the row.
			if (item != null && item.Total == 0 && item.Lost == 0)
			{
				continue;
			}
			horizontalLayout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(item, _attacker, true, -1, -1, false));
			inLineCount++;
			shownCount++;
		}
		// NoLosses is true when no tile was shown. LostText is set either way.
		NoLosses = shownCount == 0;
		LostText = Language.ReportsMoreDetailed_Dialogs.NoLosses;
		// Passes the count in the current row so padding continues that row.
		AddEmptyUnits(shownCount, inLineCount, horizontalLayout);
	}

	/// <summary>
	/// Rounds unitsCount up to a multiple of three and adds that many blank tiles. For example, 4
	/// rounds to 6 for two blanks, while 3 or 0 need none. `added` tracks how full the current row
	/// is, so a new row starts at three.
	/// </summary>
	private void AddEmptyUnits(int unitsCount, int added, HorizontalLayout layout)
	{
		int slotCount;
		for (slotCount = unitsCount; slotCount % 3 != 0; slotCount++)
		{
		}
		for (int i = 0; i < slotCount - unitsCount; i++)
		{
			if (added >= 3)
			{
				layout = CreateLine();
				added = 0;
			}
			layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(null, _attacker, true, -1, -1, true));
			added++;
		}
	}

	/// <summary>
	/// Creates a centred row layout and adds it as a child of this control.
	/// </summary>
	private HorizontalLayout CreateLine()
	{
		HorizontalLayout horizontalLayout = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
		AddChild(horizontalLayout);
		return horizontalLayout;
	}

	/// <summary>
	/// With data, the prefab's "childs" transform is returned as the content transform.
	/// </summary>
	public override Transform ContentTransform
	{
		get
		{
			if (_data == null)
			{
				return base.ContentTransform;
			}
			return Instance.transform.Find("childs");
		}
	}

	/// <summary>
	/// Width is fixed at 368. Height is rows of 166 plus a fixed part, with the rows derived from
	/// the same filtered count AddUnits shows.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{
			if (_data == null)
			{
				return base.PreferableSize;
			}
			List<UnitData> units = _data.Units.List;
			if (units == null)
			{
				// A null unit list yields zero height.
				return new Point(368, 0, 0);
			}
			int shownCount = 0;
			if (Battle != null)
			{
				foreach (UnitData item in units)
				{
					if ((Battle.Type == BattleMailType.BattleFoundation || Battle.Type == BattleMailType.BattleStronghold) && item.Unit.Type != UnitType.Citizen)
					{
						continue;
					}
					if ((Battle.Type == BattleMailType.FortifyOutToKingdom || Battle.Type == BattleMailType.FortifyOutToUser) && item.Unit.Type == UnitType.Citizen)
					{
						continue;
					}
					if (Battle.Type == BattleMailType.FortifyInToKingdom && item.Unit.Type == UnitType.Citizen)
					{
						continue;
					}
					if (Battle.Type == BattleMailType.ReinforcementOutgoing && item.Unit.Type == UnitType.Citizen)
					{
						continue;
					}
					if (item != null && item.Total == 0 && item.Lost == 0)
					{
						continue;
					}
					shownCount++;
				}
			}
			else
			{
				foreach (UnitData item in units)
				{
					if (item != null && item.Total == 0 && item.Lost == 0)
					{
						continue;
					}
					shownCount++;
				}
			}
			// Ceiling division by three: 7 shown units give 3 rows.
			int lineCount = shownCount / 3;
			if (shownCount % 3 != 0)
			{
				lineCount++;
			}
			if (shownCount == 0)
			{
				// With nothing shown, rows are 0 and the height is 492.
				return new Point(368, lineCount * 166 + 492, 0);
			}
			// For example, 7 shown units give 3 × 166 + 462 = 960.
			return new Point(368, lineCount * 166 + 462, 0);
		}
	}
}
