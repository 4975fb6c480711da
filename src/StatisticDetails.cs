/*
 * Base control for the castle's detailed statistic screens. CreateControls builds a scroll, and
 * overrides of FillStatistics call the base to clear it, then add groups with CreateGroup and rows
 * with CreateHead, CreateValue, CreateCheckbox and CreateHead2. The bonus-source helpers (city
 * skin, competition, dignity, item, armor, hero skill, research, building, VIP) each add a row
 * only when that source gives a bonus. They return a running headValue total so a caller can chain
 * them and show the sum in a head. FormatValue colours a number red when its sign disagrees with
 * the ValueInfo's expected direction. Raw user statistics are read lazily from the shared Data
 * store.
 */
using Braredex.Vikings.Server.API;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;
using Statistics = Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;

public class StatisticDetails : DynamicControl
{
    /// <summary>
    /// TownStatisticsContent stores the server's statistics under this same key, and
    /// GetStatisticValue reads it back from there.
    /// </summary>
    public const string USER_STATISTIC_KEY = "userStatistic";

    protected Scroll _scroll;
    /// <summary>
    /// Loaded on the first GetStatisticValue call and reused afterwards by this instance without
    /// reloading.
    /// </summary>
    private Data.UserStatistic _userStatistic;
    /// <summary>
    /// Holds every group made by CreateGroup so that CheckVisibility can hide the empty ones;
    /// FillStatistics clears it.
    /// </summary>
    protected System.Collections.Generic.List<DetailTownStatisticsGroup> Groups = new System.Collections.Generic.List<DetailTownStatisticsGroup>();

    public StatisticDetails() : base(null)
    {
        IsFlexibleHeight = IsFlexibleWidth = true;
    }

    /// <summary>
    /// The scroll is added before the spacing control, so the spacing comes after it among the
    /// children.
    /// </summary>
    protected override void CreateControls()
    {
        _scroll = new Scroll();
        AddChild(_scroll);

        AddChild(IoCSetup.Resolve<VBorderSpacingControl>());
    }

    public override void Clean()
    {
        if (_scroll != null)
            _scroll.Clean();

        base.Clean();
    }

    /// <summary>
    /// Overrides that call this first start from an empty scroll and an empty Groups list. The
    /// scroll's Update runs one frame later through Helper.Wait1Frame.
    /// </summary>
    public virtual void FillStatistics()
    {
        if (_scroll != null)
        {
            _scroll.CleanChilds();
            Helper.Wait1Frame(_scroll.Update, null);
        }

        Groups.Clear();
    }

    /// <summary>
    /// Call this after the rows are added. Only CreateValue and CreateCheckbox raise Counter, so a
    /// group that holds only heads made by CreateHead or CreateHead2 is hidden.
    /// </summary>
    protected void CheckVisibility()
    {
        foreach (var group in Groups)
        {
            if (group.Counter == 0)
                group.Visible = false;
        }
    }

    /// <summary>
    /// Needs CreateControls to have run first, because the group is added to _scroll.
    /// </summary>
    protected virtual DetailTownStatisticsGroup CreateGroup()
    {
        var block = IoCSetup.Resolve<DetailTownStatisticsGroup>();
        _scroll.AddChild(block);
        Groups.Add(block);
        return block;
    }

    /// <summary>
    /// When valueInfo is null the head gets a null value text and shows only the caption; otherwise
    /// value is formatted through FormatValue.
    /// </summary>
    protected DetailTownStatisticHead CreateHead(DynamicControl parent, string caption,
        double value = 0, Statistics.ValueInfo valueInfo = null)
    {
        var head = IoCSetup.Resolve<DetailTownStatisticHead>(caption, valueInfo == null ? null : FormatValue(value, valueInfo));
        parent.AddChild(head);
        return head;
    }

    protected virtual DetailTownStatisticValue CreateValue(DetailTownStatisticsGroup parent, string caption,
        double value, Statistics.ValueInfo valueInfo = null, string detail = null)
    {
        // ColorCounter is read and then raised, so rows in a group get indices 0, 1, 2 in the
        // order they are added. Counter counts rows for CheckVisibility.
        var tile = IoCSetup.Resolve<DetailTownStatisticValue>(parent.ColorCounter++, caption, FormatValue(value, valueInfo), detail);
        parent.AddChild(tile);
        parent.Counter++;
        return tile;
    }

    /// <summary>
    /// Flips the sign when plus is false, adds the result to headValue and shows the signed value.
    /// For example, headValue 10, value 3 and plus false show a row of -3 and return 7.
    /// </summary>
    protected virtual double CreateValue(DetailTownStatisticsGroup group, string caption,
        double value, Statistics.ValueInfo valueInfo, double headValue, bool plus = true, string detail = null)
    {
        value *= plus ? 1 : -1;
        headValue += value;
        CreateValue(group, caption, value, valueInfo, detail);
        return headValue;
    }

