/*
 * The details of one march (PanelData "march"): the march's details control inside a background,
 * under the caption of one's own or an enemy troop. The concrete panel builds the background and
 * its bottom border.
 */
using Data;

public abstract class CommandCenterMarchDetailPanel : CaptionPanel
{
    protected DynamicControl _background;

    protected CommandCenterMarchDetailPanel()
    {
    }

    protected abstract void CreateBackgrond();

    protected abstract void AddBottomBorder();

    protected override void CreateControls()
    {
        base.CreateControls();

        var march = Data.Get<MarchBaseData>("march");
        Caption = march is ForeignMarchData
            ? Language.CommandCenter_MarchMoreDetailed_Screen.TroopOfEnemy
            : Language.CommandCenter_MarchMoreDetailed_Screen.Troop;

        CreateBackgrond();
        _background.AddChild(IoCSetup.Resolve<CommandCenterMarchDetails>(march));
        AddBottomBorder();
    }

    public override void Clean()
    {
        _background = null;
        base.Clean();
    }
}
