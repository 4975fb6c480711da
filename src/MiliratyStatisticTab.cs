/*
 * Fills the military statistics tab with a summary group of six counters, laid out as three
 * centred rows of two, followed by three buttons. The buttons open the general, troops and history
 * detail pages. Each button is a MilitaryDetailButton resolved from IoCSetup, and its Clicked
 * handler passes a detail page, resolved from IoCSetup on each click, to the shared
 * CastleStatisticsContent. That content reference is set in the constructor and is the only state
 * the handlers use.
 */
using Assets.Core.Scripts.NGUIScripts.Dynamic.Controls.BuildingPanel.Castle.Statistics;

public class MiliratyStatisticTab : TownStatisticTab
{
    /// <summary>
    /// Target of OpenDatails for all three detail buttons. It is assigned once, in the constructor.
    /// </summary>
    private CastleStatisticsContent _content;

    public MiliratyStatisticTab(CastleStatisticsContent content)
    {
        _content = content;
    }

    public override void FillStatistics()
    {
        base.FillStatistics();
        // A container that is flexible in both directions holds the summary and the buttons, so
        // they lay out together inside the scroll.
        DynamicControl content = new DynamicControl();
        content.IsFlexibleWidth = content.IsFlexibleHeight = true;
        _scroll.AddChild(content);
        content.AddChild(CreateCommonStatistic());
        // The buttons are added in this order: general info, troops, history. The history button
        // opens HistoryMilitaryDetailStatistics.
        var totalInfoButton = IoCSetup.Resolve<MilitaryDetailButton>();
        totalInfoButton.TitleLabel = Language.NewStrongholdStatistics.generalInfo;
        totalInfoButton.Clicked += OnTotalInfoButtonOnClicked;
        content.AddChild(totalInfoButton);
        var unitInfoButton = IoCSetup.Resolve<MilitaryDetailButton>();
        unitInfoButton.TitleLabel = Language.NewStrongholdStatistics.Troops;
        unitInfoButton.Clicked += OnUnitsInfoButtonOnClicked;
        content.AddChild(unitInfoButton);
        var historyButton = IoCSetup.Resolve<MilitaryDetailButton>();
        historyButton.TitleLabel = Language.NewStrongholdStatistics.History;
        historyButton.Clicked += OnHistoryButtonOnClicked;
        content.AddChild(historyButton);
        // The spacer keeps the last button from touching the bottom edge of the container.
        content.AddChild(new VBorderSpacingControl(3));
    }

    private void OnTotalInfoButtonOnClicked()
    {
        _content.OpenDatails(IoCSetup.Resolve<TotalMilitaryDetailStatistics>());
    }

    private void OnUnitsInfoButtonOnClicked()
    {
        _content.OpenDatails(IoCSetup.Resolve<UnitsMilitaryDetailStatistics>());
    }

    private void OnHistoryButtonOnClicked()
    {
        _content.OpenDatails(IoCSetup.Resolve<HistoryMilitaryDetailStatistics>());
    }

    /// <summary>
    /// Builds three HorizontalLayout rows with two items each: total and trained, healed and lost
    /// in hospital, lost and enemies destroyed. Every item gets index 0, a label, a value formatted
    /// with SimplePositive and a sprite name.
    /// </summary>
    private MilitaryTownStatisticsGroup CreateCommonStatistic()
    {
        var group = IoCSetup.Resolve<MilitaryTownStatisticsGroup>();
        var row = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
        row.AddChild(IoCSetup.Resolve<MilitaryTownStatisticsItem>(0, Language.NewStrongholdStatistics.TotalNumberWarriors,
                FormatValue(GetAllUnitsCount(), ValueInfo.SimplePositive), "icon_01_xp"));
        row.AddChild(IoCSetup.Resolve<MilitaryTownStatisticsItem>(0, Language.NewStrongholdStatistics.WarriorsTrained,
                FormatValue(GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.UnitsTrained), ValueInfo.SimplePositive), "icon_16_number_of_units_in_training"));
        group.AddChild(row);

        row = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");

        var formatInHospital = FormatValue(GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.Healed), ValueInfo.SimplePositive);
        row.AddChild(IoCSetup.Resolve<MilitaryTownStatisticsItem>(0, Language.Stronghold_Statistics_Common_Screen.RecoveredWarriorsInInfirmary,
                formatInHospital, "icon_29_speed_healing"));
        var formatInHospitalLost = FormatValue(GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.HospitalLost), ValueInfo.SimplePositive);
        // This label comes from Statistics_List, indexed by the enum's integer value and cast to
        // string.
        row.AddChild(IoCSetup.Resolve<MilitaryTownStatisticsItem>(0, (string)Language.Information_AboutOtherPlayers_Dialog.Statistics_List[(int)Braredex.Vikings.Server.API.StatisticType.HospitalLost],
                formatInHospitalLost, "icon_24_hospital_capacity"));
        group.AddChild(row);

        row = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
        row.AddChild(IoCSetup.Resolve<MilitaryTownStatisticsItem>(0, Language.NewStrongholdStatistics.TroopsLost,
                FormatValue(GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.UnitsLost), ValueInfo.SimplePositive), "icon_25_atack"));
        row.AddChild(IoCSetup.Resolve<MilitaryTownStatisticsItem>(0, Language.NewStrongholdStatistics.EnemyTroopsDestroyed,
                FormatValue(GetStatisticValue(Braredex.Vikings.Server.API.StatisticType.UnitsKilled), ValueInfo.SimplePositive), "icon_67_uspeshnaja_atack"));
        group.AddChild(row);

        return group;
    }

    /// <summary>
    /// Sums DataHelper.GetAllUnitsCount over every unit type in the game dictionary, counting only
    /// the user's current city. An empty dictionary gives 0. For example, 120 of one type and 30 of
    /// another give 150.
    /// </summary>
    private int GetAllUnitsCount()
    {
        int sum = 0;
        foreach (var unitInfo in CoreBase.Game.Dictionary.Units)
        {
            sum += DataHelper.GetAllUnitsCount(unitInfo.Value.Id, CoreBase.Game.User.CurrentCityId);
        }
        return sum;
    }
}