    protected virtual DetailTownStatisticCheckbox CreateCheckbox(DetailTownStatisticsGroup parent, string caption, bool value,
        string detail = null)
    {
        // Takes a row index from ColorCounter and counts toward Counter, the same as a value row.
        var checkbox = IoCSetup.Resolve<DetailTownStatisticCheckbox>(parent.ColorCounter++, caption, value, detail);
        parent.AddChild(checkbox);
        parent.Counter++;
        return checkbox;
    }

    /// <summary>
    /// A dimmed sub-heading row. It takes a ColorCounter index but does not raise Counter, so on
    /// its own it does not keep a group visible.
    /// </summary>
    protected virtual DetailTownStatisticValue CreateHead2(DetailTownStatisticsGroup parent,
        string caption, string value, string detail = null)
    {
        var tile = IoCSetup.Resolve<DetailTownStatisticValue>(parent.ColorCounter++, caption, value, detail);
        tile.TextAlpha = .6f;
        parent.AddChild(tile);
        return tile;
    }

    protected virtual string FormatValue(double value, Statistics.ValueInfo valuiInfo = null)
    {
        valuiInfo = valuiInfo ?? Statistics.ValueInfo.SimplePositive;
        // The left side of the XOR is true when value is not negative, and the right side is true
        // when the preset expects a negative. The text stays plain when the sign matches the
        // preset or the value is about zero. For example, 5 with PersentNegative fails the test
        // and is wrapped, while -5 passes.
        if (UnityEngine.Mathf.Approximately((float) value, 0) || !(value < 0) ^ !valuiInfo.IsPositive)
            return valuiInfo.ToString(value);

        // NGUI colour markup: [ff0000] opens red and [-] closes the colour.
        return string.Format("[{0}]{1}[-]", "ff0000", valuiInfo.ToString(value));
    }

    protected double GetStatisticValue(StatisticType statisticType)
    {
        if (_userStatistic == null)
            _userStatistic = Data.Get<Data.UserStatistic>(USER_STATISTIC_KEY);

        double result;
        // TryGetValue leaves result at 0 when the type is missing, so an absent statistic shows as
        // 0.
        _userStatistic.Statistics.TryGetValue(statisticType, out result);
        return result;
    }

    /// <summary>
    /// Default title is empty; subclasses return their own.
    /// </summary>
    public virtual string GetCaption()
    {
        return string.Empty;
    }

    protected double CitySkinValue(Dictionary.BoostType citySkinBonusType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue, bool plus = true)
    {
        // Adds nothing unless the current city has a boost skin whose boost map contains this
        // bonus type; the row value is read from that map.
        if (Game.User.CurrentCity.BoostSkin == null || !Game.User.CurrentCity.BoostSkin.Skin.Boosts.ContainsKey((int) citySkinBonusType))
            return headValue;

        return CreateValue(group, string.Format(Language.NewStrongholdStatistics.citySkin, Language.Boosts.BoostsName[(int) citySkinBonusType]),
            Game.User.CurrentCity.BoostSkin.Skin.Boosts[(int) citySkinBonusType], valueInfo, headValue, plus);
    }

    protected double CompetitionValue(BonusType competitionBonusType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue, bool plus = true)
    {
        int competitionValue = Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(competitionBonusType);
        // A competition bonus of zero or less adds no row; the caption is the generic bonus label.
        if (competitionValue <= 0)
            return headValue;

        return CreateValue(group, Language.NewStrongholdStatistics.Bonus, competitionValue, valueInfo, headValue, plus);
    }

    protected double DignityValue(Dictionary.BoostType dignityType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue, bool plus = true)
    {
        // The presence test uses DataHelper.GetBoostBonus, but the row value comes from
        // Game.User.Boosts[dignityType].Value.
        if (DataHelper.GetBoostBonus(dignityType) <= 0)
            return headValue;

        string title = null;
        if (Game.User.AssignedDignity != null)
            title = string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.TitleStatistics,
                Language.PlaceOfPower_Title_Dialog.Titles_Name[(int) Game.User.AssignedDignity.DignityId]);
        else
            CoreBase.LogWarning("User.AssignedDignity == null but Boost {0} exists", dignityType);

        // If no dignity is assigned (the warning above), or its title text comes out empty, the
        // boost's own name is used as the caption.
        if (string.IsNullOrEmpty(title))
            title = Language.Boosts.BoostsName[(int) dignityType];

