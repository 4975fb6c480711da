/*
 * Runs quest 1, the first tutorial stage. A greeting and a build-farm dialog lead to a free
 * resource slot, the farm in the building store, the build button, the free construction speed-up
 * and the reward. Each handler removes itself from TutorialManager and subscribes the next, with
 * dialogs in between whose button callbacks continue the chain, so it only advances as the player
 * opens panels and confirms dialogs. _data carries the build panel's city and placement from the
 * build button step to the server build call and the lookup of the new building.
 */
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class BuildFarmTutorialStage : TutorialStage
{
    private PanelData _data;

    public override int QuestId
    {
        get { return 1; }
    }

    public override bool IsTaskInProgress
    {
        // Any queued building counts as the task in progress, not only a farm.
        get { return CoreBase.Game.User.CurrentCity.BuildingsQueue.Count > 0; }
    }

    public override void StartTaskSteps()
    {
        base.StartTaskSteps();
        // The greeting's button opens the build-farm dialog, whose own button then focuses a free
        // resource slot.
        TutorialScreenManager.DialogTutorialScreen.Update(Language.Tutorial.N1_1Greeting,
            Language.Common.Start, BuildFramDialog);
        TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
    }

    public override void StartTaskInProgressSteps()
    {
        base.StartTaskInProgressSteps();
        TutorialHelper.FocusOnBuildingFreeBoostInProgressWidget(DictionaryInfo.BuildingType.Food);
        // The next build queue change leads to the take-reward dialog.
        TutorialManager.Instance.BuildQueueChanged += FocusOnQuestButton;
    }

    public override void StartRewardSteps()
    {
        base.StartRewardSteps();
        TutorialHelper.FocusOnQuestButton();
        TutorialManager.Instance.PanelOpened += FocusOnTakeRewardButton;
    }

    private void BuildFramDialog()
    {
        TutorialScreenManager.DialogTutorialScreen.Update(Language.Tutorial.N2_1BuildFarm, Language.Common.GoOn,
            () =>
            {
                FocusOnEmptyBuildingSlot();
            });
        TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
    }

    private void FocusOnEmptyBuildingSlot()
    {
        TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
        TutorialHelper.FocusOnEmptyBuildingSlotOfType(DictionaryInfo.PlacementType.Resource);
        TutorialManager.Instance.PanelOpened += FocusOnFarmInBuildingsPanel;
    }

    private void FocusOnFarmInBuildingsPanel(DynamicControl panel)
    {
        TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
        TutorialManager.Instance.PanelOpened -= FocusOnFarmInBuildingsPanel;
        TutorialHelper.FocusOnBuildingInBuildingStoreOfType(panel, DictionaryInfo.BuildingType.Food);
        TutorialManager.Instance.PanelOpened += FocusOnBuildForResourcesBtn;
    }

    private void FocusOnBuildForResourcesBtn(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= FocusOnBuildForResourcesBtn;
        // Kept for BuildFarm and ShowProgressBlock; the panel's data has to hold a building entry
        // under the key "building".
        _data = panel.Data;
        TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen.UpdateFakeAction(BuildFarm);
        TutorialHelper.FocusOnBuildForResourcesButton(panel);
    }

    private void BuildFarm()
    {
        TutorialScreenManager.SpotRectBorderForceArrowDirectionScreen.UpdateFakeAction(null);
        TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
        // With no panel data no request is sent and nothing further is subscribed, so the chain
        // stops here.
        if (_data != null)
        {
            CoreBase.Server.Building.Build(_data.CityId, _data.Get<DictionaryInfo.Building>("building").Id,
                _data.PlacementId, 1, ObtainType.Tutorial);
            TutorialManager.Instance.BuildQueueChanged += ShowProgressBlock;
        }
    }

    private void ShowProgressBlock(UpdateTypes type, int cityId, List<string> list)
    {
        TutorialManager.Instance.BuildQueueChanged -= ShowProgressBlock;
        // Finds the new farm by the saved placement and city and opens its panel; that panel
        // opening shows the speed-up dialog.
        BuildingData buildingData = DataHelper.GetBuildingByPlacementId(_data.PlacementId, _data.CityId);
        PanelManager.OpenBuildingPanel(buildingData);
        TutorialManager.Instance.PanelOpened += ShowFreeBuildingBoostDialog;
    }

    private void ShowFreeBuildingBoostDialog(DynamicControl panel)
    {
        TutorialManager.Instance.PanelOpened -= ShowFreeBuildingBoostDialog;
        // Subscribed before the dialog, so the build queue change after the free speed-up leads to
        // the reward dialog.
        TutorialManager.Instance.BuildQueueChanged += FocusOnQuestButton;
        TutorialScreenManager.DialogTutorialScreen.Update(Language.Tutorial.N2_12SpeedUpFarmConstructionForFree,
            Language.Common.GoOn, () =>
            {
                TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
                TutorialHelper.FocusOnFreeBoostButtonInBuildingProgressBlock(panel);
            });
        TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
    }

    private void FocusOnQuestButton(UpdateTypes type, int cityId, List<string> list)
    {
        TutorialManager.Instance.BuildQueueChanged -= FocusOnQuestButton;
        TutorialScreenManager.DialogTutorialScreen.Update(Language.Tutorial.N2_16TakeYourReward,
            Language.Common.GoOn, () =>
            {
                TutorialHelper.FocusOnQuestButton();
                // Hooked only after the dialog is confirmed, so a panel opened before that is not
                // taken as the reward step.
                TutorialManager.Instance.PanelOpened += FocusOnTakeRewardButton;
            });
        TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
    }

    private void FocusOnTakeRewardButton(DynamicControl panel)
    {
        TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
        TutorialManager.Instance.PanelOpened -= FocusOnTakeRewardButton;
        // After the reward is taken, the action removes itself, shows the recommended quests
        // dialog, and finishes the stage once that dialog is confirmed.
        TutorialScreenManager.SpotRectBorderScreen.UpdateAdditionalAction(() =>
        {
            TutorialScreenManager.SpotRectBorderScreen.UpdateAdditionalAction(null);
            TutorialScreenManager.DialogTutorialScreen.Update(Language.Tutorial.N2_23CompleteRecommendedQuests,
                Language.Common.GoOn, () =>
                {
                    TutorialScreenManager.Show(TutorialScreenManager.ShadedTutorialScreen);
                    Finish();
                });
            TutorialScreenManager.Show(TutorialScreenManager.DialogTutorialScreen);
        });
        TutorialHelper.FocusOnTakeRewardButton(panel, QuestId);
    }
}
