/*
 * Builds the hero statistics tab. After the base fill, it adds an experience bar resolved from the
 * IoC container, then one statistic group per topic in a fixed order, a spacer, a visibility check
 * and a final scroll update. Most groups share one pattern: a head created with a placeholder 0, a
 * running sum passed into and reassigned from a series of source helpers (research, hero skill,
 * armor, item, competition, city skin), and finally the formatted sum written into the head. The
 * backpack and inventory slot groups instead show counts read directly from user and dictionary
 * data.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;

public class HeroStatisticTab:TownStatisticTab
{
    public HeroStatisticTab()
    {
    }
    public override void FillStatistics()
    {
        base.FillStatistics();
        // The call order in this method sets the order in which the bar and the groups are
        // created.
        _scroll.AddChild(IoCSetup.Resolve<HeroStatisticExpBarControl>(), -1);
        CreateBackpackStatistic();
        CreateMaxArmorsStatistic();
        CreateMaximumSpellStatistics();
        CreateSpellPowerCostStatistics();
        CreateRestoreSpellPowerStatistics();
        CreateHeroMarchSpeedStatistics();
        CreateHeroAttackStatistics();
        CreateHeroAttackSeriesStatistics();
        CreateMonstrDefenceStatistics();
        CreateCriticalDamageStatistics();
        _scroll.AddChild(new VBorderSpacingControl(3), -1);
        // Visibility is checked and the scroll updated only after every child has been added, so
        // both act on the complete list.
        CheckVisibility();
        _scroll.Update();
    }

    public void CreateBackpackStatistic()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        // The item count adds the user's Armor collection to the armors held by the current city's
        // hero.
        CreateValue(group, Language.Stronghold_Statistics_Miscellaneous_Screen.AmountItemsStatistics,
            CoreBase.Game.User.Armor.Count + CoreBase.Game.User.CurrentCity.Hero.Armors.Count, ValueInfo.SimplePositive);
        CreateValue(group, Language.Stronghold_Statistics_Miscellaneous_Screen.AmountMaterialsStatistics,
            GetMaterialsQuantity(), ValueInfo.SimplePositive);
        CreateValue(group, Language.Stronghold_Statistics_Miscellaneous_Screen.AmountGemStatistics,
            GetJewelsQuantity(), ValueInfo.SimplePositive);
    }

    /// <summary>
    /// Adds up the per-class quantities of every material entry; for entries with classes {1:3,
    /// 2:4} and {1:5}, the result is 12. With no materials it returns 0.
    /// </summary>
    private static int GetMaterialsQuantity()
    {
        int result = 0;
        foreach (var pair in CoreBase.Game.User.Materials)
        {
            foreach (var cpair in pair.Value.Classes)
            {
                result += cpair.Value;
            }
        }
        return result;
    }

    /// <summary>
    /// Same nested summing as GetMaterialsQuantity, applied to the user's jewels.
    /// </summary>
    private static int GetJewelsQuantity()
    {
        int result = 0;
        foreach (var pair in CoreBase.Game.User.Jewels)
        {
            foreach (var cpair in pair.Value.Classes)
            {
                result += cpair.Value;
            }
        }
        return result;
    }

    void CreateMaxArmorsStatistic()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        CreateHead(group, Language.NewStrongholdStatistics.TotalSlotsInInventory,
             CoreBase.Game.User.CurrentCity.MaxArmors, ValueInfo.SimplePositive);
        CreateValue(group, Language.NewStrongholdStatistics.DefaultNumberSlots,
            CoreBase.Game.Dictionary.Commons[CommonConstants.NumberOfInventorySlots].Value, ValueInfo.SimplePositive);
        // Additional slots are the city's MaxArmors minus the default slot count from Commons; 60
        // against a default of 50 gives 10. The row is added only when the difference is strictly
        // positive.
        float additionalArmors = CoreBase.Game.User.CurrentCity.MaxArmors - CoreBase.Game.Dictionary.Commons[CommonConstants.NumberOfInventorySlots].Value;
        if (additionalArmors>0)
        {
            CreateValue(group, Language.NewStrongholdStatistics.AdditionalSlots,
                additionalArmors, ValueInfo.SimplePositive);
        }
    }

    /// <summary>
    /// Created on the first fill and then reused, so the units suffix text is read from Language
    /// only once per tab instance.
    /// </summary>
    private ValueInfo _maxSpellPowerValueInfo;
    void CreateMaximumSpellStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = _maxSpellPowerValueInfo ??(_maxSpellPowerValueInfo = new ValueInfo(false, true, " " + Language.Common.Units));
        // The head starts at 0 with no format; its real value is written after all sources have
        // been summed.
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.HerosEnergyReserve, 0, null);

        // The base spell power from Commons is the first contribution, and each following helper
        // receives the running sum and returns the updated one.
        sum = CreateValue(group, Language.NewStrongholdStatistics.MainEnergyReserve, CoreBase.Game.Dictionary.Commons[CommonConstants.BasisSpellPower].Value, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.MaxSpell, group, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.SorceryFire, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.LeshiSorcerer, group, buildValueInfo, sum);
        sum = ArmorValues(CharacterType.Dazhboh, group, buildValueInfo, sum);
        sum = CitySkinValue(BoostType.MaxSpellCitySkins, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }
    void CreateSpellPowerCostStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentNegativeWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.HerosEnergyDepletion, 0, null);

        // These calls pass an extra false argument, unlike the calls in the other groups of this
        // tab.
        sum = ResearchValue(ResearchType.CostPower, group, buildValueInfo, sum, false);
        sum = ResearchValue(ResearchType.SacrificeBlood, group, buildValueInfo, sum, false);
        sum = HeroSkillValues(HeroSkillsType.Volos, group, buildValueInfo, sum, false);
        sum = CompetitionValue(BonusType.CostPowerCompetitionBonus, group, buildValueInfo, sum, false);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateRestoreSpellPowerStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.HerosEnergyRestoration, 0, null);

        sum = ResearchValue(ResearchType.RecoveryPower, group, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.Runes, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.Jarovit, group, buildValueInfo, sum);
        sum = ArmorValues(CharacterType.Khors, group, buildValueInfo, sum);
        sum = CitySkinValue(BoostType.RecoveryPowerCitySkins, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateHeroMarchSpeedStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.HerosSpeed, 0, null);

        sum = ResearchValue(ResearchType.MarchSpeed, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateHeroAttackStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.HerosOffense, 0, null);

        sum = ResearchValue(ResearchType.DamageIncrease, group, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.RageSwords, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.Tur, group, buildValueInfo, sum);
        sum = ItemValue(BoostType.AttackPower, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateHeroAttackSeriesStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.SimplePositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.NumberAttacksInSeries, 0, null);

        sum = ResearchValue(ResearchType.AdditionalAttacks, group, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.Stormbringing, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.Mokoshnepriyemnik, group, buildValueInfo, sum);
        // The head shows a fixed 1 followed by the summed extra attacks, formatted without a sign
        // even though the rows use a signed format; a sum of 2 yields text beginning "1 + "
        // followed by 2 in SimplePositive format.
        constractionHead.Value = string.Format("1 + {0}", FormatValue(sum, ValueInfo.SimplePositive));
    }

    void CreateMonstrDefenceStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        // This group and the critical damage group use the unsigned percent format for both rows
        // and head.
        ValueInfo buildValueInfo = ValueInfo.PersentPositive;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.ReducedInvaderDefense, 0, null);

        sum = ResearchValue(ResearchType.DecreaseEnemyDefence, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.Zorya, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateCriticalDamageStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositive;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.CriticalHit, 0, null);

        sum = ResearchValue(ResearchType.IncreaseCriticalDamageChance, group, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.Throat, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }
}
