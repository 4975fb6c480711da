/*
 * Single-tree hero skills panel: it shows the main skill tree and opens HeroSkillDetailsPanel for
 * any clicked skill.
 */
using Braredex.Vikings.Server.API.Dictionary;

public class HeroSkillsPanel : CaptionPanel
{
    #region Fields

    private SkillTreeItem _researchContent;
    #endregion


    #region Inherited Methods

    protected override void CreateControls()
    {
        base.CreateControls();

        DontCleanPanel = true;
        Caption = Language.PalaceWarrior_HeroSkills_Screen.Win_Name;

        _researchContent = new SkillTreeItem("Hero/HeroSkillsTree", false);
        _researchContent.Clicked += ClickedHandler;
        AddChild(_researchContent);
    }

    /// <summary>
    /// Passes only CityId and SkillId, with no "setId" or "notEditable" entry.
    /// </summary>
    private void ClickedHandler(int skillId)
    {
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroSkillDetailsPanel>(), new PanelData
        {
            CityId = Data.CityId,
            SkillId = skillId
        });
    }

    #endregion
}
