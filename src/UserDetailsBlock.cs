/*
 * Battle-report detail blocks: a hero panel, a grid of unit losses, a per-type list of unit totals
 * and losses, one row of that list, and a left or right background block. Each fills its bound
 * properties in CreateControls from the Battle, Party and Mail members that its base block
 * exposes. For a defending side, reinforcements sent by the party's own user are folded in: they
 * supply the hero when the party has none and add to unit counts. The battle type decides whether
 * guard battle machines are listed. The side and the battle result decide whether totals are shown
 * or replaced by question marks.
 */
using System.Collections.Generic;
using Data;
using EZData;
using UnityEngine;

/// <summary>
/// Hero panel for one side of a battle report: level, experience with this battle's gain, and two
/// progress fractions toward the next level.
/// </summary>
public class ReportMailUserHero : ReportMailBattlePartyBlock
{
	/// <summary>
	/// Held until CreateControls copies it into the inherited Victory property.
	/// </summary>
	private readonly bool _victory;

	public ReportMailUserHero(bool attacker, bool victory, bool reinforce = false) : base(attacker, "UserHero")
	{
		_victory = victory;
	}

	/// <summary>
	/// Each public property forwards to a private Property holder that the view binds to; the plain
	/// accessors read and write through it.
	/// </summary>
	public Property<int> LevelProperty { get { return _privateLevelProperty; } }
	private readonly Property<int> _privateLevelProperty = new Property<int>();
	public int Level { get { return LevelProperty.GetValue(); } set { LevelProperty.SetValue(value); } }

	public Property<string> XpLabelProperty { get { return _privateXpLabelProperty; } }
	private readonly Property<string> _privateXpLabelProperty = new Property<string>();
	public string XpLabel { get { return XpLabelProperty.GetValue(); } set { XpLabelProperty.SetValue(value); } }

	public Property<string> XpProperty { get { return _privateXpProperty; } }
	private readonly Property<string> _privateXpProperty = new Property<string>();
	public string Xp { get { return XpProperty.GetValue(); } set { XpProperty.SetValue(value); } }

	public Property<string> XpDeltaProperty { get { return _privateXpDeltaProperty; } }
	private readonly Property<string> _privateXpDeltaProperty = new Property<string>();
	public string XpDelta { get { return XpDeltaProperty.GetValue(); } set { XpDeltaProperty.SetValue(value); } }

	/// <summary>
	/// Fractions of the next level's XP threshold: First uses the current XP, Second the XP before
	/// this battle's gain; both are 1 at the top level.
	/// </summary>
	public Property<float> ScrollValueFirstProperty { get { return _privateScrollValueFirstProperty; } }
	private readonly Property<float> _privateScrollValueFirstProperty = new Property<float>();
	public float ScrollValueFirst { get { return ScrollValueFirstProperty.GetValue(); } set { ScrollValueFirstProperty.SetValue(value); } }

	public Property<float> ScrollValueSecondProperty { get { return _privateScrollValueSecondProperty; } }
	private readonly Property<float> _privateScrollValueSecondProperty = new Property<float>();
	public float ScrollValueSecond { get { return ScrollValueSecondProperty.GetValue(); } set { ScrollValueSecondProperty.SetValue(value); } }

	public Property<string> LevelFirstProperty { get { return _privateLevelFirstProperty; } }
	private readonly Property<string> _privateLevelFirstProperty = new Property<string>();
	public string LevelFirst { get { return LevelFirstProperty.GetValue(); } set { LevelFirstProperty.SetValue(value); } }

	public Property<string> LevelSecondProperty { get { return _privateLevelSecondProperty; } }
	private readonly Property<string> _privateLevelSecondProperty = new Property<string>();
	public string LevelSecond { get { return LevelSecondProperty.GetValue(); } set { LevelSecondProperty.SetValue(value); } }

	public Property<string> LevelCenterProperty { get { return _privateLevelCenterProperty; } }
	private readonly Property<string> _privateLevelCenterProperty = new Property<string>();
	public string LevelCenter { get { return LevelCenterProperty.GetValue(); } set { LevelCenterProperty.SetValue(value); } }

	public Property<bool> HeroExistsProperty { get { return _privateHeroExistsProperty; } }
	private readonly Property<bool> _privateHeroExistsProperty = new Property<bool>();
	public bool HeroExists { get { return HeroExistsProperty.GetValue(); } set { HeroExistsProperty.SetValue(value); } }

