/*
 * Reads unitId from panel data and, when it is non-zero, sets the caption from the localized unit
 * names and adds the unit content from the container.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class UnitPanel : CaptionPanel
{
    public UnitId unitId;
    protected override void CreateControls()
    {
        base.CreateControls();

        unitId = Data.Get<UnitId>("unitId");

        // A zero id leaves the panel with no caption or content.
        if (unitId == 0)
            return;

        Caption = Language.Units.Name[(int)unitId];
        AddChild(IoCSetup.Resolve<CommonUnitContent>());
    }
}
