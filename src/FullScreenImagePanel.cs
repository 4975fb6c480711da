/*
 * Captions the panel with the localized name of the unit in "unitId" data, when found, and shows
 * that unit's skin full screen.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class FullScreenImagePanel : CaptionPanel
{
    protected override void CreateControls()
    {
        base.CreateControls();
        UnitId unitId = Data.Get<UnitId>("unitId");
        DictionaryInfo.Unit unit = CoreBase.Game.Dictionary.Units[unitId];

        if (unit != null)
            Caption = Language.Units.Name[(int) unitId];
        AddChild(new UnitFullscreenContent(DataHelper.GetUnitSkin(unit)));
    }
}
