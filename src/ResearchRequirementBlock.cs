/*
 * Lists what the research's next level still requires, rebuilt on research or building updates. It
 * is shown only when the research is not queued and has at least one requirement.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class ResearchRequirementBlock : RequirementBlock
{
    public ResearchRequirementBlock()
    {
    }

    protected override void ResearchUpdated()
    {
        base.ResearchUpdated();

        UpdateValues();
    }

    protected override void BuildingsUpdated()
    {
        base.BuildingsUpdated();

        UpdateValues();
    }

    private void UpdateValues()
    {
        if (Data == null) return;

        // Rows are cleared before any early return, so a hidden block holds no stale rows.
        CleanChilds();

        ResearchType researchType = Data.Get<ResearchType>("researchType");

        Data.ResearchData queueData = ResearchManager.FindResearchQueueByType(researchType);
        if (queueData != null)
        {
            Visible = false;
            return;
        }

        int userLevel = DataHelper.GetUserResearchLevel(researchType);

        // Checks the next level, one above the user's current level.
        DictionaryInfo.Condition condition = DataHelper.GetUpgradeProblems(researchType, userLevel + 1);

        if (condition == null || condition.Requirements.Count == 0)
        {
            Visible = false;
            return;
        }

        RequirementsText = Language.Researches_Dialog.RequirementsForResearch;

        FillRequirements(condition);

        Visible = true;
    }
}
