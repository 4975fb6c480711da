/*
 * The details of one march (PanelData "march"): the march's details control inside a background.
 * The concrete panel builds the background and its bottom border. The panel goes back when the
 * march leaves the queue.
 */
using System.Collections.Generic;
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

        Caption = Language.CommandCenter_MarchMoreDetailed_Screen.Troop;

        var march = Data.Get<MarchBaseData>("march");

        CreateBackgrond();
        _background.AddChild(IoCSetup.Resolve<CommandCenterMarchDetails>(march));
        AddBottomBorder();

        CoreBase.Game.MarchManager.QueueChanged += MarchQueueChangedHandler;
    }

    public override void Clean()
    {
        CoreBase.Game.MarchManager.QueueChanged -= MarchQueueChangedHandler;
        _background = null;
        base.Clean();
    }

    private void MarchQueueChangedHandler(UpdateTypes type, int cityId, List<string> keys)
    {
        if (type != UpdateTypes.Remove || cityId != Data.CityId)
            return;

        var march = Data.Get<MarchBaseData>("march");
        if (march != null && keys.Contains(march.TimerKey))
            PanelManager.Back();
    }
}
