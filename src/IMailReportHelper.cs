/*
 * Builds report mail parts on a scroll and gives the unit count per line.
 */
using Braredex.Vikings.Server.API.Dictionary;
using System;

public interface IMailReportHelper
{
    void AddReportMailImage(Scroll scroll);

    int GetUnitCountInLine();

    void AddSpacingBeforeDetails(Scroll scroll);

    void AddTopControl(Scroll scroll);

    void AddCommonBlockSpacing(Scroll scroll);

    /// <summary>
    /// Takes the side, the location type and a factory for empty blocks.
    /// </summary>
    void AddAllianceInfoBlock(bool isAttackerMine, DynamicControl h, LocationType locationType, Func<DynamicControl> createEmptyBlock);
}
