/*
 * Block listing what a hero skill still needs before it can be learned. Each HeroSkillUpdated call
 * resets the caption to level 1, clears its rows and asks DataHelper for the upgrade condition. It
 * hides itself when there is no condition or the condition has no requirements, and otherwise adds
 * a spaced row for each requirement.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class HeroSkillRequirementBlock : BaseBlock
{
    #region Fields

    private readonly EZData.Property<string> _privateRequirementsTextProperty = new EZData.Property<string>();

    #endregion

    #region Ctor

    public HeroSkillRequirementBlock()
        : base("Hero/HeroSkillRequirementBlock")
    {
    }

    #endregion

    #region Inherited Properties

    public Property<string> RequirementsTextProperty
    {
        get { return this._privateRequirementsTextProperty; }
    }

    public string RequirementsText
    {
        get { return this.RequirementsTextProperty.GetValue(); }
        set { this.RequirementsTextProperty.SetValue(value); }
    }

    /// <summary>
    /// Content is looked up as the "Table" child of the prefab instance.
    /// </summary>
    public override Transform ContentTransform
    {
        get { return Instance.transform.Find("Table"); }
    }

    #endregion

    #region Inherited Methods

    protected override void HeroSkillUpdated()
    {
        base.HeroSkillUpdated();
        RequirementsText = string.Format(Language.PalaceWarrior_AnySkill_Screen.RequirementsForUpgradingSkillUpToLevelN,1);
        // Without panel data the caption is still set, but the rows and visibility stay as they
        // were.
        if (this.Data==null) return;
        CleanChilds();

        int nextLevel = this.Data.SkillId;

        DictionaryInfo.Condition condition = DataHelper.GetHeroSkillUpgradeProblems(nextLevel, 1, this.Data.CityId);
        if(condition == null || condition.Requirements.Count == 0)
        {
            Visible = false; 
            return;
        }


        foreach (DictionaryInfo.RequirementBase requirement in condition.Requirements)
        {
            AddChild(new VBorderSpacingControl(6));
            // A requirement of any other kind would make this cast throw InvalidCastException.
            AddChild(new RequirementBlockItem((DictionaryInfo.HeroSkillRequirement) requirement));
        }

        Visible = true; 
    }

    #endregion
}
