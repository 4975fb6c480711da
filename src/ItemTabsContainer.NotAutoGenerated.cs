/// <summary>
/// Item store tab strip whose constructor adds five tabs in a fixed order, with Treasure,
/// Resources, SpeedUp, Bonus and Army icons, each labelled with its text from the item store
/// language table.
/// </summary>
public class ItemTabsContainer : TabsContainer
{
	public ItemTabsContainer()
	{
		TabButton treasureTab = GroupTabs.AddTab(null, TabButtonIcons.Treasure);
		treasureTab.Text = Language.Items_Store_Dialog.Tab_Treasure;
		TabButton resourcesTab = GroupTabs.AddTab(null, TabButtonIcons.Resources);
		resourcesTab.Text = Language.Items_Store_Dialog.Tab_Resource;
		TabButton speedUpTab = GroupTabs.AddTab(null, TabButtonIcons.SpeedUp);
		speedUpTab.Text = Language.Items_Store_Dialog.Tab_Boost;
		TabButton bonusTab = GroupTabs.AddTab(null, TabButtonIcons.Bonus);
		bonusTab.Text = Language.Items_Store_Dialog.Tab_Bonus;
        TabButton militaryTab = GroupTabs.AddTab(null, TabButtonIcons.Army);
        militaryTab.Text = Language.Items_Store_Dialog.Tab_Military;
	}
}
