/*
 * Speedup panel for a march, looked up by city and queue key. AddSpeedupBlock builds the speedup
 * block along with two hidden alternative views: a resource-collecting notice with an information
 * button, and a fight notice. It hooks the block's DirectionEvent so that the march direction
 * decides which of the three views is visible. The information button opens the city's
 * CommandCenter building panel, and march success events refresh the scroll.
 */
using Braredex.Vikings.Server.API;
using UnityEngine;

public class MarchSpeedupPanel : SpeedupPanel
{
    /// <summary>
    /// Both views are assigned only in AddSpeedupBlock, and DirectionEventHandler sets their
    /// Visible flags directly.
    /// </summary>
    private DynamicControl _mining;
    private DynamicControl _fighting;
    
    protected override float RemainingTime
    {
        get
        {
            var march = DataHelper.GetMarchData(Data.CityId, Data.QueueKey);
            return march != null ? march.RemainingTime : 0f;
        }
    }
    
    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Server.March.SuccessSpeedUp += MarchSuccessSpeedUp;
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Server.March.SuccessSpeedUp -= MarchSuccessSpeedUp;
    }

    private void MarchSuccessSpeedUp(UpdateTypes type, Data.MarchEventData data)
    {
        UpdateScroll();
    }
    
    protected override SpeedupBlock AddSpeedupBlock()
    {
        _isMarch = true;
        // These controls are created before the block and its DirectionEvent subscription, so they
        // exist whenever the handler runs.
        CreateMiningControl();
        CreateFightingControl();
        var block = new MarchSpeedupBlock();
        block.DirectionEvent += DirectionEventHandler;
        _background.AddChild(block);

        return block;
    }

    private void CreateMiningControl()
    {
        _mining = new BackgroundControl();
        _mining.Visible = false;
        AddChild(_mining);

        var layout = _mining.AddChild(IoCSetup.Resolve<VerticalLayout>());
        // Two localized lines are joined with a newline, and the attached button is labelled with
        // the common Information text.
        var captureLocationText = new TextWithOrnamentAndButton(Language.SpeedUpProcess_Dialog.YourTroopCapturedLocation + "\n" + Language.SpeedUpProcess_Dialog.CollectingResourcesInProgress, Language.Common.Information);
        captureLocationText.Clicked += InformationButtonClickHandler;
        layout.AddChild(captureLocationText);
    }

    private void CreateFightingControl()
    {
        _fighting = new BackgroundControl();
        _fighting.Visible = false;
        AddChild(_fighting);

        var layout = _fighting.AddChild(IoCSetup.Resolve<VerticalLayout>());
        var text = new TextWithOrnament(Language.InvadersReport_Dialog.HeroFigthWithInvaders, "[dca563]", "Common/TextWithOrnament30Font");
        layout.AddChild(text);
    }
    
    protected override void UseClickHandler(BaseItem.UseItemData data)
    {
        // The sound plays before the request is sent.
        SoundManager.Instance.PlaySoundByName("acceleration", string.Empty);
        // No item count is passed, so the request covers a single use.
        CoreBase.Server.March.Speedup(Data.CityId, Data.QueueKey, data.Item.Id, data.Money);
        data.Result = true;
    }
    
    private void DirectionEventHandler(MarchDirection direction)
    {
        // Resource-bound marches show the normal speedup background, honor raid marches show the
        // collecting notice, and InvadersHome shows the fight notice. Any other direction leaves
        // the current visibility unchanged.
        switch (direction)
        {
            case MarchDirection.InvadersToResources:
            case MarchDirection.WarbandToResources:
                _background.Visible = true;
                _mining.Visible = _fighting.Visible = false;
                break;

            case MarchDirection.InvadersToHonorRaid:
            case MarchDirection.WarbandToHonorRaid:
                _background.Visible = _fighting.Visible = false;
                _mining.Visible = true;
                break;
            
            case MarchDirection.InvadersHome:
                _background.Visible = _mining.Visible = false;
                _fighting.Visible = true;
                break;
        }
    }

    private void InformationButtonClickHandler()
    {
        // The CommandCenter is looked up in the panel's city, not the user's current one.
        var building = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.CommandCenter, Data.CityId);
        
        if (building == null)
        {
            // With no CommandCenter the click only logs a warning and leaves the panel as it is.
            CoreBase.LogWarning("No CommandCenter found");
            return;
        }

        PanelManager.OpenBuildingPanel(building, 3);
    }
}
