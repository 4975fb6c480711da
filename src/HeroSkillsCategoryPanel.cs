/*
 * Hero skills panel with two tabs, one for the main skill tree and one for the monster tree, both
 * resolved through IoCSetup with the "setId" from panel data. A click on a skill in either tree
 * opens a details panel. With setId 0 or below it opens the plain details panel; otherwise it
 * opens the set variant, which also receives "notEditable" and "setId".
 */
using Braredex.Vikings.Server.API.Dictionary;

public class HeroSkillsCategoryPanel : CaptionPanel
{
    #region Fields

    protected TabControl _tab;

    #endregion

    #region Inherited Methods

    protected virtual void TopBorder()
    {
    }

    /// <summary>
    /// Counter sprite for a tab: "green_1" for the monster tab and "blue_1" for the main one;
    /// virtual so subclasses can swap it.
    /// </summary>
    protected virtual string SetIconsName(bool isMonster)
    {
        return isMonster ? "green_1" : "blue_1";
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.PalaceWarrior_HeroSkills_Screen.Win_Name;

        // Set before the tabs are built.
        DontCleanPanel = true;

		_tab = new TabControl("HeroSKillsTabButton", "TabControl");
		AddChild(_tab);

        TopBorder();

        int setId = Data.Get<int>("setId");

        SkillTreeItem tree = IoCSetup.Resolve<SkillTreeItem>("Hero/Tree/HeroSkillsTree", false, setId);
        tree.Clicked += ClickedHandler;

        TabButton tree1Button = CreateTab(tree, Language.PalaceWarrior_HeroSkills_Screen.TabMainSkills, TabButtonIcons.NormalSkills, SetIconsName(false));
        tree.TreeTabButton = tree1Button;

        tree = IoCSetup.Resolve<SkillTreeItem>("Hero/Tree/HeroSkillsTreeMonster", true, setId);
        tree.Clicked += ClickedHandler;

        TabButton tree2Button = CreateTab(tree, Language.PalaceWarrior_HeroSkills_Screen.TabInvadersSkills, TabButtonIcons.MonsterSkills, SetIconsName(true));
        tree.TreeTabButton = tree2Button;

        // By this point tree holds the monster tree, so only that tree is asked to update its
        // points here.
        tree.UpdatePoints();

        if (Data.Contain("tabIndex"))
        {
            // Restores a requested tab when the opener supplies "tabIndex".
            _tab.SetSelectedIndex(Data.Get<int>("tabIndex"), false);
        }
    }

    #endregion

    #region Private Methods

    private TabButton CreateTab(DynamicControl tabContent, string tabName, string spriteIcon, string counterSpriteIcon)
    {
        // Returns null if the tab control has not been created yet.
        if (_tab == null)
        {
            return null;
        }

        TabButton tabButton = _tab.AddTab(tabContent, spriteIcon);
        tabButton.Text = tabName;
        tabButton.CounterSpriteIcon = counterSpriteIcon;

        return tabButton;
    }

    /// <summary>
    /// Reads setId again at click time to choose which details panel to open.
    /// </summary>
    private void ClickedHandler(int skillId)
    {
        int setId = Data.Get<int>("setId");

        if (setId <= 0)
        {
            PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroSkillDetailsPanel>(), new PanelData
            {
                CityId = Data.CityId,
                SkillId = skillId
            });
        }
        else
        {
            var panelData = new PanelData
            {
                CityId = Data.CityId,
                SkillId = skillId
            };

            panelData.Set("notEditable", Data.Get<bool>("notEditable"));
            panelData.Set("setId", Data.Get<int>("setId"));

            PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<HeroSetSkillDetailsPanel>(), panelData);
        }
    }

    #endregion
}
