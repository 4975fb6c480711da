/*
 * Builds a captioned panel of tabs for a wonder location: info, then troops when the viewer and
 * the location's owner share an alliance, then dignities. If the panel data has no WorldLocation
 * yet, it requests location data by kingdom id and builds the tabs in the callback.
 */
using Data;

public class WorldWonderPanel : CaptionPanel
{
	private TabControl _tabs;

	protected override void CreateControls()
	{
		DontCleanPanel = true;
		base.CreateControls();
		if (Data.WorldLocation == null)
		{
			CoreBase.Game.KingdomManager.GetWonderLocationData(Data.Get<int>("kingdomId"), ApplyLocationData);
		}
		else
		{
			PrepareTabs();
		}
	}

	private void ApplyLocationData(LocationData locationData)
	{
		Data.WorldLocation = new WorldLocationData(locationData.Point, locationData, 0f);
		PrepareTabs();
	}

	private void PrepareTabs()
	{
		Caption = Language.Locations.Name[10].Value;
		_tabs = new TabControl("TabButton", "TabControl", null);
		AddChild(_tabs, -1);
		TabButton tabButton = _tabs.AddTab(IoCSetup.Resolve<WonderInfoTabContent>(), TabButtonIcons.Info, null);
		tabButton.Text = Language.PlaceOfPower_Title_Dialog.Tab_Info;
		if (HasMilitaryTab)
		{
			tabButton = _tabs.AddTab(new EmbassyContent(_tabs, true, "EmptyControlWithBackground"), TabButtonIcons.Reinforcements, null);
			tabButton.Text = Language.PlaceOfPower_Title_Dialog.Tab_Troops;
		}
		tabButton = _tabs.AddTab(IoCSetup.Resolve<WonderDignityContent>(), TabButtonIcons.Dignities, null);
		tabButton.Text = Language.PlaceOfPower_Title_Dialog.Tab_Title;
		// showDignityTab selects the last tab, which is always the dignity tab; otherwise the info
		// tab is selected.
		_tabs.SetSelectedIndex(Data.Get<bool>("showDignityTab") ? (_tabs.TabsCount - 1) : 0, false);
	}

	private bool HasMilitaryTab
	{
		get
		{
			// A missing user or alliance on either side means no troops tab.
			if (Data.User == null || Data.User.Alliance == null || Data.WorldLocation.Data.User == null || Data.WorldLocation.Data.User.Alliance == null)
			{
				return false;
			}
			return Data.WorldLocation.Data.User.Alliance.Id == Data.User.Alliance.Id;
		}
	}
}
