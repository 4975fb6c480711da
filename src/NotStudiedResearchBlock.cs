/*
 * Explains that the hero lacks energy to attack invaders and offers two routes: research or hero
 * skills. The research button opens the fight points research until it is maxed and the PvP
 * variant after that. The skills button opens the first dictionary skill of the warrior strategy
 * type.
 */
using System.Collections.Generic;
using EZData;
using Data;
using Braredex.Vikings.Server.API.Dictionary;

internal class NotStudiedResearchBlock : DynamicControl
{
    #region Binding props
    readonly Property<string> _privateErrorTextProperty = new Property<string>(); public Property<string> ErrorTextProperty { get { return _privateErrorTextProperty; } } public string ErrorText { get { return ErrorTextProperty.GetValue(); } set { ErrorTextProperty.SetValue(value); } }
    readonly Property<string> _privateResearchButtonTextProperty = new Property<string>(); public Property<string> ResearchButtonTextProperty { get { return _privateResearchButtonTextProperty; } } public string ResearchButtonText { get { return ResearchButtonTextProperty.GetValue(); } set { ResearchButtonTextProperty.SetValue(value); } }
    readonly Property<string> _privateSkillsButtonTextProperty = new Property<string>(); public Property<string> SkillsButtonTextProperty { get { return _privateSkillsButtonTextProperty; } } public string SkillsButtonText { get { return SkillsButtonTextProperty.GetValue(); } set { SkillsButtonTextProperty.SetValue(value); } }
    readonly Property<string> _privateCloseButtonTextProperty = new Property<string>(); public Property<string> CloseButtonTextProperty { get { return _privateCloseButtonTextProperty; } } public string CloseButtonText { get { return CloseButtonTextProperty.GetValue(); } set { CloseButtonTextProperty.SetValue(value); } }
    #endregion

    public NotStudiedResearchBlock() : base("Monsters/NotStudiedResearchBlock") { }

    public void ResearchClick()
    {
        // Example: with FightPoints at level 3 of 10 the list opens on FightPoints; at 10 of 10 it
        // opens on FightPointsPVP.
        PanelManager.OpenResearches(Data.CityId, DataHelper.GetUserResearchLevel(ResearchType.FightPoints) < DataHelper.GetResearch(ResearchType.FightPoints).MaxLevel ? ResearchType.FightPoints : ResearchType.FightPointsPVP);
    }

    public void SkillsClick()
    {
        // Takes the first matching skill in the dictionary's iteration order. If no skill matches,
        // nothing opens.
        foreach (KeyValuePair<int, DictionaryInfo.HeroSkill> skill in CoreBase.Game.Dictionary.HeroSkills)
        {
            if (skill.Value.Type == HeroSkillsType.WarriorsStrateg)
            {
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroSkillDetailsPanel>(), new PanelData { CityId = Data.CityId, SkillId = skill.Value.Id });
                break;
            }
        }
    }


    public void CloseClick()
    {
        PanelManager.Back();
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        ErrorText = Language.Message.NotEnoughEnergyForAttackInvaders;
        ResearchButtonText = Language.Common.KnowledgeBtn;
        SkillsButtonText = Language.Common.SkillBtn;
        CloseButtonText = Language.Common.Close;
    }
}
