/*
 * Points the player to upgrading one building type by a single level, from one below the quest
 * level up to the quest level. Start finds a view of that building and shows its placement, then
 * waits for its panel, which is accepted only when its level is exactly the quest level minus one.
 * ShowAdvisorForPanel then targets the improve button; when that block is hidden, it shows a
 * dialog first and targets the first requirement's button instead. A view switch, a tab change, a
 * building or build-queue change, or closing the panel ends the advisor through Stop.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class BuildingMultiUpgradeAdvisor : Advisor
{
    public DictionaryInfo.MultiUpgrade BuildingMultiUpgradeQuest { get; set; }

    /// <summary>
    /// Building type looked up from the quest's building id in Start; every panel check compares
    /// against it.
    /// </summary>
    private DictionaryInfo.BuildingType _buildingType;

    /// <summary>
    /// Tab control hooked by ShowAdvisorForPanel when the panel's common content sits under tabs;
    /// kept so the handler can be detached later.
    /// </summary>
    private TabControl _tabControl;

    public override void Start()
    {
        base.Start();

        _buildingType = CoreBase.Game.Dictionary.Buildings[BuildingMultiUpgradeQuest.BuildingId].Type;

        Debug.Log(_buildingType);

        var bv = CityView_v2.Instance.GetBuildingViewByType(_buildingType, BuildingMultiUpgradeQuest.BuildingLevel);

        if (bv == null)
        {
            Stop();

            return;
        }

        // The callback checks the state again. If a panel is already open, it must be this type's
        // BuildingPanel at exactly one level below the quest level, otherwise the advisor stops:
        // for a quest level of 5, level 4 passes, 5 fails the >= test and 3 fails the gap test.
        // With no panel open, the building view becomes the target.
        CityView_v2.Instance.TutorialShowPlacement(bv.Building.PlacementId, () =>
        {
            if (PanelManager.Instance.IsAnyPanelVisible)
            {
                var buildingPanel = PanelManager.Instance.ActivePanel as BuildingPanel;

                if (buildingPanel == null
                    || buildingPanel.GetBuildingType() != _buildingType
                    || buildingPanel.BuildingData.Level >= BuildingMultiUpgradeQuest.BuildingLevel ||
                    BuildingMultiUpgradeQuest.BuildingLevel - buildingPanel.BuildingData.Level > 1)
                {
                    Stop();
                    return;
                }
            }
            else
            {

                TargetView = bv;
            }
        });

        ViewChanged += ViewSwitchedHandler;
        PanelOpened += BuildingPanelOpenedHandler;
    }

    /// <summary>
    /// Uses the same level rule as Start's callback; after the first valid panel, this handler is
    /// replaced by NextPanelOpenedHandler.
    /// </summary>
    private void BuildingPanelOpenedHandler(DynamicControl panel)
    {
        BuildingPanel buildingPanel = panel as BuildingPanel;

        if (buildingPanel == null || buildingPanel.GetBuildingType() != _buildingType || buildingPanel.BuildingData.Level >= BuildingMultiUpgradeQuest.BuildingLevel ||
            BuildingMultiUpgradeQuest.BuildingLevel - buildingPanel.BuildingData.Level > 1)
        {
            Stop();
            return;
        }

        PanelOpened -= BuildingPanelOpenedHandler;
        PanelOpened += NextPanelOpenedHandler;

        ShowAdvisorForPanel(panel);
    }

    /// <summary>
    /// Only non-building panels and this type's panels at a wrong level stop the advisor; a
    /// BuildingPanel of another type goes on to ShowAdvisorForPanel.
    /// </summary>
    private void NextPanelOpenedHandler(DynamicControl panel)
    {
        BuildingPanel nextPanel = panel as BuildingPanel;

        if (nextPanel == null || (nextPanel.GetBuildingType() == _buildingType && (nextPanel.BuildingData.Level >= BuildingMultiUpgradeQuest.BuildingLevel || BuildingMultiUpgradeQuest.BuildingLevel - nextPanel.BuildingData.Level > 1)))
        {
            Stop();
            return;
        }
        ShowAdvisorForPanel(panel);
    }

    private void ShowAdvisorForPanel(DynamicControl panel)
    {
        BuildingPanel targetBuilding = panel as BuildingPanel;

        if (targetBuilding == null)
        {
            Stop();

            return;
        }

        // Clearing the building target hands UpdateAdvisor over to the widget target set below.
        TargetView = null;

        BuildingContent content = targetBuilding.FindChild<BuildingContent>();
        CommonBuildingContent commonContent = content.FindChild<CommonBuildingContent>();

        // Some panels put the common content inside a tab control; in that case any tab change
        // ends the advisor through BuildingsTabControlChangedHandler.
        if (commonContent == null)
        {
            TabControl tabControl = content.FindChild<TabControl>();

            tabControl.Changed += BuildingsTabControlChangedHandler;
            _tabControl = tabControl;

            commonContent = tabControl.FindChild<CommonBuildingContent>();
        }

        Scroll scroll = commonContent.FindChild<Scroll>();
        BuildingImproveBlock improveBlock = scroll.FindChild<BuildingImproveBlock>();

        // Without a visible improve block, updates pause while a dialog explains why, with a
        // different message when a progress block is shown. After the player continues, updates
        // resume and the arrow targets the improve button of the first requirement item.
        if (improveBlock == null || improveBlock.Visible == false)
        {
            forceStopUpdate = true;

            string message = Language.Helper.MyJarlToProduceThisActionYouMustFirstFulfillAllAboveRequirements;

            var pb = scroll.FindChild<BuildingProgressBlock>();

            if (pb != null && pb.Visible)
            {
                message = Language.Helper.YouAreCurrentlyCompletingThisQuest;
            }

            TutorialScreenManager.DialogTutorialScreen.Update(message, Language.Common.GoOn, () =>
            {
                forceStopUpdate = false;

                BuildingRequirementsBlock reqBlock = scroll.FindChild<BuildingRequirementsBlock>();
                RequirementBlockItem reqItem = reqBlock.FindChild<RequirementBlockItem>();

                if (reqItem == null)
                {
                    Stop();

                    return;
                }


                UIWidget improveButtonWidget = reqItem.ImproveButtonGameObject.GetComponent<UIWidget>();
                UIButton improveButton = improveButtonWidget.GetComponentInChildren<UIButton>();
                UIWidget improveButtonButtonWidget = improveButton.GetComponent<UIWidget>();
                TargetWidget = improveButtonButtonWidget;

                if (TargetWidget == null)
                {
                    Stop();

                    return;
                }

                Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
                Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);
            });

            TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
        }
        else
        {

            UIWidget improveButtonWidget = improveBlock.ImproveButtonGameObject.GetComponent<UIWidget>();
            UIButton improveButton = improveButtonWidget.GetComponentInChildren<UIButton>();
            UIWidget improveButtonButtonWidget = improveButton.GetComponent<UIWidget>();
            TargetWidget = improveButtonButtonWidget;

            if (TargetWidget == null)
            {
                Stop();

                return;
            }

            // Fixes the arrow at 180 degrees, the same value UpdateArrowDirection uses for targets
            // in the upper half, and stops it from turning.
            isForceArrowDirection = true;
            ArrowDirection = new Vector3(0, 0, 180);
        }

        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(false);
        Ngui.gui.InputBlockerPanel.ArrowSpriteGameObject.SetActive(true);

        // These subscriptions end the advisor on any building or build-queue change and on any
        // panel close other than a store panel.
        BuildingManagerChanged += BuildingManagerChangedHandler;
        BuildQueueChanged += BuildQueueChangedHandler;
        PanelClosed += BuildingPanelClosedHandler;
    }

    /// <summary>
    /// Ends the advisor on any tab change. The handler is detached from the stored control when the
    /// active panel no longer matches, and otherwise from the tab control found in the active
    /// panel.
    /// </summary>
    private void BuildingsTabControlChangedHandler()
    {
        BuildingPanel buildingPanel = PanelManager.Instance.ActivePanel as BuildingPanel;

        if (buildingPanel == null || buildingPanel.GetBuildingType() != _buildingType)
        {
            _tabControl.Changed -= BuildingsTabControlChangedHandler;
            Stop();
            return;
        }

        BuildingContent content = buildingPanel.FindChild<BuildingContent>();
        TabControl tabControl = content.FindChild<TabControl>();
        tabControl.Changed -= BuildingsTabControlChangedHandler;

        Stop();
    }

    private void BuildingPanelClosedHandler(DynamicControl panel)
    {
        if (panel as BuildingsStorePanel != null)
        {
            return;
        }

        PanelClosed -= BuildingPanelClosedHandler;

        Stop();
    }

    private void BuildQueueChangedHandler(UpdateTypes type, int cityId, System.Collections.Generic.List<string> list)
    {
        BuildQueueChanged -= BuildQueueChangedHandler;

        Stop();
    }

    private void BuildingManagerChangedHandler(UpdateTypes type, int cityId, System.Collections.Generic.List<string> list)
    {
        BuildingManagerChanged -= BuildingManagerChangedHandler;

        Stop();
    }

    private void ViewSwitchedHandler()
    {
        Stop();
    }
}