	public Property<bool> FantomVisibleProperty { get { return _privateFantomVisibleProperty; } }
	private readonly Property<bool> _privateFantomVisibleProperty = new Property<bool>();
	public bool FantomVisible { get { return FantomVisibleProperty.GetValue(); } set { FantomVisibleProperty.SetValue(value); } }

	public Property<bool> IsEnemyKingdomProperty { get { return _privateIsEnemyKingdomProperty; } }
	private readonly Property<bool> _privateIsEnemyKingdomProperty = new Property<bool>();
	public bool IsEnemyKingdom { get { return IsEnemyKingdomProperty.GetValue(); } set { IsEnemyKingdomProperty.SetValue(value); } }

	protected override void CreateControls()
	{
		base.CreateControls();
		Victory = _victory;
		ActionText = Language.ReportsMoreDetailed_Dialogs.Hero;
		InitEnemyMarker();
		_hero = Party.Hero;
		// A defender with no hero of its own takes the hero of the first reinforcement that
		// belongs to the same user and has a hero.
		if (Battle != null && _hero == null && !_attacker)
		{
			for (var i = 0; i < Battle.Reinforces.Count; i++)
			{
				if (Battle.Reinforces[i].User.Id != Party.User.Id) continue;
				if (Battle.Reinforces[i].Hero != null)
				{
					_hero = Battle.Reinforces[i].Hero;
					break;
				}
			}
		}
		HeroExists = _hero != null;
		if (_hero != null)
		{
			FantomVisible = _hero.FantomId > 0;
			if (Battle != null)
			{
				// Without a fantom, a HeroRestBonus in this side's bonus list has the same effect
				// on ShowPict.
				var fanton = FantomVisible;
				if (!fanton)
				{
					var bonuses = _attacker ? Battle.Attacker.Bonuses.List : Battle.Defender.Bonuses.List;
					for (var i = 0; i < bonuses.Count; i++)
					{
						if ((int) bonuses[i].Id != (int) Braredex.Vikings.Server.API.Dictionary.BonusId.HeroRestBonus) continue;
						fanton = true;
						break;	
					}
				}
				if (fanton)
				{
					// && binds tighter than ||, so ShowPict is set only when the viewing user is
					// the user of the side this block shows.
					if (_attacker && Battle.Attacker.User.Id == CoreBase.Game.User.Id ||
						!_attacker && Battle.Defender.User.Id == CoreBase.Game.User.Id)
					{
						ShowPict = true;
					}
				}
			}
			AddHeroAvatar();

			Nickname = _hero.Name;

			Level = _hero.Level;

			XpLabel = Language.Common.Experience;
			var xp = Helper.FormatNumberWithSeparator(_hero.Xp, 0, ",", false);

			var xpDelta = Helper.FormatNumberWithSeparator(_hero.ReceiveXp, 0, ",", false);

			LevelFirst = string.Empty;
			LevelSecond = string.Empty;
			LevelCenter = string.Empty;
			var heroLevels = CoreBase.Game.Dictionary.HeroLevels;
			// XP threshold of the next level; when that key is absent it reads the entry keyed by
			// the dictionary's Count instead.
			var nxtLvl = heroLevels.ContainsKey(_hero.Level + 1) ? heroLevels[_hero.Level + 1].Xp : heroLevels[heroLevels.Count].Xp;

			// Example: with 30 level entries and a level 30 hero, 31 > 30 selects the maximum
			// text, full bars and a single centred level label.
			if (_hero.Level + 1 > heroLevels.Count)
			{
				SetHeroExpMaximumText();
				ScrollValueFirst = 1;
				ScrollValueSecond = 1;
				LevelCenter = Language.ReportsMoreDetailed_Dialogs.Level + _hero.Level;
			}
			else
			{
				SetHeroXpStringFormat();
				LevelFirst = Language.ReportsMoreDetailed_Dialogs.Level + _hero.Level;
				LevelSecond = Language.ReportsMoreDetailed_Dialogs.Level + (_hero.Level + 1);
				// The float cast avoids integer division. Example: Xp 1500, ReceiveXp 300 and
				// threshold 2000 give First 0.75 and Second 0.6.
				ScrollValueFirst = _hero.Xp / (float)nxtLvl;
				ScrollValueSecond = (_hero.Xp - _hero.ReceiveXp) / (float)nxtLvl;
			}
		}
		else
		{
			Message = Language.ReportsMoreDetailed_Dialogs.HeroIsMissing;
		}
	}

