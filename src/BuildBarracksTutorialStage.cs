/*
 * Runs quest 5 of the tutorial: open the quest list, start the barracks quest, build barracks on a
 * free residential slot, speed it up for free, then take the reward. Each step is a
 * TutorialManager handler that removes itself and subscribes the next, so the player's panel opens
 * and closes drive the chain in order. The three entry points resume the chain at the start, while
 * a building is queued, or at the reward.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class BuildBarracksTutorialStage : TutorialStage
{
    /// <summary>
    /// Data of the build panel; its CityId, PlacementId and building entry feed the server build
    /// call and the later lookup of the new building.
    /// </summary>
    private PanelData _data;

    public override int QuestId
    {
        get { return 5; }
    }

    public override bool IsTaskInProgress
    {
        // Any entry in the current city's build queue counts as the task being under way.
        get { return CoreBase.Game.User.CurrentCity.BuildingsQueue.Count > 0; }
    }

    public override void StartTaskSteps()
    {
        base.StartTaskSteps();
        // With the quest list already open, the quest item is focused at once. Otherwise the quest
        // button is focused and the item is focused when the next panel opens. In the direct call,
        // removing the handler that was never added does nothing.
        if (PanelManager.Instance.ActivePanel is QuestListPanel)
        {
            FocusOnBuildBarracksQuest(PanelManager.Instance.ActivePanel);
        }
        else
        {
            TutorialHelper.FocusOnQuestButton();
            TutorialManager.Instance.PanelOpened += FocusOnBuildBarracksQuest;
        }
    }

    public override void StartTaskInProgressSteps()
    {
        base.StartTaskInProgressSteps();
        TutorialHelper.FocusOnBuildingFreeBoostInProgressWidget(DictionaryInfo.BuildingType.Barracks);
        // The next build queue change moves on to the quest button and the reward.
        TutorialManager.Instance.BuildQueueChanged += FocusOnQuestButton;
    }

    public override void StartRewardSteps()
    {
        base.StartRewardSteps();
        TutorialHelper.FocusOnQuestButton();
        TutorialManager.Instance.PanelOpened += FocusOnTakeRewardButton;
    }

    private void FocusOnBuildBarracksQuest(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= FocusOnBuildBarracksQuest;
        TutorialManager.Instance.PanelOpened += FocusOnStartQuestButton;
        TutorialHelper.FocusOnQuestListItem(panel, QuestId);
    }

    private void FocusOnStartQuestButton(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= FocusOnStartQuestButton;
        TutorialHelper.FocusOnStartQuestButton(panel);
        // The panel closing after the quest is started brings up the barracks dialog.
        TutorialManager.Instance.PanelClosed += ShowDialog;
    }

    private void ShowDialog(DynamicControl panel)
    {
        TutorialManager.Instance.PanelClosed -= ShowDialog;
        TutorialScreenManager.DialogTutorialScreen.Update(Language.Tutorial.N7_7BuildBarrack,
            Language.Common.GoOn, () =>
            {
                TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
                FocusOnEmptyBuildingSlot();
            });
        TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
    }

    private void FocusOnEmptyBuildingSlot()
    {
        TutorialHelper.FocusOnEmptyBuildingSlotOfType(DictionaryInfo.PlacementType.Residential);
        TutorialManager.Instance.PanelOpened += FocusOnBarracksInBuildingsPanel;
    }

    private void FocusOnBarracksInBuildingsPanel(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= FocusOnBarracksInBuildingsPanel;
        TutorialHelper.FocusOnBuildingInBuildingStoreOfType(panel, DictionaryInfo.BuildingType.Barracks);
        TutorialManager.Instance.PanelOpened += FocusOnBuildForResourcesBtn;
    }

    private void FocusOnBuildForResourcesBtn(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= FocusOnBuildForResourcesBtn;
        _data = panel.Data;
        // BuildBarracks is set as the spotlight screen's fake action, and BuildBarracks clears it
        // again, so it runs only once.
        TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen.UpdateFakeAction(BuildBarracks);
        TutorialHelper.FocusOnBuildForResourcesButton(panel);
    }

    private void BuildBarracks()
    {
        TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen.UpdateFakeAction(null);
        TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
        // Without panel data no build request is sent and nothing more is subscribed, so the chain
        // ends here.
        if (_data != null)
        {
            CoreBase.Server.Building.Build(_data.CityId, _data.Get<DictionaryInfo.Building>("building").Id,
                _data.PlacementId, 1, ObtainType.Tutorial);
            // The next build queue update leads to looking up the building at the saved placement
            // and opening its panel.
            TutorialManager.Instance.BuildQueueChanged += ShowProgressBlock;
        }
    }

    private void ShowProgressBlock(UpdateTypes type, int cityId, List<string> list)
    {
        TutorialManager.Instance.BuildQueueChanged -= ShowProgressBlock;
        BuildingData buildingData = DataHelper.GetBuildingByPlacementId(_data.PlacementId, _data.CityId);
        PanelManager.OpenBuildingPanel(buildingData);
        TutorialManager.Instance.PanelOpened += ShowFreeBuildingBoostDialog;
    }

    private void ShowFreeBuildingBoostDialog(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= ShowFreeBuildingBoostDialog;
        // Subscribed before the boost button is focused, so the queue change that follows boosting
        // moves on to the reward.
        TutorialManager.Instance.BuildQueueChanged += FocusOnQuestButton;
        TutorialHelper.FocusOnFreeBoostButtonInBuildingProgressBlock(panel);
    }

    private void FocusOnQuestButton(UpdateTypes type, int cityId, List<string> list)
    {
        TutorialManager.Instance.BuildQueueChanged -= FocusOnQuestButton;
        TutorialHelper.FocusOnQuestButton();
        TutorialManager.Instance.PanelOpened += FocusOnTakeRewardButton;
    }

    private void FocusOnTakeRewardButton(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= FocusOnTakeRewardButton;
        // The extra action removes itself before Finish, so another press does not finish the
        // stage twice.
        TutorialScreenManager.SpotRectBorderScreen.UpdateAdditionalAction(() =>
        {
            TutorialScreenManager.SpotRectBorderScreen.UpdateAdditionalAction(null);
            Finish();
        });
        TutorialHelper.FocusOnTakeRewardButton(panel, QuestId);
    }
}