        return CreateValue(group, title, Game.User.Boosts[dignityType].Value, valueInfo, headValue, plus);
    }

    protected double ItemValue(Dictionary.BoostType boostType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue, bool plus = true)
    {
        // The caption names the item looked up from the boost's BoostItemId.
        if (DataHelper.GetBoostBonus(boostType) <= 0)
            return headValue;

        return CreateValue(
            group, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.BoostStatistics,
                Language.Items.Name[Game.User.Boosts[boostType].BoostItemId]),
            Game.User.Boosts[boostType].Value, valueInfo, headValue, plus);
    }

    protected double ArmorValues(Dictionary.CharacterType characterType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue, bool plus = true)
    {

        // One row per armor from GetArmorsWithBonus, each adding its bonus to the running total.
        // When the list is empty, headValue comes back unchanged.
        foreach (var pair in DataHelper.GetArmorsWithBonus(characterType))
            headValue = CreateValue(group,
                                    string.Format(
                                        Language.Stronghold_Statistics_Miscellaneous_Screen.ItemStatistics,
                                        Language.Armors.Armors_Name[pair.Key.Id]),
                                    pair.Value,
                                    valueInfo,
                                    headValue,
                                    plus);

        return headValue;
    }

    protected double HeroSkillValues(Dictionary.HeroSkillsType heroSkillType, DetailTownStatisticsGroup group, Statistics.ValueInfo valueInfo, double headValue, bool plus = true)
    {

        // Rows are added only when the total hero bonus is positive and the id list is not null.
        // Each entry's Key selects the skill name and its Value is the amount.
        if (DataHelper.GetHeroBonusValue(heroSkillType, null) > 0)
        {
            var idList = DataHelper.GetHeroSkillsBonusListByType(heroSkillType, null);
            if (idList != null)
            {
                foreach (var skillId in idList)
                    headValue = CreateValue(group, string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.HeroSkillsStatistics,
                                                                 Language.Hero_Skills.Name[skillId.Key]), skillId.Value, valueInfo, headValue, plus);
            }
        }

        return headValue;
    }

    protected double ResearchValue(Dictionary.ResearchType researchType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue = 0, bool plus = true)
    {
        // Builds the default caption from the research name and delegates to the caption overload.
        return ResearchValue(researchType, group, valueInfo,
            string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.KnowledgeStatistics, Language.Researches.Name[(int) researchType]),
            headValue, plus);
    }

    protected double ResearchValue(Dictionary.ResearchType researchType, DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, string caption, double headValue = 0, bool plus = true)
    {
        float value = DataHelper.GetUserResearchValue(researchType);
        // A research value of zero or less adds no row.
        if (value <= 0)
            return headValue;

        return CreateValue(group, caption, value, valueInfo, headValue, plus);
    }

    protected double BuildingValue(DictionaryInfo.BuildingType buildingType, DictionaryInfo.BuildingBonusType bonusType,
        DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, double headValue = 0, bool plus = true)
    {
        // The building name is looked up through the building info for CityType.Medium, which
        // gives the id that indexes the name table.
        return BuildingValue(buildingType, bonusType, group, valueInfo,
            string.Format(Language.NewStrongholdStatistics.buildParams, Language.Buildings.Name[DataHelper.GetBuildingInfo(buildingType, Dictionary.CityType.Medium).Id]), headValue, plus);
    }

    protected double BuildingValue(DictionaryInfo.BuildingType buildingType, DictionaryInfo.BuildingBonusType bonusType,
        DetailTownStatisticsGroup group,
        Statistics.ValueInfo valueInfo, string caption, double headValue = 0, bool plus = true)
    {
        // Reads the bonus for the current city, Data.CityId; zero or less adds no row.
        int value = DataHelper.GetBuildingBonusType(Data.CityId, buildingType, bonusType);
        if (value <= 0)
            return headValue;

        return CreateValue(group, caption, value, valueInfo, headValue, plus);
    }

    protected double VipValue(Dictionary.BoostType boostType, DetailTownStatisticsGroup group, Statistics.ValueInfo valueInfo,
        double headValue = 0, bool plus = true)
    {
        var value = DataHelper.GetBoostBonus(boostType);
        // Every condition must hold: VIP status is Active, VIP data exists with a positive Id, and
        // the boost bonus is positive.
        if (Game.User.VipStatus != VipStatusType.Active || Game.User.VipStatusData == null || Game.User.VipStatusData.Id <= 0 || value <= 0)
            return headValue;

        return CreateValue(group,
            string.Format(Language.Stronghold_Statistics_Miscellaneous_Screen.VIPStatistics,
                Language.Vip_Bonuses_Screen.BonusList[(int) boostType]), value, valueInfo,
            headValue, plus);
    }
}