	protected virtual void SetHeroXpStringFormat()
	{
		// The numbers are wrapped in bracketed colour tags; the "(+gain)" part is appended only
		// when ReceiveXp is positive.
		Xp = _hero.ReceiveXp > 0
			? string.Format("[FFBD30]{0}[-][00D947] (+{1})[-]",
				Helper.FormatNumberWithSeparator((double)_hero.Xp, 0, ",", false),
				Helper.FormatNumberWithSeparator((double)_hero.ReceiveXp, 0, ",", false))
			: string.Format("[FFBD30]{0}[-]",
				Helper.FormatNumberWithSeparator((double)_hero.Xp, 0, ",", false));
	}

	/// <summary>
	/// Virtual, so a subclass can replace the top-level text as well as the regular XP text.
	/// </summary>
	protected virtual void SetHeroExpMaximumText()
	{
		Xp = "[FFBD30]" + Language.Common.Maximum + "[-]";
	}

	/// <summary>
	/// Sets IsEnemyKingdom when exactly one of the two compared users has a CityPhantom.
	/// Attack-type mails compare the attacker with a defender block, and defence-type mails compare
	/// the defender with an attacker block. Other mail types, and a null Battle, leave the flag
	/// unchanged.
	/// </summary>
	private void InitEnemyMarker()
	{
		if (Battle == null) return;
		switch (Battle.Type)
		{
			case Braredex.Vikings.Server.API.BattleMailType.AttackKingdom:
			case Braredex.Vikings.Server.API.BattleMailType.AttackRelic:
			case Braredex.Vikings.Server.API.BattleMailType.AttackRelicKingdom:
				if (!_attacker)
				{
					if ((Battle.Attacker.User.CityPhantom != null && Party.User.CityPhantom == null) ||
					    (Battle.Attacker.User.CityPhantom == null && Party.User.CityPhantom != null))
					{
						IsEnemyKingdom = true;
					}
				}
				break;

			case Braredex.Vikings.Server.API.BattleMailType.DefenceKingdom:
			case Braredex.Vikings.Server.API.BattleMailType.DefenceRelic:
			case Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom:
				if (_attacker)
				{
					if ((Battle.Defender.User.CityPhantom != null && Party.User.CityPhantom == null) ||
					    (Battle.Defender.User.CityPhantom == null && Party.User.CityPhantom != null))
					{
						IsEnemyKingdom = true;
					}
				}
				break;
		}
	}
}

/// <summary>
/// Grid of one side's units, three per row, ordered by losses and padded with empty cells so the
/// last row is full.
/// </summary>
public class ReportMailUserUnitsBlock : ReportMailUserBonusesBlock
{
	private bool _attacker;

	public ReportMailUserUnitsBlock(bool attacker) : base(false, false, false)
	{
		_attacker = attacker;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		ActionText = Language.ReportsMoreDetailed_Dialogs.Losses;
		AddUnits();
	}

	private void AddUnits()
	{
		var units = _attacker ? Mail.Battle.Attacker.Units.List : Mail.Battle.Defender.Units.List;
		// List.Sort reorders the mail's unit list in place; the subtraction comparer puts the
		// largest Lost first.
		units.Sort((it1, it2) => it2.Lost - it1.Lost);

		var added = 0;
		var layout = CreateLine();
		var unitsCount = 0;
		foreach (var unit in units)
		{
			// Relic attack and defence mails show only guard battle machines; kingdom and both
			// relic-kingdom types hide them; every other type shows all units.
			if (Battle != null)
			{
				if ((Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelic ||
				 Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelic) && 
				 (unit.Unit.Type != Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine))
				{
					continue;
				}
				if ((Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackKingdom ||
				 Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceKingdom) &&
				 unit.Unit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
				{
					continue;
				}

				if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelicKingdom &&
				    unit.Unit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
				{
					continue;
				}

				if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom &&
				    unit.Unit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
				{
					continue;
				}
			}

			// A new row is started once the current one holds three items.
			if (added >= 3)
			{
				layout = CreateLine();
				added = 0;
			}

			// Units that neither lost nor had any troops are left out, so they do not count toward
			// padding.
			if (unit != null && unit.Lost == 0 && unit.Total == 0) continue;

			layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(new object[]{unit, _attacker, true, -1, -1, false}), -1);
			added++;
			unitsCount++;
		}
		AddEmptyUnits(unitsCount, added, layout);
	}

