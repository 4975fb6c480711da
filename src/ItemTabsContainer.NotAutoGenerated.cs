public class ItemTabsContainer : TabsContainer
{
	public ItemTabsContainer()
	{
		TabButton tabButtonItem = GroupTabs.AddTab(null, TabButtonIcons.Treasure);
		tabButtonItem.Text = Language.Items_Store_Dialog.Tab_Treasure;
		TabButton tabButtonItem2 = GroupTabs.AddTab(null, TabButtonIcons.Resources);
		tabButtonItem2.Text = Language.Items_Store_Dialog.Tab_Resource;
		TabButton tabButtonItem3 = GroupTabs.AddTab(null, TabButtonIcons.SpeedUp);
		tabButtonItem3.Text = Language.Items_Store_Dialog.Tab_Boost;
		TabButton tabButtonItem4 = GroupTabs.AddTab(null, TabButtonIcons.Bonus);
		tabButtonItem4.Text = Language.Items_Store_Dialog.Tab_Bonus;
        TabButton tabButtonItem5 = GroupTabs.AddTab(null, TabButtonIcons.Army);
        tabButtonItem5.Text = Language.Items_Store_Dialog.Tab_Military;
	}
}
