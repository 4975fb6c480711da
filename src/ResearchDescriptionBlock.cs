/*
 * Fills a description block for a research: text with the current value and the gain of the next
 * level, extra info supplied by the subclass, and the research icon. ResearchUpdated does nothing
 * beyond the base when no Data is set.
 */
using UnityEngine;
using Research = DictionaryInfo.Research;
using ResearchType = Braredex.Vikings.Server.API.Dictionary.ResearchType;
using Condition = DictionaryInfo.Condition;

public abstract class ResearchDescriptionBlock : DescriptionBlock
{
    protected abstract string GetAdditionalInfoString(int currentLevel, int maxLevel);

    public ResearchDescriptionBlock(bool isResearch)
        : base(null, isResearch)
    {
    }

    protected override void ResearchUpdated()
    {
        base.ResearchUpdated();

        if (Data == null)
        {
            return;
        }

        IsLock = false;

        var researchType = Data.Get<ResearchType>("researchType");
        var research = CoreBase.Game.Dictionary.Research[researchType];
        int researchLevel = DataHelper.GetUserResearchLevel(researchType);
        // The next level, capped at the max: level 2 of 5 gives 3, and level 4 or 5 of 5 gives 5.
        int realResearchLevel = (researchLevel + 1) < research.MaxLevel ? researchLevel + 1 : research.MaxLevel;
        // Level 0 counts as value 0, so the gain shown is the full value of the next level.
        var researchLevelValue = researchLevel > 0 ? research.Levels[researchLevel].Value : 0;

        try
        {
            Description = string.Format((string)Language.Researches.Description_tech[(int)research.Type], researchLevelValue,
                research.Levels[realResearchLevel].Value - researchLevelValue);
        }
        catch (System.Exception)
        {
        }


        AdditionalInfo = GetAdditionalInfoString(researchLevel, research.MaxLevel);
        AdditionalInfoVisibility = true;
        IsResearch = true;
        SetImage(BuildingImageProperty, CoreBase.Game.Dictionary.Research[researchType].Icon);
    }
}