	/// <summary>
	/// Rounds the shown count up to a multiple of three and fills the gap. Example: 7 units leave
	/// one item in the last row, so count becomes 9 and two empty cells complete that row. With 0
	/// units, nothing is added.
	/// </summary>
	private void AddEmptyUnits(int unitsCount, int added, HorizontalLayout layout)
	{
		var count = unitsCount;
		while (count%3 != 0) count++;
		for (var i = 0; i < count - unitsCount; i++)
		{
			if (added >= 3)
			{
				layout = CreateLine();
				added = 0;
			}
			// Empty cells pass a null unit, with the last flag set to true where real items pass
			// false.
			layout.AddChild(IoCSetup.Resolve<ReportMailUserUnitsItem>(new object[] { null, _attacker, true, -1, -1, true }), -1);
			added++;
		}
	}

	/// <summary>
	/// Each row is a centred horizontal layout that is added to this block before the caller fills
	/// it.
	/// </summary>
	private HorizontalLayout CreateLine()
	{
		var control = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
		AddChild(control);
		return control;
	}
}

/// <summary>
/// Per-unit-type list for one side, giving a total and the losses for each type. Totals are hidden
/// as "?" depending on the side and the result, and names are hidden when the viewer has no claim
/// to see them.
/// </summary>
public class ReportMailUserUnitsDetails : ReportMailBattlePartyBlock
{
	/// <summary>
	/// Running sums for one unit id, merged across the party and its reinforcements.
	/// </summary>
	private class UnitCounter
	{
		public Braredex.Vikings.Server.API.Dictionary.UnitId Id;
		public int Total;
		public int Lost;
	}

	private bool _victory;
	public ReportMailUserUnitsDetails(bool attacker, bool victory) : base(attacker, "UserUnitsDetails")
	{
		_victory = victory;
	}

	/// <summary>
	/// Unity's Transform.Find returns null when no child is named "content".
	/// </summary>
	public override Transform ContentTransform
	{
		get
		{
			var transform = Instance.transform.Find("content");
			return transform;
		}
	}

