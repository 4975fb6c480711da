/*
 * Leads the player step by step to start one chosen research in the academy. The path goes from
 * the academy building to a tab of its panel, then the research class list item, the research in
 * the tree, and finally the improve button. Each step is a handler that unsubscribes itself, finds
 * the next widget inside the panel just shown, assigns it to TargetWidget and subscribes the next
 * handler, so the steps must happen in this order. Stop is called whenever a step cannot find its
 * widget, and on events such as a view change, another panel opening, a back press, or a build or
 * research queue change.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ResearchAdvisor : Advisor
{
    /// <summary>
    /// The research to lead to: its Class picks the list item and its Type picks the entry in the
    /// tree.
    /// </summary>
    public DictionaryInfo.Research Research;
    /// <summary>
    /// The item content whose Cleaned event is subscribed in the last step, kept so the handler can
    /// unsubscribe from it again.
    /// </summary>
    private DynamicControl _cleanableItem;
    private TabControl _tabControl;

    public override void Start()
    {
        base.Start();
        BuildingView academy =
            CityView_v2.Instance.GetBuildingViewByType(DictionaryInfo.BuildingType.Academy, int.MaxValue);
        // Without an academy in the city there is nothing to point at, so the advisor stops at
        // once.
        if (academy == null)
        {
            Stop();
            return;
        }
        // The callback runs once the academy placement is shown. If a panel other than the
        // academy's is open the advice stops; if the academy panel is already open nothing is
        // targeted; otherwise the academy building itself is highlighted.
        CityView_v2.Instance.TutorialShowPlacement(academy.Building.PlacementId, () =>
        {
            if (PanelManager.Instance.IsAnyPanelVisible)
            {
                BuildingPanel visiblePanel = PanelManager.Instance.ActivePanel as BuildingPanel;
                if (visiblePanel == null ||
                    visiblePanel.GetBuildingType() != DictionaryInfo.BuildingType.Academy)
                {
                    Stop();
                    return;
                }
            }
            else
            {
                TargetView = academy;
            }
        });
        ViewChanged += ViewSwitchedHandler;
        // Only the first panel opened counts, because the handler removes itself, so the academy
        // must be the next panel the player opens.
        PanelOpened += OraculOpenedHandler;
    }

    private void OraculOpenedHandler(DynamicControl panel)
    {
        BuildingPanel buildingPanel = panel as BuildingPanel;
        PanelOpened -= OraculOpenedHandler;

        if (buildingPanel == null ||
            buildingPanel.GetBuildingType() != DictionaryInfo.BuildingType.Academy)
        {
            Stop();
            return;
        }

        // Clears the building highlight so the arrow can move to the tab button inside the panel.
        TargetView = null;
        BuildingContent buildingConentCompound = buildingPanel.FindChild<BuildingContent>();
        TabControl tabControl = buildingConentCompound.FindChild<TabControl>();
        // Hooked before the tab at index 1 is targeted, so the player's click on that tab runs the
        // class list step.
        tabControl.Changed += ResearchClassesTabOpenedHanlder;
        _tabControl = tabControl;
        TabButton tabButton = tabControl.GetTabButton(1);
        TargetWidget = tabButton.UIWidget;

        if (TargetWidget == null)
        {
            UnhookTabControl();
            Stop();
            return;
        }

        // Reparents the arrow sprite under the arrow object at its origin, then gives its widgets
        // consecutive depths from _cachedDepth. For example, three widgets with _cachedDepth 40
        // get depths 40, 41 and 42, keeping their order.
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.transform.parent = Ngui.gui.InputBlockerPanel.Arrow.transform;
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.transform.localPosition = Vector3.zero;
        int arrowSpriteDepth = _cachedDepth;
        foreach (UIWidget arrowWidget in Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.GetComponentsInChildren<UIWidget>())
        {
            arrowWidget.depth = arrowSpriteDepth;
            arrowSpriteDepth++;
        }
        // Switching the arrow off and on runs the OnDisable and OnEnable of its components again
        // after the target changed.
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);

        // From here on, a building or build queue change, another panel opening, the academy panel
        // closing or a back press all stop the guidance.
        BuildQueueChanged += BuildQueueChangedHandler;
        BuildingManagerChanged += BuildingManagerChangedHandler;
        PanelOpened += AnotherPanelOpenedHandler;
        PanelClosed += OraculClosedHandler;
        BackPressed += BackPressedhandler;
    }

    private void BuildQueueChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UnhookTabControl();
        Stop();
    }

    private void BuildingManagerChangedHandler(UpdateTypes type, int cityId, List<string> list)
    {
        UnhookTabControl();
        Stop();
    }

    private void AnotherPanelOpenedHandler(DynamicControl panel)
    {
        UnhookTabControl();
        Stop();
    }

    private void OraculClosedHandler(DynamicControl panel)
    {
        // Only a building panel closing counts; closing any other kind of panel leaves the
        // guidance running.
        if (panel is BuildingPanel)
        {
            PanelClosed -= OraculClosedHandler;
            UnhookTabControl();
            Stop();
        }
    }

    private void ResearchClassesTabOpenedHanlder()
    {
        BuildingPanel buildingPanel =
            PanelManager.Instance.ActivePanel as BuildingPanel;
        // The tab change event carries no panel, so the active panel is checked again here.
        if (buildingPanel == null ||
            buildingPanel.GetBuildingType() != DictionaryInfo.BuildingType.Academy)
        {
            UnhookTabControl();
            Stop();
            return;
        }
        BuildingContent buildingConentCompound = buildingPanel.FindChild<BuildingContent>();
        TabControl tabControl = buildingConentCompound.FindChild<TabControl>();
        tabControl.Changed -= ResearchClassesTabOpenedHanlder;

        ResearchContent compound = tabControl.FindChild<ResearchContent>();
        ResearchClassListContent classList = compound.FindChild<ResearchClassListContent>();
        Scroll scroll = classList.FindChild<Scroll>();
        List<ResearchClassListItem> items = scroll.GetChilds<ResearchClassListItem>();

        // The first list item whose Class equals the research's class becomes the target.
        TargetWidget = null;
        foreach (ResearchClassListItem item in items)
        {
            if (item.Class == Research.Class)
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

        // The scroll holding the item is recorded as boundingScroll, and selecting a class then
        // moves on to the tree step.
        boundingScroll = scroll;
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);
        compound.ClassSelected += FocusOnResearchItemInTree;
    }

    private void FocusOnResearchItemInTree(ResearchTreeContent treeContent)
    {
        // Clearing the target first means that, if no tree entry matches Research.Type, the check
        // below stops the advice.
        TargetWidget = null;
        ResearchContent content = treeContent.Parent as ResearchContent;
        content.ClassSelected -= FocusOnResearchItemInTree;
        ResearchTreeItem treeItem = treeContent.FindChild<ResearchTreeItem>();
        // Each ResearchContextBinding under the tree item carries a ResearchType; the first one
        // equal to Research.Type gives the widget to target.
        ResearchContextBinding[] items = treeItem.UIWidget.GetComponentsInChildren<ResearchContextBinding>();

        foreach (ResearchContextBinding researchContextBinding in items)
        {
            if (researchContextBinding.ResearchType == Research.Type)
            {
                TargetWidget = researchContextBinding.GetComponent<UIWidget>();
                break;
            }
        }

        if (TargetWidget == null)
        {
            Stop();
            return;
        }

        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);
        content.ResearchSelected += FocusOnStartBtnInResearchItemPanel;
    }

    private void FocusOnStartBtnInResearchItemPanel(ResearchItemContent itemContent)
    {
        TargetWidget = null;
        ResearchContent content = itemContent.Parent as ResearchContent;
        content.ResearchSelected -= FocusOnStartBtnInResearchItemPanel;
        Scroll scroll = itemContent.FindChild<Scroll>();
        // Remembered so ResearchItemContentCleanedHandler can unsubscribe; if this item content is
        // cleaned, the guidance stops.
        _cleanableItem = itemContent;
        itemContent.Cleaned += ResearchItemContentCleanedHandler;

        boundingScroll = scroll;
        ResearchImproveBlock researchImproveBlock = scroll.FindChild<ResearchImproveBlock>();

        // A missing or hidden improve block leaves no button to point at, so the advice stops.
        if (researchImproveBlock == null || !researchImproveBlock.Visible)
        {
            Stop();
            return;
        }

        // The target is the widget of the UIButton found under the improve button object, not that
        // object's own widget.
        UIWidget increaseBtnWidget = researchImproveBlock.ImproveButtonGameObject.GetComponent<UIWidget>();
        UIButton increaseBtn = increaseBtnWidget.GetComponentInChildren<UIButton>();
        UIWidget increaseBtnUIWidget = increaseBtn.GetComponent<UIWidget>();
        TargetWidget = increaseBtnUIWidget;

        if (TargetWidget == null)
        {
            Stop();
            return;
        }

        // Fixes the arrow at a rotation of 180 degrees around the z axis for this button.
        isForceArrowDirection = true;
        ArrowDirection = new Vector3(0f, 0f, 180f);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);

        // After this, any research queue change or research change ends the guidance.
        ResearchQueueChanged += StopAdvisor;
        ResearchChanged += ResearchChangedHandler;
    }

    private void ResearchItemContentCleanedHandler()
    {
        if (_cleanableItem != null)
        {
            _cleanableItem.Cleaned -= ResearchItemContentCleanedHandler;
        }

        Stop();
    }

    private void StopAdvisor(UpdateTypes v1, List<string> v2)
    {
        Stop();
    }

    private void ResearchChangedHandler(UpdateTypes v1, List<ResearchType> v2)
    {
        Stop();
    }

    private void ViewSwitchedHandler()
    {
        UnhookTabControl();
        Stop();
    }

    private void UnhookTabControl()
    {
        if (_tabControl != null)
        {
            _tabControl.Changed -= ResearchClassesTabOpenedHanlder;
        }
    }

    private void BackPressedhandler()
    {
        UnhookTabControl();
        Stop();
    }
}
