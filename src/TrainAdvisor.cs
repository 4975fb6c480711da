/*
 * Leads the player to train one chosen unit in the barracks. The path goes from the barracks
 * building to a tab of its panel, then the unit's list item, and finally the train button in the
 * unit panel that opens next. Each step's handler unsubscribes itself, looks up the next widget in
 * the panel just shown and subscribes the next handler, so the steps only work in that order.
 * Panel open and close handlers are swapped between steps, so the barracks panel giving way to the
 * matching unit panel is allowed. Any other panel, a view change, or a building or unit change
 * calls Stop.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class TrainAdvisor : Advisor
{
    /// <summary>
    /// The unit to train; it is compared with each list item's Unit.Id and with the opened unit
    /// panel's unitId.
    /// </summary>
    public UnitId Unit;

    private TabControl _unitsTabControl;

    public override void Start()
    {
        base.Start();
        BuildingView barracks =
            CityView_v2.Instance.GetBuildingViewByType(DictionaryInfo.BuildingType.Barracks, int.MaxValue);
        if (barracks == null)
        {
            Stop();
            return;
        }
        // When the placement is shown, an open panel other than the barracks stops the advice, an
        // open barracks panel leaves the target empty, and otherwise the barracks building is
        // highlighted.
        CityView_v2.Instance.TutorialShowPlacement(barracks.Building.PlacementId, () =>
        {
            if (PanelManager.Instance.IsAnyPanelVisible)
            {
                BuildingPanel visiblePanel = PanelManager.Instance.ActivePanel as BuildingPanel;
                if (visiblePanel == null ||
                    visiblePanel.GetBuildingType() != DictionaryInfo.BuildingType.Barracks)
                {
                    Stop();
                    return;
                }
            }
            else
            {
                TargetView = barracks;
            }
        });

        ViewChanged += ViewSwitchedHandler;
        PanelOpened += BarracksOpenedHandler;
    }

    private void BarracksOpenedHandler(DynamicControl panel)
    {
        BuildingPanel buildingPanel = panel as BuildingPanel;
        PanelOpened -= BarracksOpenedHandler;

        if (buildingPanel == null ||
            buildingPanel.GetBuildingType() != DictionaryInfo.BuildingType.Barracks)
        {
            Stop();
            return;
        }

        TargetView = null;
        BuildingContent buildingConentCompound = buildingPanel.FindChild<BuildingContent>();
        TabControl tabControl = buildingConentCompound.FindChild<TabControl>();

        // If the unit list is already present under the tab control, the guidance stops here
        // rather than waiting for a tab change.
        BarrackUnitListContent barrack = tabControl.FindChild<BarrackUnitListContent>();
        if (barrack != null)
        {
            Stop();
            return;
        }

        // Hooked before the tab at index 1 is targeted, so clicking it runs the unit list step.
        tabControl.Changed += UnitsTabOpenedHanlder;
        _unitsTabControl = tabControl;
        TabButton tabButton = tabControl.GetTabButton(1);
        TargetWidget = tabButton.UIWidget;

        if (TargetWidget == null)
        {
            Stop();
            return;
        }

        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.transform.parent = Ngui.gui.InputBlockerPanel.Arrow.transform;
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.transform.localPosition = Vector3.zero;
        // Consecutive depths from _cachedDepth: with _cachedDepth 10 and two arrow widgets, they
        // get 10 and 11.
        int arrowSpriteDepth = _cachedDepth;
        foreach (UIWidget arrowWidget in Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.GetComponentsInChildren<UIWidget>())
        {
            arrowWidget.depth = arrowSpriteDepth;
            arrowSpriteDepth++;
        }
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);

        BuildingManagerChanged += BuildingManagerChangedHandler;
        BuildQueueChanged += BuildQueueChangedHandler;
        PanelOpened += OtherPanelOpenedHandler;
        PanelClosed += BarracksClosedHandler;
    }

    private void BuildQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        // Each of these handlers removes itself before calling Stop, so a later event of the same
        // kind no longer reaches it.
        BuildQueueChanged -= BuildQueueChangedHandler;
        Stop();
    }

    private void BuildingManagerChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        BuildingManagerChanged -= BuildingManagerChangedHandler;
        Stop();
    }

    private void OtherPanelOpenedHandler(DynamicControl panel)
    {
        PanelOpened -= OtherPanelOpenedHandler;
        Stop();
    }

    private void BarracksClosedHandler(DynamicControl panel)
    {
        // Choosing a unit replaces the barracks panel with a unit panel. When a building panel
        // closes while a UnitPanel is already active, the guidance keeps going; any other building
        // panel close stops it.
        if (panel is BuildingPanel && !(PanelManager.Instance.ActivePanel is UnitPanel))
        {
            Stop();
        }
    }

    private void UnitsTabOpenedHanlder()
    {
        BuildingPanel buildingPanel =
            PanelManager.Instance.ActivePanel as BuildingPanel;
        if (buildingPanel == null ||
            buildingPanel.GetBuildingType() != DictionaryInfo.BuildingType.Barracks)
        {
            Stop();
            return;
        }
        BuildingContent buildingConentCompound = buildingPanel.FindChild<BuildingContent>();
        TabControl tabControl = buildingConentCompound.FindChild<TabControl>();
        tabControl.Changed -= UnitsTabOpenedHanlder;

        BarrackUnitListContent compound = tabControl.FindChild<BarrackUnitListContent>();
        if (compound == null)
        {
            Stop();
            return;
        }

        Scroll scroll = compound.FindChild<Scroll>();
        List<BarrackUnitListItem> items = scroll.GetChilds<BarrackUnitListItem>();
        // The input blocker's TargetObject is cleared before the list item is chosen.
        Ngui.gui.InputBlockerPanel.TargetObject = null;

        foreach (BarrackUnitListItem item in items)
        {
            // The first item whose unit id equals Unit becomes the target.
            if (item.Unit.Id == Unit)
            {
                TargetWidget = item.UIWidget;
                break;
            }
        }

        if (TargetWidget == null)
        {
            Stop();
            return;
        }

        boundingScroll = scroll;
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);
        // The next panel is now expected to be the unit panel, so the stop-on-any-panel handler is
        // swapped for UnitPanelOpenedHandler.
        PanelOpened -= OtherPanelOpenedHandler;
        PanelOpened += UnitPanelOpenedHandler;
    }

    private void UnitPanelOpenedHandler(DynamicControl panel)
    {
        UnitPanel unitPanel = panel as UnitPanel;
        PanelOpened -= UnitPanelOpenedHandler;
        // The stop-on-any-panel handler is restored at once, so any panel opened after the unit
        // panel ends the guidance. boundingScroll is cleared before the checks below can stop
        // early.
        PanelOpened += OtherPanelOpenedHandler;
        boundingScroll = null;

        // A panel for another unit, or one that is not a unit panel at all, stops the guidance.
        if (unitPanel == null || unitPanel.unitId != Unit)
        {
            Stop();
            return;
        }

        // The barracks close handler is replaced, so from now on only the unit panel closing ends
        // the guidance.
        PanelClosed -= BarracksClosedHandler;
        PanelClosed += UnitPanelClosedHandler;

        CommonUnitContent compound = unitPanel.FindChild<CommonUnitContent>();
        Scroll scroll = compound.FindChild<Scroll>();
        boundingScroll = scroll;

        BarrackTrainBlock trainBlock = scroll.FindChild<BarrackTrainBlock>();

        if (trainBlock == null || !trainBlock.Visible)
        {
            Stop();
            return;
        }

        // The target is the UIButton widget found under the train block's ImproveButtonGameObject.
        UIWidget trainBtnWidget = trainBlock.ImproveButtonGameObject.GetComponent<UIWidget>();
        UIButton trainBtn = trainBtnWidget.GetComponentInChildren<UIButton>();
        UIWidget trainBtnUIWidget = trainBtn.GetComponent<UIWidget>();
        TargetWidget = trainBtnUIWidget;

        if (TargetWidget == null)
        {
            Stop();
            return;
        }

        isForceArrowDirection = true;
        ArrowDirection = new Vector3(0f, 0f, 180f);

        // After this, any unit change or unit queue change ends the guidance.
        UnitsManagerChanged += UnitsManagerChangedHandler;
        UnitsQueueChanged += UnitsQueueChangedHandler;
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);
    }

    private void UnitsManagerChangedHandler(UpdateTypes type, int cityId, List<UnitId> list)
    {
        Stop();
    }

    private void UnitsQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        Stop();
    }

    private void UnitPanelClosedHandler(DynamicControl panel)
    {
        if (panel is UnitPanel)
        {
            Stop();
        }
    }

    private void ViewSwitchedHandler()
    {
        Stop();
    }

    public override void Stop()
    {
        if (_unitsTabControl != null)
        {
            _unitsTabControl.Changed -= UnitsTabOpenedHanlder;
            _unitsTabControl = null;
        }
        base.Stop();
    }
}