	/// <summary>
	/// GetUnits is rebuilt on every read, and the filtered count of types is passed to the size
	/// controller as "unitCount" before the base computes the size.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{
			_preferableSizeController.SetParameter("unitCount", GetUnitsCount());
			return base.PreferableSize;
		}
	}

	/// <summary>
	/// Merges by unit id, so the same id appearing in several lists adds its Total and Lost into
	/// one counter.
	/// </summary>
	private void AddUnits(List<UnitData> units, Dictionary<Braredex.Vikings.Server.API.Dictionary.UnitId, UnitCounter> dict)
	{
		for (var i = 0; i < units.Count; i++)
		{
			var unit = units[i];
			UnitCounter counter;
			if (!dict.TryGetValue(unit.Id, out counter))
			{
				counter = new UnitCounter();
				counter.Id = unit.Id;
				dict[unit.Id] = counter;
			}
			counter.Total += unit.Total;
			counter.Lost += unit.Lost;
		}
	}
	
	protected override void CreateControls()
	{
		base.CreateControls();
		Victory = _victory;
		ActionText = Language.ReportsMoreDetailed_Dialogs.Losses;
		var unitsDict = GetUnits();

		var count = unitsDict.Count;
		if (count > 0)
		{
			var list = new List<UnitCounter>(count);
			foreach (var kvp in unitsDict)
				list.Add(kvp.Value);

			// Largest Total first; ties keep no guaranteed order.
			list.Sort((it1, it2) => it2.Total - it1.Total);

			// The viewer knows this party if it is their own or from the same alliance, which
			// needs both alliances to be non-null. Being one of the battle's reinforcements also
			// counts.
			var isKnown = Party.User != null && (Party.User.Id == CoreBase.Game.User.Id || CoreBase.Game.User.Alliance != null && Party.User.Alliance != null && Party.User.Alliance.Id == CoreBase.Game.User.Alliance.Id);
			if (!isKnown && Battle != null && Battle.Reinforces != null)
			{
				for (var i = 0; i < Battle.Reinforces.Count; i++)
				{
					if (Battle.Reinforces[i].User.Id == CoreBase.Game.User.Id)
					{
						isKnown = true;
						break;
					}
				}
			}

			// The count is reused to hold the rows actually added after filtering, so a party with
			// only filtered-out types still gets the NoForces message.
			count = 0;
			for (var i = 0; i < list.Count; i++)
			{
				var item = list[i];
				var unit = CoreBase.Game.Dictionary.Units[item.Id];

				// This filter must match GetUnitsCount, or the size given to layout will not match
				// the number of rows.
				if (Battle != null)
				{
					if ((Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelic ||
						 Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelic) &&
						unit.Type != Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
					{
						continue;
					}

					if ((Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackKingdom ||
						 Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceKingdom) &&
						unit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
					{
						continue;
					}

					if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelicKingdom &&
						unit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
					{
						continue;
					}

					if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom &&
						unit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
					{
						continue;
					}
				}
				
				// -1 tells the item to show "?" instead of a number.
				var total = -1;
				if (Mail.IsAlliance)
				{
					if (AllianceBattleMail())
						total = item.Total;
				}
				else
				{
					if (SimpleBattleMail())
						total = item.Total;
				}
				count++;
				AddChild(new ReportMailUserUnitsDetailsItem(total , unit.Name, item.Lost, isKnown));
			}
		}

		if (count == 0)
		{
			Message = Language.ReportsMoreDetailed_Dialogs.NoForces;
		}
	}

	// The party's units with its own reinforcements merged in, one counter a unit type.
	private Dictionary<Braredex.Vikings.Server.API.Dictionary.UnitId, UnitCounter> GetUnits()
	{
		var unitsDict = new Dictionary<Braredex.Vikings.Server.API.Dictionary.UnitId, UnitCounter>();
		AddUnits(Party.Units.List, unitsDict);
		if (Battle != null && !_attacker)
		{
			for (var i = 0; i < Battle.Reinforces.Count; i++)
			{
				if (Battle.Reinforces[i].User.Id != Party.User.Id) continue;
				AddUnits(Battle.Reinforces[i].Units.List, unitsDict);
			}
		}
		return unitsDict;
	}

	/// <summary>
	/// Counts the unit types that CreateControls will list, applying the same battle-type filter,
	/// and feeds PreferableSize.
	/// </summary>
	protected virtual int GetUnitsCount()
	{
		var count = 0;
		var unitsDict = GetUnits();
		foreach (var kvp in unitsDict)
		{
			var dictUnit = CoreBase.Game.Dictionary.Units[kvp.Key];
			if (Battle != null)
			{
                if ((Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelic ||
                 Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelic) &&
                 (dictUnit.Type != Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine))
				{
					continue;
				}

                if ((Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackKingdom ||
                 Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceKingdom) &&
				 dictUnit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
				{
					continue;
				}

				if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelicKingdom &&
				    dictUnit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
				{
					continue;	
				}

				if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom &&
				    dictUnit.Type == Braredex.Vikings.Server.API.Dictionary.UnitType.GuardBattleMachine)
				{
					continue;	
				}
				
			}
			
			count++;
		}
		return count;
	}

	/// <summary>
	/// Decides whether totals are shown in alliance mails. Returns false when the result is not
	/// Attacker and the block is the hidden side for that mail. Attack kingdom and relic mails hide
	/// the defender. Relic-kingdom types hide the defender for the two attack-relic message types
	/// and the attacker for the two defence-relic types. Defence types hide the attacker. Example:
	/// DefenceKingdom with another result on an attacker block gives false, so its counts show "?".
	/// </summary>
	private bool AllianceBattleMail()
	{ 
		if (Battle != null)
			if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelic ||
			    Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackKingdom)
				if (Battle.ResultType != Braredex.Vikings.Server.API.BattleResultType.Attacker && !_attacker)
					return false;

		if (Battle != null)
			if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelicKingdom ||
			    Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom)
			{
				if (Mail.AllianceType ==
				    Braredex.Vikings.Server.API.MessageType.AllianceAttackRelic ||
				    Mail.AllianceType ==
				    Braredex.Vikings.Server.API.MessageType.AllianceAttackOurRelic)
				{
					if (Battle.ResultType !=
					    Braredex.Vikings.Server.API.BattleResultType.Attacker && !_attacker)
						return false;
				}
				else if (Mail.AllianceType ==
						 Braredex.Vikings.Server.API.MessageType
							 .AllianceDefenceOurRelic ||
						 Mail.AllianceType ==
						 Braredex.Vikings.Server.API.MessageType
							 .AllianceDefenceRelic)
				{
					if (Battle.ResultType !=
					    Braredex.Vikings.Server.API.BattleResultType.Attacker && _attacker)
						return false;
				}
			}

		if (Battle != null)
			if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceKingdom ||
				Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelic ||
				Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom)
				if (Battle.ResultType != Braredex.Vikings.Server.API.BattleResultType.Attacker && _attacker)
					return false;

		return true;
	}

	/// <summary>
	/// Same rule for non-alliance mails, without the message-type split: attack kingdom, relic and
	/// relic-kingdom mails hide the defender's totals, and defence types hide the attacker's,
	/// unless the result is Attacker.
	/// </summary>
	private bool SimpleBattleMail()
	{
		if (Battle != null)
			if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelic ||
			    Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackKingdom)
				if (Battle.ResultType != Braredex.Vikings.Server.API.BattleResultType.Attacker && !_attacker)
					return false;
		
		if (Battle != null)
			if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.AttackRelicKingdom)
				if (Battle.ResultType != Braredex.Vikings.Server.API.BattleResultType.Attacker && !_attacker)
					return false;

		
		if(Battle != null)
			if (Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceKingdom ||
			    Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelic ||
			    Battle.Type == Braredex.Vikings.Server.API.BattleMailType.DefenceRelicKingdom)
				if (Battle.ResultType != Braredex.Vikings.Server.API.BattleResultType.Attacker && _attacker)
					return false;

		return true;
	}

}

