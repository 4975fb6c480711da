/*
 * Main alliance window built on a tab control whose tabs depend on membership: a null alliance or
 * an alliance Id of 0 gives the non-member layout, and anything else gives the member layout. The
 * tabs' Changed event stores the selected index in the panel data under "tabIndex", and it is
 * reapplied after each build. AllianceChanged rebuilds or adjusts the tabs, and Clean removes that
 * subscription.
 */
using System;

using Braredex.Vikings.Server.API.Dictionary;
using Braredex.Vikings.Server.API;

public class AlliancePanel : CaptionPanel
{
	private TabControl _tabs;

	public AlliancePanel () : base()
	{
	}
	
	public override void Clean()
	{
	    base.Clean();

	    CoreBase.Game.AllianceManager.AllianceChanged -= AllianceChanged;
	}

	#region Private Methods

    void CreateEmptyAlliancePanel()
    {
        Caption = Language.Alliance_PlayerNotIn_Dialog.Win_Name;
        // Every build clears the tabs first, so the Add calls below fix the order: create 0, list
        // 1, requests 2.
        _tabs.RemoveTabs();

        AddCreateAllianceTabControl();
        AddAlliancesListControl(true);
        AddRequestsTabControl();
    }

    void CreateAlliancePanel()
    {
        Caption = CoreBase.Game.User.Alliance.Name;
        // Resulting order: my clan 0, members 1, management 2 when present, then clan list at 2 or
        // 3, so a plain member has three tabs and a chieftain or elder has four.
        _tabs.RemoveTabs();

        AddMyAllianceTabControl();
        AddAllianceMembersTabControl();
        AddAllianceManagementTabControl();
        AddAlliancesListControl(false);
    }

    void AddCreateAllianceTabControl()
    {
        DynamicControl control;
        if (CoreBase.Game.User.CurrentCity.CityPhantom != null)
        {
            control = new CreateAllianceAnotherKingdomTabControl();
        }
        else
        {
            control = IoCSetup.Resolve<CreateAllianceTabControl>();
        }

        _tabs.AddTab(control, TabButtonIcons.Create).Text = Language.Alliance_PlayerNotIn_Dialog.Tab_CreateClan;
    }

    void AddRequestsTabControl()
    {
        var control = IoCSetup.Resolve<RequestsTabControl>();
        _tabs.AddTab(control, TabButtonIcons.Request).Text = Language.Alliance_PlayerNotIn_Dialog.Tab_Requests;
    }

    void AddMyAllianceTabControl()
    {
        var control = IoCSetup.Resolve<MyAllianceTabControl>();
        _tabs.AddTab(control, TabButtonIcons.MyAlliances).Text = Language.Alliance_PlayerIn_Dialog.Tab_MyClan;
    }

    void AddAllianceMembersTabControl()
    {
        var control = IoCSetup.Resolve<AllianceMembersTabControl>();
        _tabs.AddTab(control, TabButtonIcons.StructureAlliances).Text = Language.Alliance_PlayerIn_Dialog.Tab_ClanMembers;
    }

    void AddAllianceManagementTabControl()
    {
        // Any role other than Chieftain or Elder gets no management tab.
        if (CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Chieftain && CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.Elder)
            return;

        var control = IoCSetup.Resolve<AllianceManagementTabControl>();
        _tabs.AddTab(control, TabButtonIcons.ManageAlliance).Text = Language.Alliance_PlayerIn_Dialog.Tab_Management;
    }

    void AddAlliancesListControl(bool value)
    {
        var control = IoCSetup.Resolve<AlliancesListControl>(value);
        // true gives the search caption for non-members and false gives the list caption; the flag
        // is also passed to the resolved control.
        _tabs.AddTab(control, TabButtonIcons.ListAlliances).Text = value ? Language.Alliance_PlayerNotIn_Dialog.Tab_SearchClans : Language.Alliance_PlayerIn_Dialog.Tab_ListOfClans;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        DontCleanPanel = true;

        CoreBase.Game.AllianceManager.AllianceChanged += AllianceChanged;

        _tabs = new TabControl();
        AddChild(_tabs);
        _tabs.Changed += TabChangedHandler;

        if (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id == 0)
        {
            CreateEmptyAlliancePanel();
        }
        else
        {
            CreateAlliancePanel();
        }

        int selectedTab = Data.Get<int>("tabIndex");
        _tabs.SetSelectedIndex(selectedTab, true);
    }

    void TabChangedHandler()
    {
        Data.Set("tabIndex", _tabs.SelectedIndex);
    }

    void AllianceChanged(UpdateTypes type)
    {
        // Ignores events that arrive before the controls exist, since _tabs would not be set.
        if (!IsCreated)
            return;

        // Losing the alliance always rebuilds the non-member layout; with an alliance, only
        // non-Update events rebuild the member layout, while Update keeps the tabs and adjusts
        // them below.
        if (CoreBase.Game.User.Alliance == null || CoreBase.Game.User.Alliance.Id == 0)
        {
            CreateEmptyAlliancePanel();
        }
        else if (type != UpdateTypes.Update)
        {
            CreateAlliancePanel();
        }

        int index = Data.Get<int>("tabIndex");
        if (type != UpdateTypes.Update)
        {
            _tabs.SetSelectedIndex(index, true);
        }
        else
        {
            Caption = CoreBase.Game.User.Alliance != null ? CoreBase.Game.User.Alliance.Name : Language.Alliance_PlayerNotIn_Dialog.Win_Name;
            if (CoreBase.Game.User.AllianceRole != AllianceMemberRoleType.None)
            {
                if(CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Chieftain || CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Elder)
                {
                    if (_tabs.TabsCount == 3) // required to insert management tab
                    {
                        AddAllianceManagementTabControl();
                        // The management tab is appended as tab 3, then InsertTab(3, 2) is called
                        // with that index and position 2, its place in the four-tab layout.
                        _tabs.InsertTab(3, 2);
                    }
                }
                else
                {
                    if (_tabs.TabsCount == 4) // required to remove management tab
                        _tabs.RemoveTab(2);
                }
            }
        }

        // A removal selects index 1 (the list tab when the non-member layout was just built); a
        // saved index of 3 with only three tabs falls back to 2, the last tab; otherwise the saved
        // index is reused.
        if (UpdateTypes.Remove.Equals(type))
            index = 1;
        else if (_tabs.TabsCount == 3 && index == 3) // if management tab was removed select first tab
            index = 2;

        _tabs.SetSelectedIndex(index, true);
        Update();
    }
    #endregion
}
