/*
 * Management tab for the current user's clan: a scroll of menu blocks, each with a numeric menu
 * type. Selecting a block opens the matching dialog or panel. The set of blocks depends on the
 * user's role and is rebuilt when the user's own membership entry changes. The request counters on
 * blocks 10 and 11 follow server request events, and they also follow the request panels once
 * those are opened.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceManagementTabControl : DynamicControl
{
	/// <summary>
	/// Menu blocks of the current build, keyed by menu type. The dictionary is replaced on every
	/// CreateScroll, so counts set on the old blocks are lost.
	/// </summary>
	private Scroll _scroll;

	private Dictionary<int, AllianceMenuBlockControl> _blocks;

	/// <summary>
	/// Stays true for three frames after a selection, and further selections in that window are
	/// ignored, so a double tap opens only one panel.
	/// </summary>
	private bool _SelectedBlockInProgress;

	public AllianceManagementTabControl() : base("EmptyControlWithBackground")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.AllianceManager.AllianceMemberChanged -= new ParameterHandler<AllianceMemberEventData>(this.AllianceMemberChangedHandler);
		CoreBase.Server.Alliance.RequestsInfo -= new ParameterHandler<AllianceRequestEventData>(this.RequestsInfoHandler);
		CoreBase.Server.Alliance.RequestsRemove -= new ParameterHandler<AllianceRequestEventData>(this.RequestsRemoveHandler);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		base.IsFlexibleHeight = base.IsFlexibleWidth = true;
		this.TopBorder();
		this.AddTopSpacing();
		this.CreateScroll();
		this.AddBottomSpacing();
		this.Update();
		CoreBase.Game.AllianceManager.AllianceMemberChanged += new ParameterHandler<AllianceMemberEventData>(this.AllianceMemberChangedHandler);
		CoreBase.Server.Alliance.RequestsInfo += new ParameterHandler<AllianceRequestEventData>(this.RequestsInfoHandler);
		CoreBase.Server.Alliance.RequestsRemove += new ParameterHandler<AllianceRequestEventData>(this.RequestsRemoveHandler);
		// Requests are fetched only after the handlers are attached, so the reply is counted by
		// RequestsInfoHandler.
		CoreBase.Server.Alliance.GetAllianceRequests();
	}

	private void CreateScroll()
	{
		// The first call adds the scroll; later calls reuse it and only clear its children.
		if (!this._childs.Contains(this._scroll))
		{
			this._scroll = (Scroll)base.AddChild(new Scroll(), -1);
		}
		else
		{
			this._scroll.CleanChilds();
		}
		List<int> menuTypes = new List<int>()
		{
			9,
			10,
			11,
			12,
			13,
			14
		};
		// Types 15 and 16 are added only for the leader role, so the leader sees eight blocks and
		// every other role sees six.
		if (CoreBase.Game.User.AllianceRole == AllianceMemberRoleType.Leader)
		{
			menuTypes.Add(15);
			menuTypes.Add(16);
		}
		this._blocks = new Dictionary<int, AllianceMenuBlockControl>();
		foreach (int menuType in menuTypes)
		{
			AllianceMenuBlockControl allianceMenuBlockControl = (AllianceMenuBlockControl)this._scroll.AddChild(new AllianceMenuBlockControl(menuType, 0, "AlliancePanel/AllianceMenuBlockControl"), -1);
			this._blocks.Add(menuType, allianceMenuBlockControl);
			allianceMenuBlockControl.Selected += new ParameterHandler<int>(this.BlockSelectedHandler);
		}
		this.Update();
	}

	private void RemoveAllianceFirstStep()
	{
		// First of two confirmations: Yes opens the second one, and No steps back.
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouSureYouWantToDisbandClanAllResourcesExpendedOnItsCreationWillBeLost, new Action(this.RemoveAllianceSecondStep), Language.Common.Yes, new Action(PanelManager.Back), Language.Common.Noo, false);
	}

	private void RemoveAllianceSecondStep()
	{
		PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.YouSureYouWantToDisbandClan, () => {
			// Sends the delete with a system message formatted with the clan's name, then plays a
			// sound and closes every panel.
			CoreBase.Server.Alliance.DeleteAlliance(string.Format(Language.Types_Of_System_Messages.Message[4].ToString(), CoreBase.Game.User.Alliance.Name));
			SoundManager.Instance.PlaySoundByName("alliance_dissolved", string.Empty);
			PanelManager.CloseAll();
		}, Language.Common.Yes, () => {
			// Steps back twice, once for each of the two confirmation dialogs that were opened.
			PanelManager.Back();
			PanelManager.Back();
		}, Language.Common.Noo, false);
	}

	private void AllianceMemberChangedHandler(AllianceMemberEventData data)
	{
		// Only the first entry of the event list is checked. If it is the current user, the blocks
		// are rebuilt, which picks up a role change.
		if (data.List[0].User.Id == CoreBase.Game.User.Id)
		{
			this.CreateScroll();
		}
	}

	private void BlockSelectedHandler(int type)
	{
		if (this._SelectedBlockInProgress)
		{
			return;
		}
		this._SelectedBlockInProgress = true;
		Helper.WaitFrame(3, () => {
			this._SelectedBlockInProgress = false;
		}, null);
		switch (type)
		{
			case 9:
			{
				PanelData panelData = new PanelData();
				panelData.Set("caption", Language.Alliance_PlayerIn_Dialog.EnlistmentToClan);
				PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceStatusChangeDialog>(), panelData, -1f);
				break;
			}
			case 10:
			{
				PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceIncomingRequestsPanel>(), null, -1f);
				AllianceIncomingRequestsPanel panel = PanelManager.Instance.GetPanel<AllianceIncomingRequestsPanel>();
				// Keeps block 10's counter in step with the count reported by the incoming
				// requests panel.
				panel.UpdateCounters += new ParameterHandler<int>(this.UpdateIncomingCountersHandler);
				break;
			}
			case 11:
			{
				PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceOutcomingRequestsPanel>(), null, -1f);
				AllianceOutcomingRequestsPanel outgoingRequestsPanel = PanelManager.Instance.GetPanel<AllianceOutcomingRequestsPanel>();
				if (outgoingRequestsPanel != null)
				{
					outgoingRequestsPanel.UpdateCounters += new ParameterHandler<int>(this.UpdateOutcomingCountersHandler);
				}
				break;
			}
			case 12:
			{
				PanelData panelData = new PanelData();
				panelData.Set("caption", Language.Alliance_PlayerIn_ChangeName_Screen.Win_Name);
				PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceChangeNameDialog>(), panelData, -1f);
				break;
			}
			case 13:
			{
				PanelData panelData = new PanelData();
				panelData.Set("caption", Language.Alliance_PlayerIn_Dialog.EditClanEmblem);
				panelData.Set("saveGerb", true);
				panelData.Set("gerb", CoreBase.Game.User.Alliance.Gerb);
				panelData.Set("wasClanMember", true);
				PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceCrestEditDialog>(), panelData, -1f);
				break;
			}
			case 14:
			{
				PanelData panelData = new PanelData();
				panelData.Set("caption", Language.Alliance_PlayerIn_Dialog.ChangeDescription);
				PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceChangeDescriptionDialog>(), panelData, -1f);
				break;
			}
			case 15:
			{
				// Types 15 and 16 act normally only when the current city has no CityPhantom.
				// Otherwise type 15 shows a warning alert, and type 16 opens the leave warning
				// instead of starting the disband confirmations.
				if (CoreBase.Game.User.CurrentCity.CityPhantom == null)
				{
					PanelManager.OpenChangeLeaderPanel(false);
					break;
				}
				else
				{
					PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.Warnings[107], new Action(PanelManager.Back), Language.Common.Close, null, null, false);
					break;
				}
			}
			case 16:
			{
				if (CoreBase.Game.User.CurrentCity.CityPhantom == null)
				{
					this.RemoveAllianceFirstStep();
					break;
				}
				else
				{
					PanelManager.OpenAllianceLeaveWarning();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Cancels an outgoing request whose target user is already a clan member and returns true. It
	/// returns false when the member list is null or the user is not found. Because it is called
	/// while counting, counting itself can send cancel requests.
	/// </summary>
	private static bool CheckRequest(AllianceRequestData data)
	{
		if (CoreBase.Game.User.AllianceMembers == null)
		{
			return false;
		}
		List<AllianceMemberData> list = CoreBase.Game.User.AllianceMembers.List;
		using (List<AllianceMemberData>.Enumerator enumerator = list.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.User.Id != data.User.Id)
				{
					continue;
				}
				CoreBase.Server.Alliance.CancelRequestToUser(data.Key);
				return true;
			}
		}
		return false;
	}

	private void RequestsInfoHandler(AllianceRequestEventData data)
	{
		// A value of -1 means no outgoing request has been counted, and in that case the outgoing
		// counter is left as it is. The first counted outgoing request moves it to 0 and then to
		// 1.
		int sentCount = -1;
		int receivedCount = 0;
		data.List.ForEach((AllianceRequestData request) => {
			MessageType type = request.Type;
			if (type == MessageType.Incoming)
			{
				receivedCount++;
				return;
			}
			if (type != MessageType.Outgoing)
			{
				return;
			}
			if (!AllianceManagementTabControl.CheckRequest(request))
			{
				if (sentCount < 0)
				{
					sentCount = 0;
				}
				sentCount++;
			}
		});
		// Example: two incoming and three outgoing requests, one of them to a current member, give
		// receivedCount 2 and sentCount 2. A full list sets block 10 to 2, while a partial update
		// adds 2 to its current count.
		AllianceMenuBlockControl item = this._blocks[10];
		if (data.IsList)
		{
			item.UpdateCount(receivedCount);
		}
		else
		{
			item.UpdateCount(item.Count + receivedCount);
		}
		if (sentCount >= 0)
		{
			this._blocks[11].UpdateCount(sentCount);
		}
	}

	private void RequestsRemoveHandler(AllianceRequestEventData data)
	{
		// Each removal event lowers the incoming counter by one, whatever the event carries, and
		// never below zero.
		AllianceMenuBlockControl item = this._blocks[10];
		if (item.Count > 0)
		{
			item.UpdateCount(item.Count - 1);
		}
	}

	private void UpdateIncomingCountersHandler(int count)
	{
		AllianceMenuBlockControl item;
		if (this._blocks.TryGetValue(10, out item))
		{
			item.Count = count;
		}
	}

	private void UpdateOutcomingCountersHandler(int count)
	{
		AllianceMenuBlockControl item;
		if (this._blocks.TryGetValue(11, out item))
		{
			item.Count = count;
		}
	}

	/// <summary>
	/// Virtual layout hooks for subclasses: bottom spacing of 14, top spacing of 16, and no top
	/// border by default.
	/// </summary>
	protected virtual void AddBottomSpacing()
	{
		base.AddChild(new VBorderSpacingControl(0xe), -1);
	}

	protected virtual void AddTopSpacing()
	{
		base.AddChild(new VBorderSpacingControl(0x10), -1);
	}

	protected virtual void TopBorder()
	{
	}
}
