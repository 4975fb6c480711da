/*
 * Fills the troops detail tab with three sections (attack, defense and health), each a caption
 * followed by groups whose headers show a combined percentage bonus, then a scout speed group.
 * Every group follows one pattern: create the group and its header, start a running value at zero,
 * and thread that value through base helpers such as ResearchValue, HeroSkillValues, ArmorValues
 * and the boost helpers. Each helper receives the group and the current value and returns the
 * value passed on to the next call. The result is then formatted into the header. CheckVisibility
 * and _scroll.Update run only after every group has been added.
 */
using Braredex.Vikings.Server.API.Dictionary;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;

public class UnitsMilitaryDetailStatistics : StatisticDetails
{
	public UnitsMilitaryDetailStatistics ()
	{
	}
	
	public override void FillStatistics ()
	{
		// The base call runs before any child is added to _scroll.
		base.FillStatistics ();
		
		// Section caption; the groups created by the calls below follow it in the scroll.
		_scroll.AddChild (IoCSetup.Resolve<DetailTownStatisticsGroupsCaption> (Language.Common.Attack));
		
		CreateAttackStatistics ();
		CreateCastleTroopsAttackStatistics ();
		CreateMarchTroopsAttackStatistics ();
		// Six per-unit-type attack rows; each row supplies the research, hero skill and armor
		// character type for that unit class.
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.MeleeOffense, ResearchType.PersonalAttack, HeroSkillsType.AttackWithMele, CharacterType.MeleeAttack);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.RangedOffense, ResearchType.AttackUnitRange, HeroSkillsType.RangeAttack, CharacterType.RangeAttack);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.CavalryOffense, ResearchType.AttackUnitPikeman, HeroSkillsType.CavaleryAttack, CharacterType.CavaleryAttack);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.KillerOffense, ResearchType.IncreaseAttackAssasin, HeroSkillsType.AssasinAttack, CharacterType.KillerAttack);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.SiegeOffense, ResearchType.IncreaseAttackRam, HeroSkillsType.SiegeAttack, CharacterType.SiegeAttack);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.ScoutOffense, ResearchType.IncreaseAttackScout, HeroSkillsType.ScoutsAttack, CharacterType.ScoutsAttack);

		// Spacer separating the attack section from the defense caption.
		_scroll.AddChild (new VBorderSpacingControl (5));
		
		_scroll.AddChild (IoCSetup.Resolve<DetailTownStatisticsGroupsCaption> (Language.Stronghold_Dialog.Defense));

		CreateDefenceStatistics ();
		CreateCastleTroopsDefenceStatistics ();
		CreateMarchTroopsDefenceStatistics ();
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.MeleeDefense, ResearchType.PersonalDefense, HeroSkillsType.MeleeDefense, CharacterType.MeleeDefence);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.RangedDefense, ResearchType.DefenceResist, HeroSkillsType.RangeDefense, CharacterType.RangeDefence);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.CavalryDefense, ResearchType.DefenceResistCavaleryImprove, HeroSkillsType.CavaleryDefense, CharacterType.CavaleryDefence);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.KillerDefense, ResearchType.IncreaseDefenceResistAssasin, HeroSkillsType.AssasinDefense, CharacterType.KillerDefence);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.SiegeDefense, ResearchType.IncreaseDefenceResistRam, HeroSkillsType.SiegeDefense, CharacterType.SiegeDefence);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.ScoutDefense, ResearchType.IncreaseDefenceResistScout, HeroSkillsType.ScoutsDefense, CharacterType.ScoutsDefence);

		_scroll.AddChild (new VBorderSpacingControl (5));
		
		_scroll.AddChild (IoCSetup.Resolve<DetailTownStatisticsGroupsCaption> (Language.NewStrongholdStatistics.Health));
		
		CreateHealthStatistics ();
		CreateCastleTroopsHealthStatistics ();
		CreateMarchTroopsHealthStatistics ();
		// Health rows pass ResearchType.NoResearch, so the research step is skipped and only hero
		// skill and armor values count.
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.MeleeHealth, ResearchType.NoResearch, HeroSkillsType.MeleeHealth, CharacterType.MeleeHealth);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.RangeHealth, ResearchType.NoResearch, HeroSkillsType.RangeHealth, CharacterType.RangeHealth);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.CavalryHealth, ResearchType.NoResearch, HeroSkillsType.CavaleryHealth, CharacterType.CavaleryHealth);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.KillerHealth, ResearchType.NoResearch, HeroSkillsType.AssasinHealth, CharacterType.KillerHealth);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.SiegeHealth, ResearchType.NoResearch, HeroSkillsType.SiegeHealth, CharacterType.SiegeHealth);
		CreateActionByUnitStatistics (Language.NewStrongholdStatistics.ScoutHealth, ResearchType.NoResearch, HeroSkillsType.ScoutsHealth, CharacterType.ScoutHealth);

		// Scout speed is appended after the health rows with no caption or spacer of its own.
		CreateSpySpeedStatistics ();


		_scroll.AddChild (new VBorderSpacingControl (3));
		// These run after all groups exist, so they act on the complete content.
		CheckVisibility ();
		_scroll.Update ();
	}

	/// <summary>
	/// Title of this detail tab.
	/// </summary>
	public override string GetCaption ()
	{
		return Language.NewStrongholdStatistics.Troops;
	}

	/// <summary>
	/// Sources are chained in this order: research, hero skill, two title boosts, artifact, city
	/// skin and VIP. The reduced-attack title boost calls the same dignity helper with its trailing
	/// argument set to false.
	/// </summary>
	private void CreateAttackStatistics ()
	{
		var group = CreateGroup ();

		// With no contributing source, the header shows 0 in the chosen format.
		double value = 0;
		// The same value type is passed to every helper and to the final FormatValue, so the rows
		// and the header share one display style.
		var tyep = ValueInfo.PersentPositiveWithSign;

		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopOffense);

		value = ResearchValue (ResearchType.ReduceLossAttacking, group, tyep, value);
		value = HeroSkillValues (HeroSkillsType.TroopsOffense, group, tyep, value);
		value = DignityValue (BoostType.TitleTroopAttack, group, tyep, value);
		value = DignityValue (BoostType.TitleTroopAttackReduced, group, tyep, value, false);
		value = ItemValue (BoostType.ArtifactTroopAttack, group, tyep, value);
		value = CitySkinValue (BoostType.CitySkinTroopAttack, group, tyep, value);
		value = VipValue (BoostType.VipTroopOffense, group, tyep, value);

		// The header is set only after the chain, so it shows the accumulated value.
		head.Value = FormatValue (value, tyep);
	}

	private void CreateCastleTroopsAttackStatistics ()
	{
		var group = CreateGroup ();

		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;

		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopOffenseDuringDefense);

		// Attack while defending the city has a single research source.
		value = ResearchValue (ResearchType.IncreaseTroopAttackDuringDefence, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateMarchTroopsAttackStatistics ()
	{
		var group = CreateGroup ();

		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;

		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopOffenseDuringAttack);

		// Attack while on a raid likewise has a single research source.
		value = ResearchValue (ResearchType.IncreaseTroopAttackDuringRaid, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateDefenceStatistics ()
	{
		var group = CreateGroup ();

		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;

		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopDefense);

		// Defense combines two research types, then hero skill, armor with CharacterType.Defence,
		// both title boosts, artifact, city skin and VIP.
		value = ResearchValue (ResearchType.ReduceTroopDefenceLosse, group, tyep, value);
		value = ResearchValue (ResearchType.IncreaseTroopDefenceInCity, group, tyep, value);
		value = HeroSkillValues (HeroSkillsType.TroopsDefense, group, tyep, value);
		value = ArmorValues (CharacterType.Defence, group, tyep, value);
		value = DignityValue (BoostType.TitleTroopDefense, group, tyep, value);
		value = DignityValue (BoostType.TitleTroopDefenceReduced, group, tyep, value, false);
		value = ItemValue (BoostType.ArtifactTroopDefense, group, tyep, value);
		value = CitySkinValue (BoostType.CitySkinTroopDefense, group, tyep, value);
		value = VipValue (BoostType.VipTroopDefense, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateCastleTroopsDefenceStatistics ()
	{
		var group = CreateGroup ();

		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;

		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopDefenseDuringDefense);

		// Wall and watchtower building bonuses come before and after the research value, all
		// summed into one header.
		value = BuildingValue (DictionaryInfo.BuildingType.Wall, DictionaryInfo.BuildingBonusType.DefenceCityBonus, group, tyep, value);
		value = ResearchValue (ResearchType.IncreaseTroopDefenceInCityDuringDefence, group, tyep, value);
		value = BuildingValue (DictionaryInfo.BuildingType.Watchtower, DictionaryInfo.BuildingBonusType.GiveMoreInfoAboutAttack, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateMarchTroopsDefenceStatistics ()
	{
		var group = CreateGroup ();

		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;

		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopDefenseDuringAttack);

		// Defense during a raid uses one research type.
		value = ResearchValue (ResearchType.IncreaseTroopDefenceInCityDuringRaid, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateHealthStatistics ()
	{
		var group = CreateGroup ();
		
		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;
		
		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopHealth);

		// Health adds research, hero skill, armor with CharacterType.Health and VIP, with no
		// title, artifact or city skin sources.
		value = ResearchValue (ResearchType.TroopHealth, group, tyep, value);
		value = HeroSkillValues (HeroSkillsType.TroopsHealth, group, tyep, value);
		value = ArmorValues (CharacterType.Health, group, tyep, value);
		value = VipValue (BoostType.VipTroopHealth, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateCastleTroopsHealthStatistics ()
	{
		var group = CreateGroup ();
		
		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;
		
		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopHealthDuringDefense);

		// Health while defending and health while raiding each read one research type.
		value = ResearchValue (ResearchType.IncreaseTroopHealthDuringDefence, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	private void CreateMarchTroopsHealthStatistics ()
	{
		var group = CreateGroup ();
		
		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;
		
		var head = CreateHead (group, Language.NewStrongholdStatistics.TroopHealthDuringAttack);

		value = ResearchValue (ResearchType.IncreaseTroopHealthDuringRaid, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}

	/// <summary>
	/// Shared by every per-unit row. Each source is included only when its argument is not the None
	/// or NoResearch sentinel, in the order research, hero skill, armor; a call with all three
	/// sentinels still adds a group whose header shows 0.
	/// </summary>
	private void CreateActionByUnitStatistics (string caption, ResearchType researchType, HeroSkillsType heroSkill, CharacterType characterType)
	{
		var group = CreateGroup ();
		
		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;
		
		var head = CreateHead (group, caption);
	
		if (researchType != ResearchType.NoResearch)
			value = ResearchValue (researchType, group, tyep, value);
	
		if (heroSkill != HeroSkillsType.None)
			value = HeroSkillValues (heroSkill, group, tyep, value);
	
		if (characterType != CharacterType.None)
			value = ArmorValues (characterType, group, tyep, value);
		
		head.Value = FormatValue (value, tyep);
	}

	/// <summary>
	/// Scout speed adds two research types: raid speed and movement speed before battle.
	/// </summary>
	private void CreateSpySpeedStatistics ()
	{
		var group = CreateGroup ();
		
		double value = 0;
		var tyep = ValueInfo.PersentPositiveWithSign;
		
		var head = CreateHead (group, Language.NewStrongholdStatistics.ScoutSpeed);

		value = ResearchValue (ResearchType.IncreaseSpyRaidSpeed, group, tyep, value);
		value = ResearchValue (ResearchType.ScoutMoveSpeedBeforeBattle, group, tyep, value);

		head.Value = FormatValue (value, tyep);
	}
}