/// <summary>
/// One row of the details list; it formats numbers with a comma separator and no decimals.
/// </summary>
public class ReportMailUserUnitsDetailsItem : ReportMailBattleBlock
{
	public ReportMailUserUnitsDetailsItem(int total, string unitname, int lost, bool isKnown) : base("UserUnitsDetailsItem")
	{
		// A unit name is shown when the unit took losses or the viewer knows the party; otherwise
		// it appears as "?".
		Name = lost > 0 || isKnown ? unitname : "?";
		Count = total < 0 ? "?" : Helper.FormatNumberWithSeparator(total, 0, ",", false);
		Lost = Helper.FormatNumberWithSeparator(lost, 0, ",", false);
	}

	public Property<string> NameProperty { get { return _privateNameProperty; } }
	private readonly Property<string> _privateNameProperty = new Property<string>();
	public string Name { get { return NameProperty.GetValue(); } set { NameProperty.SetValue(value); } }

	public Property<string> CountProperty { get { return _privateCountProperty; } }
	private readonly Property<string> _privateCountProperty = new Property<string>();
	public string Count { get { return CountProperty.GetValue(); } set { CountProperty.SetValue(value); } }

	public Property<string> LostProperty { get { return _privateLostProperty; } }
	private readonly Property<string> _privateLostProperty = new Property<string>();
	public string Lost { get { return LostProperty.GetValue(); } set { LostProperty.SetValue(value); } }
}

/// <summary>
/// Background block for one side, choosing the left or right resource by the left flag; Victory is
/// bound after the base controls are created.
/// </summary>
public class UserDetailsBlock : DynamicControl
{
	public Property<bool> VictoryProperty { get { return _privateVictoryProperty; } }
	private readonly Property<bool> _privateVictoryProperty = new Property<bool>();
	public bool Victory { get { return VictoryProperty.GetValue(); } set { VictoryProperty.SetValue(value); } }

	public Property<bool> ShowBackProperty { get { return _privateShowBackProperty; } }
	private readonly Property<bool> _privateShowBackProperty = new Property<bool>();
	public bool ShowBack { get { return ShowBackProperty.GetValue(); } set { ShowBackProperty.SetValue(value); } }

	private readonly bool _victory;

	public UserDetailsBlock(bool victory, bool left, bool showBack = true)
		: base(left ? "Mail/Report/Block/UserDetailsBlockBackgroundLeft" : "Mail/Report/Block/UserDetailsBlockBackgroundRight")
	{
		_victory = victory;
		ShowBack = showBack;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		Victory = _victory;
	}
}
