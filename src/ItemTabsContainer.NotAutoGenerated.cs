public class ItemTabsContainer : TabsContainer
{
	public ItemTabsContainer()
	{
		TabButtonItem tabButtonItem = GroupTabs.AddTab(null, TabButtonIcons.Treasure);
		tabButtonItem.Text = Language.Items_Store_Dialog.Tab_Treasure;
		TabButtonItem tabButtonItem2 = GroupTabs.AddTab(null, TabButtonIcons.Resources);
		tabButtonItem2.Text = Language.Items_Store_Dialog.Tab_Resource;
		TabButtonItem tabButtonItem3 = GroupTabs.AddTab(null, TabButtonIcons.SpeedUp);
		tabButtonItem3.Text = Language.Items_Store_Dialog.Tab_Boost;
		TabButtonItem tabButtonItem4 = GroupTabs.AddTab(null, TabButtonIcons.Bonus);
		tabButtonItem4.Text = Language.Items_Store_Dialog.Tab_Bonus;
        TabButtonItem tabButtonItem5 = GroupTabs.AddTab(null, TabButtonIcons.Army);
        tabButtonItem5.Text = Language.Items_Store_Dialog.Tab_Military;
	}
}
