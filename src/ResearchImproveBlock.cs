/*
 * Drives the improve block of the research panel. On building or research updates it recomputes
 * the next level's resource prices, donate price and research time, and hides itself while the
 * research is queued or its requirements are unmet. Clicks check the research queue and then the
 * prices or money before asking the server to learn (level 0) or upgrade the research. A
 * competition time bonus is tracked through the competitions manager's Changed event, subscribed
 * in CreateControls and removed in Clean, and shown with a hint on the time label.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using DictionaryInfo;
using System;

public class ResearchImproveBlock : ImproveBlock
{
    /// <summary>
    /// Created in CreateControls; its OpenResource event opens the buy panel for the next level.
    /// </summary>
    private ResearchImproveBlockPriceHolder _priceHolder;

    /// <summary>
    /// Time after the armor, hero, academy, boost and VIP bonuses but without the competition
    /// bonus; the hint shows it next to that bonus.
    /// </summary>
    private float _upgradeTime;
    /// <summary>
    /// Same time with the competition bonus applied as well; this is the time shown on the block.
    /// </summary>
    private float _competitionUpgradeTime;

    private HintControl _hint;

    /// <summary>
    /// Competition percentage from the last UpdateView, used in the hint text.
    /// </summary>
    private int _competitionTimeBonus;

    public ResearchImproveBlock() : base("Blocks/Improve")
    {
    }

    /// <summary>
    /// Relies on CreateControls having run, since _hint is created there.
    /// </summary>
    public override void Clean()
    {
        base.Clean();

        CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;

        _hint.Clean();
    }

    protected override void CreateControls()
    {
        _priceHolder = new ResearchImproveBlockPriceHolder();
        _priceHolder.OpenResource += OpenResourceHandler;
        AddChild(_priceHolder);
        base.CreateControls();

        // _hint must exist before UpdateCompetitionBonus, which registers or unregisters it.
        _hint = new HintControl(Parent.Instance, 1000);
        UpdateCompetitionBonus();
        CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;
    }

    public void TimeBonusClick()
    {
        PanelData _data = new PanelData();

        // Both _upgradeTime and _competitionTimeBonus are set by UpdateView, so they are zero
        // before the first update.
        _data.Set("text", "[FFE49C]" + Helper.SecondsToString(_upgradeTime, " ") + "[-][FEDF03] - " + Helper.FormatPercent(_competitionTimeBonus.ToString()) + "[-]");
        _hint.SetData(_data);
    }

    private void UpdateCompetitionBonus()
    {
        int bonus =
            CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.ResearchUpgradeTime);

        // The bonus marker shows only after the forced tutorial is finished and only with a
        // positive bonus. For example, a bonus of 15 gives "-" followed by the percent text for
        // 15.
        CompetitionBonusTime = TutorialManager.Instance.ForceTutorialFinished && bonus > 0;
        CompetitionBonusTimeValue = string.Format("-{0}", Helper.FormatPercent((bonus).ToString()));

        GameObject main = Instance.transform.Find("BuildRegular/Time").gameObject;
        GameObject target = Instance.transform.Find("BuildRegular/Time/CompetitionBonusTime").gameObject;

        // The hint is attached to the bonus marker under the time label only while the marker is
        // shown.
        if (CompetitionBonusTime)
        {
            _hint.RegisterTarget(target, main, this, TimeBonusClick, null, 5f);
        }
        else
        {
            _hint.UnregisterTarget();
        }
    }

    public override void ImproveClick()
    {
        base.ImproveClick();

        // Ignored while a server command is pending or a panel is opening.
        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening) return;

        if (Data == null || ParentPanel == null || ParentPanel.IsCleaning) return;

        // When UserCanBuyItemOrHaveActiveBoost holds, an active boost allows one queued research,
        // and otherwise any queued one opens the in-progress dialog. When it does not hold, an
        // alert offers to go to the first queued research.
        if (CoreBase.Game.User.ResearchQueue.Count > 0)
        {
            if (DataHelper.UserCanBuyItemOrHaveActiveBoost(BoostType.ResearchUpquest))
            {
                if (CoreBase.Game.User.Boosts.ContainsKey(BoostType.ResearchUpquest))
                {
                    if (CoreBase.Game.User.ResearchQueue.Count > 1)
                    {
                        PanelManager.OpenResearchIsInProcessDialog();
                        return;
                    }
                }
                else if (CoreBase.Game.User.ResearchQueue.Count > 0)
                {
                    PanelManager.OpenResearchIsInProcessDialog();
                    return;
                }
            }
            else
            {
                PanelManager.OpenAlertDialog(Language.Researches_Dialog.ResearchInProgress, Language.Researches_Dialog.YouCantResearchNowAnotherOneIsInProgress, () =>
                {
                    Research firstResearch = null;
                    foreach (var data in CoreBase.Game.User.ResearchQueue)
                    {
                        firstResearch = data.Value.Research;
                        break;
                    }

                    PanelManager.Back();
                    if (firstResearch != null)
                        PanelManager.OpenResearches(CoreBase.Game.User.CurrentCityId, firstResearch.Type);
                }, Language.Common.GoTo, PanelManager.Back, Language.Common.Close, false);
                return;
            }


        }

        ResearchType researchType = Data.Get<ResearchType>("researchType");
        var userLevel = DataHelper.GetUserResearchLevel(researchType);
        var condition = DataHelper.GetUpgradeProblems(researchType, userLevel + 1);

        // A null condition, or any entry left in Prices, opens the buy panel for the next level
        // instead of sending a request.
        if (condition == null || condition.Prices.Count > 0)
        {
            OpenResourceBuyPanel(researchType, userLevel + 1);
            return;
        }

        // Level 0 means not yet learned, so the first level is sent as a Learn request and later
        // levels as Upgrade.
        if (userLevel > 0)
            CoreBase.Server.Research.Upgrade(researchType, ObtainType.Resources);
        else
            CoreBase.Server.Research.Learn(researchType, ObtainType.Resources);
    }

    private void OpenResourceHandler()
    {
        ResearchType researchType = Data.Get<ResearchType>("researchType");
        var userLevel = DataHelper.GetUserResearchLevel(researchType);

        OpenResourceBuyPanel(researchType, userLevel + 1);
    }

    public override void DonateImproveClick()
    {
        base.DonateImproveClick();

        if (Server.BasePlugin.IsWaitCommand || PanelManager.Instance.IsPanelOpening) return;

        if (Data == null || ParentPanel == null || ParentPanel.IsCleaning) return;

        ResearchType researchType = Data.Get<ResearchType>("researchType");
        var userLevel = DataHelper.GetUserResearchLevel(researchType);

        long upgradeMoney = DataHelper.GetUpgradeMoney(researchType, userLevel + 1);
        // A negative money price is handled like a shortfall. Both paths record the deposit
        // trigger for this research before opening the dialog.
        if (upgradeMoney < 0)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.ResearchImprove, ((int)researchType).ToString());
            PanelManager.OpenNotEnoughtMoneyDialog();
            return;
        }
        if (CoreBase.Game.User.Money < upgradeMoney)
        {
            BillingStatistics.SetTriggerType(DepositTriggerType.ResearchImprove, ((int)researchType).ToString());
            PanelManager.OpenNotEnoughtMoneyDialog();
            return;
        }
        if (userLevel > 0)
        {
            CoreBase.Server.Research.Upgrade(researchType, ObtainType.Donate);
        }
        else
        {
            CoreBase.Server.Research.Learn(researchType, ObtainType.Donate);
        }

        SoundManager.Instance.PlaySoundByName("research_end");
    }

    private void UpdateView()
    {
        if (Data == null) return;

        ResearchType researchType = Data.Get<ResearchType>("researchType");


        // While this research is queued, the progress block shows instead.
        Data.ResearchData queueData = ResearchManager.FindResearchQueueByType(researchType);
        if (queueData != null)
        {
            Visible = false;
            return;
        }

        int userLevel = DataHelper.GetUserResearchLevel(researchType);

        int requiredLevel = Data.Get<int>("requiredLevel");

        // Once the user reaches the level the panel was opened for, the whole panel closes.
        if (requiredLevel > 0 && userLevel >= requiredLevel)
        {
            PanelManager.Close(ParentPanel);
            return;
        }

        Condition condition = DataHelper.GetUpgradeProblems(researchType, userLevel + 1);

        // Unmet requirements hide this block; the requirement block covers that case.
        if (condition == null || condition.Requirements.Count > 0)
        {
            Visible = false;
            return;
        }

        Visible = true;

        // Improving also needs an empty research queue.
        CanImprove = condition.Requirements.Count == 0 && CoreBase.Game.User.ResearchQueue.Count == 0;

        float priceBonus = DataHelper.GetResearchCostBonus();

        // Each price is scaled by the research cost bonus and truncated to a whole amount.
        long foodPrice = (long)(DataHelper.GetUpgradePrice(researchType, userLevel + 1, ResourceType.Food) * priceBonus);
        long wood = (long)(DataHelper.GetUpgradePrice(researchType, userLevel + 1, ResourceType.Wood) * priceBonus);
        long iron = (long)(DataHelper.GetUpgradePrice(researchType, userLevel + 1, ResourceType.Iron) * priceBonus);
        long gold = (long)(DataHelper.GetUpgradePrice(researchType, userLevel + 1, ResourceType.Gold) * priceBonus);
        long stone = (long)(DataHelper.GetUpgradePrice(researchType, userLevel + 1, ResourceType.Stone) * priceBonus);

        FoodPrice = GetPriceValue(ResourceType.Food, foodPrice);
        WoodPrice = GetPriceValue(ResourceType.Wood, wood);
        MetalPrice = GetPriceValue(ResourceType.Iron, iron);
        StonePrice = GetPriceValue(ResourceType.Gold, gold);
        StonePrice = GetPriceValue(ResourceType.Stone, stone);

        _priceHolder.SetPrices(foodPrice, wood, iron, gold, stone, null);

        float upgradeTime = DataHelper.GetUpgradeTime(researchType, (userLevel + 1));
        float armorBonus = DataHelper.GetArmorBonus(CharacterType.Character) + DataHelper.GetHeroBonusValue(HeroSkillsType.ResearchSpeedBonus);
        float academyBonus = DataHelper.GetBuildingBonus(DictionaryInfo.BuildingType.Academy, DictionaryInfo.BuildingBonusType.ResearchSpeed, Data.CityId);

        float boostBonus = DataHelper.GetBoostBonuses(DataHelper.ItemTypeToBoostType(ItemType.ResearchSpeedup), BoostType.ResearchSpeedup);
        float vipResearchTimeBonus = DataHelper.GetBoostBonus(BoostType.VipResearchTime);

        // Speed bonuses divide the time, while boost and VIP bonuses multiply it down, each capped
        // at 100 percent. Example: base 1000 s with armor and hero 10 and academy 15 gives 800 s,
        // and a 20 boost gives 640 s. A 10 competition bonus then gives 576 s.
        _upgradeTime = upgradeTime / (1 + (armorBonus + academyBonus) * 0.01f) *
                       (1 - Math.Min(100, boostBonus) * 0.01f) * (1 - Math.Min(100, vipResearchTimeBonus) * 0.01f);

        _competitionTimeBonus =
            CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.ResearchUpgradeTime);

        _competitionUpgradeTime = upgradeTime / (1 + (armorBonus + academyBonus) * 0.01f) *
                       (1 - Math.Min(100, _competitionTimeBonus) * 0.01f) *
                       (1 - Math.Min(100, boostBonus) * 0.01f) * (1 - Math.Min(100, vipResearchTimeBonus) * 0.01f);

        ImproveTime = Helper.SecondsToString(_competitionUpgradeTime, " ");

        // The donate price is the money cost of the next level, with no cost bonus applied here.
        DonatePrice = Helper.FormatNumberWithSeparator(DataHelper.GetUpgradeMoney(researchType, userLevel + 1), 0);

        ImproveText = string.Format(Language.Researches_Dialog.CostOfResearch, userLevel + 1);

        LeftText = Language.Researches_Dialog.LearnForResources;
        RightText = Language.Researches_Dialog.SaveOnTimeAndResources;

        ImproveButtonText = Language.Common.Explore;
        DonateImproveButtonText = Language.Common.Explore;
    }

    private void OpenResourceBuyPanel(ResearchType researchType, int level)
    {

        // Passes the obtains for the given level together with the research cost bonus that
        // UpdateView also applies to prices.
        PanelManager.OpenResourceBuyPanel(Data.CityId, DataHelper.GetUpgradeObtains(researchType, level), 1, DataHelper.GetResearchCostBonus());
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();

        UpdateView();
    }

    protected override void ResearchUpdated()
    {
        base.ResearchUpdated();

        UpdateView();
    }

    /// <summary>
    /// Refreshes only the marker and hint; the shown time changes on the next UpdateView.
    /// </summary>
    private void CompetitionsChangedHandler()
    {
        UpdateCompetitionBonus();
    }
}
