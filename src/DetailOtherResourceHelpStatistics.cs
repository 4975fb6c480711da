/* The help-with-resources page of the older town statistics: transports sent to and received from
 * other players, per resource. */
using Braredex.Vikings.Server.API;

public class DetailOtherResourceHelpStatistics : DetailStatistics
{
    protected override void FillStatistics()
    {
        base.FillStatistics();
        var texts = Language.Stronghold_Statistics_HelpByResources_Screen;
        // Sent amounts go to the Common group, which is used first and so comes first in the
        // scroll.
        CreateSeparatorTile(StatisticGroupType.Common, texts.SentToOtherPlayers);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementAndTransportResourceFood, texts.Food);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementAndTransportResourceWood, texts.Wood);
        // The Gold statistic types are shown with the Metal caption on both the sent and the
        // received side.
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementAndTransportResourceGold, texts.Metal);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementAndTransportResourceStone, texts.Stone);
        CreateItemTile(StatisticGroupType.Common, StatisticType.ReinforcementAndTransportResourceSilver, texts.Silver);
        // Received amounts get a second container with its own separator, so the two lists are
        // shown and hidden separately.
        CreateSeparatorTile(StatisticGroupType.ResourcesCommon, texts.ReceivedFromOtherPlayers);
        CreateItemTile(StatisticGroupType.ResourcesCommon, StatisticType.ReinforcementAndTransportReceivedResourceFood, texts.Food);
        CreateItemTile(StatisticGroupType.ResourcesCommon, StatisticType.ReinforcementAndTransportReceivedResourceWood, texts.Wood);
        CreateItemTile(StatisticGroupType.ResourcesCommon, StatisticType.ReinforcementAndTransportReceivedResourceGold, texts.Metal);
        CreateItemTile(StatisticGroupType.ResourcesCommon, StatisticType.ReinforcementAndTransportReceivedResourceStone, texts.Stone);
        CreateItemTile(StatisticGroupType.ResourcesCommon, StatisticType.ReinforcementAndTransportReceivedResourceSilver, texts.Silver);
        // Each group holds five rows besides its separator, so both stay visible.
        CheckVisibility();
    }
}
