/*
 * Guides the player through building the quest's structure as a chain of one-shot panel handlers.
 * Start enters building mode. The first panel opened must be the buildings store, whose matching
 * item becomes the target, and the next panel opened must be that building's panel, whose improve
 * button becomes the target. Any unexpected panel calls Stop, which also leaves building mode.
 */
using System.Collections.Generic;

public class BuildAdvisor : Advisor
{
    public DictionaryInfo.BuildQuest BuildQuest { get; set; }

    public override void Start()
    {
        base.Start();

        // If building mode cannot start, an alert is shown and the advisor ends before any panel
        // handler is attached.
        if (!CoreBase.Game.BuildingManager.StartBuildingMode(BuildQuest.BuildingId, true))
        {
            PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoSlotsInYourTownToConstructClearSpaceForQuest, PanelManager.Back, Language.Common.Close, null, null, false);
            Stop();

            return;
        }

        PanelOpened += BuildingStoreOpenedHandler;
    }

    public override void Stop()
    {
        base.Stop();

        CoreBase.Game.BuildingManager.StopBuildingMode();
    }

    /// <summary>
    /// Unsubscribes itself first, so it handles only the first panel that opens.
    /// </summary>
    private void BuildingStoreOpenedHandler(DynamicControl panel)
    {
        BuildingsStorePanel buildingStore = panel as BuildingsStorePanel;

        PanelOpened -= BuildingStoreOpenedHandler;

        if (buildingStore == null)
        {
            Stop();

            return;
        }

        TargetWidget = null;

        BuildingStoreContent content = buildingStore.FindChild<BuildingStoreContent>();
        Scroll scroll = content.FindChild<Scroll>();
        List<BuildingsStoreItem> childs = scroll.GetChilds<BuildingsStoreItem>();

        // All items are scanned with no break, so with several matches the last one is targeted;
        // with none, the target stays null.
        foreach (BuildingsStoreItem child in childs)
        {
            if (child.Building.Type == BuildQuest.Building)
            {
                TargetWidget = child.UIWidget;
            }
        }

        PanelClosed += BuildingStorePanelClosedHandler;
        PanelOpened += TargetBuildingPanelOpenedHandler;
    }

    private void BuildingStorePanelClosedHandler(DynamicControl panel)
    {
        PanelClosed -= BuildingStorePanelClosedHandler;

        // Closing the store ends the flow unless the panel now active is a BuildingPanel.
        if (PanelManager.Instance.ActivePanel as BuildingPanel == null)
        {
            Stop();
        }
    }

    private void TargetBuildingPanelOpenedHandler(DynamicControl panel)
    {
        BuildingPanel targetBuilding = panel as BuildingPanel;

        PanelOpened -= TargetBuildingPanelOpenedHandler;

        // The panel must carry a "building" entry of the quest's building type.
        if (targetBuilding == null || targetBuilding.Data.Get<DictionaryInfo.Building>("building") == null || targetBuilding.Data.Get<DictionaryInfo.Building>("building").Type != BuildQuest.Building)
        {
            Stop();
            return;
        }

        BuildingContent content = targetBuilding.FindChild<BuildingContent>();
        CommonBuildingContent commonContent = content.FindChild<CommonBuildingContent>();

        Scroll scroll = commonContent.FindChild<Scroll>();
        BuildingImproveBlock improveBlock = scroll.FindChild<BuildingImproveBlock>();

        if (improveBlock == null || improveBlock.Visible == false)
        {
            Stop();
            return;
        }

        UIWidget improveButtonWidget = improveBlock.ImproveButtonGameObject.GetComponent<UIWidget>();
        UIButton improveButton = improveButtonWidget.GetComponentInChildren<UIButton>();
        UIWidget improveButtonButtonWidget = improveButton.GetComponent<UIWidget>();

        TargetWidget = improveButtonButtonWidget;

        PanelOpened += OtherPanelOpened;
        PanelClosed += BuildingPanelClosedHandler;
    }

    /// <summary>
    /// A store panel closing is ignored; any other close ends the flow.
    /// </summary>
    private void BuildingPanelClosedHandler(DynamicControl panel)
    {
        if (panel as BuildingsStorePanel != null)
        {
            return;
        }

        PanelClosed -= BuildingPanelClosedHandler;
        PanelOpened -= OtherPanelOpened;

        Stop();
    }

    /// <summary>
    /// Once the improve button is targeted, any further panel opening ends the flow.
    /// </summary>
    private void OtherPanelOpened(DynamicControl panel)
    {
        PanelClosed -= BuildingPanelClosedHandler;
        PanelOpened -= OtherPanelOpened;

        Stop();
    }
}
