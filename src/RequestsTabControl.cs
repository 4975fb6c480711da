/*
 * Tab with inbox and outbox subtabs of alliance requests, each showing a counter. Counts come from
 * the server's RequestsInfo event, subscribed in CreateControls and removed in Clean. Every event
 * recounts from scratch and pushes both counters to the tab buttons.
 */
using UnityEngine;
using Data;

public class RequestsTabControl : DynamicControl
{
	protected DynamicControl Layout;
	private TabControl _tabs;
	private int _incomingRequestsCount;
	private int _outcomingRequestsCount;
	
	public RequestsTabControl() : base("EmptyControlWithBackground")
	{
		
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		_incomingRequestsCount = 0;
		_outcomingRequestsCount = 0;
		CoreBase.Server.Alliance.RequestsInfo += UserRequestsInfoHandler;

		TopBorder();
		AddTopSpacing();

		// Layout must be assigned before AddTabSpacing, which adds its spacer to it.
		Layout = AddChild<FlexibleHorizontalLayout>();
		AddTabSpacing();
		_tabs = Layout.AddChild(new TabControl("AlliancePanel/AllianceTabButton")) as TabControl;
		AddTabSpacing();
		AllianceUserRequestsControl inbox = new AllianceUserRequestsControl(Braredex.Vikings.Server.API.MessageType.Incoming);
		_tabs.AddTab(inbox, string.Empty, "AlliancePanel/AllianceTabButton").Text = Language.Alliance_PlayerNotIn_Dialog.SubTab_Inbox;
		AllianceUserRequestsControl outbox = new AllianceUserRequestsControl(Braredex.Vikings.Server.API.MessageType.Outgoing);
		_tabs.AddTab(outbox, string.Empty, "AlliancePanel/AllianceTabButton").Text = Language.Alliance_PlayerNotIn_Dialog.SubTab_Outbox;
		_tabs.SetSelectedIndex(0, false);
	}

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddTopSpacing()
	{
		AddChild(new VBorderSpacingControl(16));
	}

	protected virtual void AddTabSpacing()
	{
		Layout.AddChild(new SpacingControl(16, 2));
	}

	private void UpdateTabsCounters()
	{
		// Button index 0 is the inbox and 1 the outbox, matching the AddTab order.
		TabButton button = _tabs.GetTabButton(0);
		button.Counter = _incomingRequestsCount;
		button.UpdateCounter();
		button = _tabs.GetTabButton(1);
		button.Counter = _outcomingRequestsCount;
		button.UpdateCounter();
	}

	private void UserRequestsInfoHandler( AllianceRequestEventData requests )
	{
		// Example: 3 Incoming and 1 Outgoing entries give counters 3 and 1; entries of any other
		// type count toward neither.
		_incomingRequestsCount = _outcomingRequestsCount = 0;
		foreach (AllianceRequestData data in requests.List)
		{
			if (data.Type == Braredex.Vikings.Server.API.MessageType.Incoming)
				_incomingRequestsCount = _incomingRequestsCount + 1;
			if (data.Type == Braredex.Vikings.Server.API.MessageType.Outgoing)	
				_outcomingRequestsCount = _outcomingRequestsCount + 1;
		}
		UpdateTabsCounters();
	}
}
