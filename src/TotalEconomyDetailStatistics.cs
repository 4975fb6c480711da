/*
 * Fills the economy details panel with six groups: construction speed, research speed, equipment
 * crafting speed, gem fusing speed, construction cost and research cost. Each group creates a head
 * with a placeholder 0, then passes a running sum through source helpers such as research, hero
 * skill, armor, item, dignity, competition, city skin, building and VIP values, taking back the
 * updated sum each time, and writes the formatted total into the head last. The construction and
 * research groups also add a checkbox driven by a boost bonus. After the groups, a spacer is
 * added, visibility is checked and the scroll is updated; GetCaption supplies the panel title.
 */
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class TotalEconomyDetailStatistics:StatisticDetails
{
    public TotalEconomyDetailStatistics()
    {
    }

    public override void FillStatistics()
    {
        base.FillStatistics();
        CreateConstractionStatistics();
        CreateReasearchStatistics();
        CreateCraftStatistics();
        CreateJewelryStatistics();
        CreateConstractionCostStatistics();
        CreateResearchCostStatistics();
        // The spacer, visibility check and scroll update come after every group so they cover the
        // full list.
        _scroll.AddChild(new VBorderSpacingControl(3), -1);
        CheckVisibility();
        _scroll.Update();
    }

    public override string GetCaption()
    {
        return Language.NewStrongholdStatistics.generalInfo;
    }

    void CreateConstractionStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        // The head value is replaced at the end of the method, once the sum includes every source
        // below.
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.ConstructionSpeed, 0, null);
        sum = ResearchValue(ResearchType.ConstructionSpeed, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.YarilaFirebird, group, buildValueInfo, sum);
        sum = ArmorValues(CharacterType.Veles, group, buildValueInfo, sum);
        sum = ItemValue(BoostType.ConstructionSpeed, group, buildValueInfo, sum);
        sum = DignityValue(BoostType.ConstructionSpeedRisingDignity, group, buildValueInfo, sum);
        // The royal dignity call passes an extra false argument, unlike the rising dignity call
        // just above it.
        sum = DignityValue(BoostType.ConstructionSpeedRoyalDignity, group, buildValueInfo, sum,false);
        sum = CompetitionValue(BonusType.ConstructionSpeedCompetitionBonus, group, buildValueInfo, sum);
        sum = CitySkinValue(BoostType.ConstructionSpeedCitySkins, group, buildValueInfo, sum);
        // The box is checked only when the DoubleProductionLevel boost bonus is strictly greater
        // than 0; a bonus of 0 leaves it unchecked. The checkbox does not change the sum.
        CreateCheckbox(group, Language.NewStrongholdStatistics.SecondCraftsman,
            DataHelper.GetBoostBonus(BoostType.DoubleProductionLevel) > 0);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }
    void CreateReasearchStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.KnowledgeLearningSpeed, 0, null);
        // The Academy's research speed bonus is the first contribution to this group's sum.
        sum = BuildingValue(DictionaryInfo.BuildingType.Academy, DictionaryInfo.BuildingBonusType.ResearchSpeed, group, buildValueInfo, sum);
        sum = ResearchValue(ResearchType.ResearchSpeed, group, buildValueInfo, sum);
        sum = HeroSkillValues(HeroSkillsType.Odin, group, buildValueInfo, sum);
        sum = ArmorValues(CharacterType.Svarog, group, buildValueInfo, sum);
        sum = ItemValue(BoostType.ResearchSpeed, group, buildValueInfo, sum);
        sum = DignityValue(BoostType.ResearchSpeedRisingDignity, group, buildValueInfo, sum);
        sum = CompetitionValue(BonusType.ResearchSpeedCompetitionBonus, group, buildValueInfo, sum);
        sum = CitySkinValue(BoostType.ResearchSpeedCitySkins, group, buildValueInfo, sum);
        // As with the construction group, the checkbox reflects only whether the
        // DoubleResearchLevel bonus is above 0.
        CreateCheckbox(group, Language.NewStrongholdStatistics.Prophet,
             DataHelper.GetBoostBonus(BoostType.DoubleResearchLevel) > 0);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }
    void CreateCraftStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.EquipmentCraftingSpeed, 0, null);
        // The crafting speed sum combines only the Forge building bonus and the VIP craft speed
        // boost.
        sum = BuildingValue(DictionaryInfo.BuildingType.Forge, DictionaryInfo.BuildingBonusType.CraftSpeed, group, buildValueInfo, sum);
        sum = VipValue(BoostType.VipCraftSpeed, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateJewelryStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.GemFusingSpeed, 0, null);
        // A single building source, so the head equals the Jewelry bonus alone, shown in the
        // signed percent format.
        sum = BuildingValue(DictionaryInfo.BuildingType.Jewelry, DictionaryInfo.BuildingBonusType.JewelryGemFusingSpeed, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateConstractionCostStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.ConstructionCost, 0, null);
        // Each cost group has one hero skill source, so its head repeats that single row's value.
        sum = HeroSkillValues(HeroSkillsType.Percuna,group,  buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }

    void CreateResearchCostStatistics()
    {
        DetailTownStatisticsGroup group = CreateGroup();
        double sum = 0;
        ValueInfo buildValueInfo = ValueInfo.PersentPositiveWithSign;
        DetailTownStatisticHead constractionHead = CreateHead(group, Language.NewStrongholdStatistics.KnowledgeLearningCost, 0, null);
        // Uses the same single-source pattern as the construction cost group, with a different
        // hero skill.
        sum = HeroSkillValues(HeroSkillsType.Dazhboh, group, buildValueInfo, sum);
        constractionHead.Value = FormatValue(sum, buildValueInfo);
    }
}
