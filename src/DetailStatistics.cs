/*
 * Base of the detail screens of the older town statistics (TownStatisticsContent): a scroll of tile
 * groups, one container per StatisticGroupType, each opened by a separator tile and holding item,
 * building and line-separator rows. ShowStatistics keeps the statistics and the item shown and fills
 * the screen; a group that got no row beside its separator is hidden by CheckVisibility.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

public abstract class DetailStatistics : DynamicControl
{
    /// <summary>
    /// Used only as keys for separate tile containers; subclasses reuse any member as a plain slot,
    /// whatever its name.
    /// </summary>
    public enum StatisticGroupType
    {
        Common,
        ResourcesCommon,
        ResourcesBoosts,
        ResourcesBuildings,
        ResourcesUnits
    }

    /// <summary>
    /// Shared by every instance and resolved once, the first time StatisticsHelper is read.
    /// </summary>
    private static IDetailStatisticsHelper _helper;

    /// <summary>
    /// Filled by GetGroup during a fill and emptied at the start of each fill and in Clean.
    /// </summary>
    private readonly Dictionary<StatisticGroupType, DetailTilesGroupContainer> _groups =
        new Dictionary<StatisticGroupType, DetailTilesGroupContainer>();

    /// <summary>
    /// Null before CreateControls and after Clean; ShowStatistics uses that to decide whether it
    /// can fill now.
    /// </summary>
    protected Scroll _scroll;

    protected DetailStatistics() : base(null)
    {
        IsFlexibleHeight = IsFlexibleWidth = true;
    }

    protected static IDetailStatisticsHelper StatisticsHelper
    {
        get { return _helper ?? (_helper = IoCSetup.Resolve<IDetailStatisticsHelper>()); }
    }

    protected StatisticsItemType Type { get; private set; }

    protected Data.UserStatistic Statistic { get; private set; }

    /// <summary>
    /// The statistics and type are always stored. If the control is already built, the screen is
    /// refilled at once; otherwise CreateControls fills it later from the stored values.
    /// </summary>
    public void ShowStatistics(Data.UserStatistic statistic, StatisticsItemType type)
    {
        Statistic = statistic;
        Type = type;
        if (_scroll != null)
        {
            FillStatistics();
        }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _scroll = AddChild(new Scroll()) as Scroll;
        // A control built before ShowStatistics has set a type stays empty until ShowStatistics is
        // called.
        if (Type != StatisticsItemType.Undefined)
        {
            FillStatistics();
        }
    }

    public override void Clean()
    {
        _groups.Clear();
        _scroll = null;
        base.Clean();
    }

    protected virtual void FillStatistics()
    {
        // Overrides call this first, so a second ShowStatistics rebuilds the screen instead of
        // adding rows to the old containers or adding a duplicate dictionary key.
        _scroll.CleanChilds();
        _groups.Clear();
    }

    protected void CheckVisibility()
    {
        foreach (var group in _groups.Values)
        {
            // The separator tile is the first child, so more than one child means at least one
            // row. A group with only its separator, or with nothing, is hidden.
            group.Visible = group.ChildCount > 1;
        }
    }

    protected DetailTilesGroupContainer GetGroup(StatisticGroupType groupType)
    {
        DetailTilesGroupContainer group;
        // The first request for a type creates its container and appends it to the scroll, so
        // groups appear in order of first use, not enum order.
        if (!_groups.TryGetValue(groupType, out group))
        {
            group = StatisticsHelper.CreateDetailTilesGroupContainer();
            _groups.Add(groupType, group);
            _scroll.AddChild(group);
        }

        return group;
    }

    protected void CreateSeparatorTile(StatisticGroupType groupType, string caption)
    {
        // A separator tile passes empty value and level texts and no mark or red flag.
        GetGroup(groupType).AddChild(IoCSetup.Resolve<DetailStatisticsTile>(DetailStatisticsTile.SEPARATOR, caption, string.Empty, string.Empty, false, false));
    }

    protected void CreateItemTile(StatisticGroupType groupType, string caption, string value, bool isMark, bool isRed = false)
    {
        // The tile kind constant picks the row layout; item rows have an empty level text.
        GetGroup(groupType).AddChild(IoCSetup.Resolve<DetailStatisticsTile>(DetailStatisticsTile.ITEM, caption, value, string.Empty, isMark, isRed));
    }

    /// <summary>A row with the kept statistic's value (0 when the reply lacks it).</summary>
    protected void CreateItemTile(StatisticGroupType groupType, StatisticType statisticType, string caption)
    {
        CreateItemTile(groupType, caption, Helper.FormatNumberWithSeparator(GetStatisticValue(statisticType)), false);
    }

    protected void CreateBuildingTile(StatisticGroupType groupType, string caption, string gain, string level, bool isMark)
    {
        // Building rows fill the level text that item rows leave empty, and are never red.
        GetGroup(groupType).AddChild(IoCSetup.Resolve<DetailStatisticsTile>(DetailStatisticsTile.BUILDING, caption, gain, level, isMark, false));
    }

    protected void CreateLineSeparator(StatisticGroupType groupType)
    {
        // The helper gets both the group and the scroll, so the line is built for this group
        // within the scroll.
        StatisticsHelper.CreateLineSeparator(GetGroup(groupType), _scroll);
    }

    protected void CreateGroupSpacing(StatisticGroupType groupType, int height)
    {
        StatisticsHelper.CreateGroupSpacing(GetGroup(groupType), _scroll, height);
    }

    /// <summary>A line before each row but the first of a group.</summary>
    protected void DrawSeparatorLine(StatisticGroupType groupType, ref bool topSeparator)
    {
        // The caller starts with false. The first call only sets the flag; every later call draws
        // a line first. For three rows this gives lines before rows two and three.
        if (topSeparator)
        {
            CreateLineSeparator(groupType);
        }

        topSeparator = true;
    }

    protected double GetStatisticValue(StatisticType statisticType)
    {
        double result;
        // Returns 0 when no statistics were given or the type is missing, so callers never have to
        // handle a missing value.
        if (Statistic == null || !Statistic.Statistics.TryGetValue(statisticType, out result))
        {
            return 0;
        }

        return result;
    }
}
