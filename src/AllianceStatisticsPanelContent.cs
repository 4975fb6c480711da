/*
 * Requests one alliance's statistics and lists them in a scroll, one AllianceStatisticItem per
 * entry. CreateControls builds the layout, subscribes to the Statistics event and sends the
 * request. The handler unsubscribes, derives the WinRate value, adds the alternating lines, and
 * shows a message when there are no entries. Virtual hooks for the border and spacing let
 * subclasses change the framing.
 */
using Data;
using Braredex.Vikings.Server.API;
using Data;

public class AllianceStatisticsPanelContent : DynamicControl
{
    private readonly int _allianceId;

    protected Scroll Scroll;

    public AllianceStatisticsPanelContent(int allianceId, bool useBackground)
        : base(useBackground ? "EmptyControlWithBackground" : null)
    {
        _allianceId = allianceId;
    }

    public override void Clean()
    {
        base.Clean();
        CoreBase.Server.Alliance.Statistics -= StatisticsHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        IsFlexibleHeight = IsFlexibleWidth = true;

        TopBorder();

        AddTopSpacing();

        Scroll = new Scroll();
        AddChild(Scroll);

        Update();

        CoreBase.Server.Alliance.Statistics += StatisticsHandler;
        CoreBase.Server.Alliance.RequestAllianceStatistics(_allianceId);
    }

    protected virtual void TopBorder()
    {

    }

    void StatisticsHandler(AllianceStatisticsData allianceStatistics)
    {
        // A one-shot handler. Later Statistics events are ignored, and Clean unsubscribes as well
        // in case no reply arrives.
        CoreBase.Server.Alliance.Statistics -= StatisticsHandler;

        AllianceStatisticsData stats = allianceStatistics;

        int i = 0;

        AddScrollSpacing(true);

        foreach (var item in stats.Statistics)
        {
            const AllianceStatisticsType winRateType = AllianceStatisticsType.WinRate;

            double value = item.Value;

            // WinRate is replaced by PlunderTotal divided by FightsWon, or 0 when either of them
            // is zero, which avoids dividing by zero. For example, 3000 and 12 give 250.
            if (item.Key == winRateType)
                value = (stats.Statistics[AllianceStatisticsType.PlunderTotal] != 0 &&
                         stats.Statistics[AllianceStatisticsType.FightsWon] != 0)
                    ? stats.Statistics[AllianceStatisticsType.PlunderTotal] /
                      stats.Statistics[AllianceStatisticsType.FightsWon]
                    : 0;

            // The WinRate line is marked as a rate so that it is not floored. Only the first line
            // is created with withBack set.
            AllianceStatisticItem allianceStatisticItem = IoCSetup.Resolve<AllianceStatisticItem>(item.Key, value,
                item.Key == winRateType, i == 0);
            // Odd-numbered lines (1, 3, 5 and so on) are drawn light, which alternates the shading
            // starting from a dark first line.
            allianceStatisticItem.IsLightLine = (i % 2) > 0;

            // The first line is told how many lines follow it. With 8 entries it receives 7.
            if (i == 0)
                allianceStatisticItem.BackgroundHeightIncrease(stats.Statistics.Count - 1);

            Scroll.AddChild(allianceStatisticItem);

            i++;
        }

        AddScrollSpacing(false);
        
        // No entries were received. The empty scroll is cleaned and a message fills the space
        // instead.
        if (i == 0)
        {
            Scroll.Clean();
            DynamicControl message = AddChild(new MessageBlock(Language.AnotherAlliance_Information_Dialog.StatisticsIsAbsent));
            message.IsFlexibleHeight = true;
        }

        AddBottomSpacing();
        Update();
    }

    /// <summary>
    /// Does nothing in this class. It is called with true before the lines are added and with false
    /// after them.
    /// </summary>
    protected virtual void AddScrollSpacing(bool small)
    {

    }

    protected virtual void AddTopSpacing()
    {
        AddChild(new VBorderSpacingControl(16));
    }

    protected virtual void AddBottomSpacing()
    {
        AddChild(new VBorderSpacingControl(16));
    }
}
