/*
 * Hosts two tabs: received requests and the player's own queued work. It keeps both tabs and their
 * counters in step with alliance and queue events. Handlers are attached in CreateControls and
 * removed in Clean. The selected tab index is restored from the panel data under tabIndex and
 * saved back there, and losing the alliance closes every panel.
 */
using System.Collections.Generic;

public class AllianceHelpPanelContent : DynamicControl
{
	private TabControl _tabs;
	private AllianceHelpForOthersTab _allianceHelpTab;
	private AllianceMyHelpTab _myHelpTab;
	private TabButton _allianceHelpTabButton;
	private TabButton _myHelpTabTabButton;

	public AllianceHelpPanelContent() : base("EmptyControlWithBackground")
	{ }

	public override void Clean()
	{
		base.Clean();
		if (CoreBase.Game != null && CoreBase.Game.AllianceManager != null)
		{
			CoreBase.Game.AllianceManager.AllianceHelpRequestsChanged -= RequestHandler;
			CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChangedHandler;
			CoreBase.Game.ResearchManager.QueueChanged -= MyTabUpdateHandler;
			CoreBase.Game.BuildingManager.QueueChanged -= MyTabUpdateHandler;
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleWidth = IsFlexibleHeight = true;
		_tabs = new TabControl("TabButton", "TabControl");
		AddChild(_tabs);
		_tabs.Changed += TabChangedHandler;
		_allianceHelpTabButton = _tabs.AddTab(_allianceHelpTab = IoCSetup.Resolve<AllianceHelpForOthersTab>(), TabButtonIcons.MyHelp);
		_myHelpTabTabButton = _tabs.AddTab(_myHelpTab = IoCSetup.Resolve<AllianceMyHelpTab>(),TabButtonIcons.OtherHelp);
		_allianceHelpTabButton.Text = Language.Alliance_PlayerIn_HelpClan_Screen.Tab_ReceivedRequests;
		_myHelpTabTabButton.Text = Language.Alliance_PlayerIn_HelpClan_Screen.Tab_YourRequests;

		CoreBase.Game.AllianceManager.AllianceHelpRequestsChanged += RequestHandler;
		CoreBase.Game.AllianceManager.AllianceChanged += AllianceChangedHandler;
		CoreBase.Game.ResearchManager.QueueChanged += MyTabUpdateHandler;
		CoreBase.Game.BuildingManager.QueueChanged += MyTabUpdateHandler;
		// Restores the tab chosen last time; TabChangedHandler stores each new choice under the
		// same key.
		var tab = Data.Get<int>("tabIndex");
		_tabs.SetSelectedIndex(tab, true);
		_allianceHelpTabButton.Counter = CoreBase.Game.User.AllianceHelpRequests.Count;
		_allianceHelpTabButton.UpdateCounter();
		// The own-requests counter is the research queue length plus the current city's building
		// queue length, e.g. 1 research and 2 buildings show 3.
		_myHelpTabTabButton.Counter = CoreBase.Game.User.ResearchQueue.Count + CoreBase.Game.User.CurrentCity.BuildingsQueue.Count;
		_myHelpTabTabButton.UpdateCounter();
	}

	private void RequestHandler()
	{
		_allianceHelpTabButton.Counter = CoreBase.Game.User.AllianceHelpRequests.Count;
		_allianceHelpTabButton.UpdateCounter();
		_allianceHelpTab.FillData();
	}

	private void UpdateMyTab()
	{
		_myHelpTabTabButton.Counter = CoreBase.Game.User.ResearchQueue.Count + CoreBase.Game.User.CurrentCity.BuildingsQueue.Count;
		_myHelpTabTabButton.UpdateCounter();
		_myHelpTab.FillData();
	}

	/// <summary>
	/// There are two overloads, one per QueueChanged signature; the compiler binds each
	/// subscription to the one whose parameters match.
	/// </summary>
	private void MyTabUpdateHandler(UpdateTypes v1, int v2, List<string> v3)
	{
		UpdateMyTab();
	}

	/// <summary>
	/// This variant refreshes one frame later instead of at once.
	/// </summary>
	private void MyTabUpdateHandler(UpdateTypes v1, List<string> v2)
	{
		Helper.Wait1Frame(UpdateMyTab);
	}

	private void TabChangedHandler()
	{
		Data.Set("tabIndex", _tabs.SelectedIndex);
	}

	private void AllianceChangedHandler(UpdateTypes v)
	{
		// Only a removal closes the panels; other alliance changes are ignored.
		if (v == UpdateTypes.Remove)
		{
			PanelManager.CloseAll();
		}
	}
}
