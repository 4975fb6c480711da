/*
 * Members tab for the current user's clan. A scroll shows a loading row until the member list is
 * available, then lists the members sorted by role with a header before each role group. Member
 * additions and removals rebuild the whole list one frame later, while member changes update the
 * matching rows in place. Rows and headers that leave the visible area have their game objects
 * deactivated.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceMembersTabControl : DynamicControl
{
	private List<AllianceMemberData> _members;

	protected Scroll _scroll;

	/// <summary>
	/// Loading row shown until the first successful UpdateMembersList; it is null afterwards.
	/// </summary>
	private MailLoadMore _isLoading;

	public AllianceMembersTabControl() : base("EmptyControlWithBackground")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Alliance.AllianceAddMember -= new ParameterHandler<AllianceMemberEventData>(this.AllianceAddMemberHandler);
		CoreBase.Server.Alliance.AllianceMemberRemoved -= new ParameterHandler<UserData>(this.AllianceMemberRemovedHandler);
		CoreBase.Game.AllianceManager.AllianceMemberChanged -= new ParameterHandler<AllianceMemberEventData>(this.AllianceMemberUpdateHandler);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		base.IsFlexibleHeight = base.IsFlexibleWidth = true;
		this.TopBorder();
		this.AddTopSpacing();
		this._scroll = base.AddChild<Scroll>();
		// With DisableInvisibleItems set, the scroll reports visibility changes, and
		// ItemVisibleChangedHandler turns them into activating or deactivating rows.
		this._scroll.DisableInvisibleItems = true;
		this._scroll.ItemVisibleChanged += new Parameter2Handler<DynamicControl, bool>(this.ItemVisibleChangedHandler);
		this.AddBottomSpacing();
		this._isLoading = this._scroll.AddChild<MailLoadMore>();
		this._isLoading.LoadingText = Language.Mail_Dialog.LoadingMessages;
		this._isLoading.IsWaiting = true;
		CoreBase.Server.Alliance.AllianceAddMember += new ParameterHandler<AllianceMemberEventData>(this.AllianceAddMemberHandler);
		CoreBase.Server.Alliance.AllianceMemberRemoved += new ParameterHandler<UserData>(this.AllianceMemberRemovedHandler);
		CoreBase.Game.AllianceManager.AllianceMemberChanged += new ParameterHandler<AllianceMemberEventData>(this.AllianceMemberUpdateHandler);
		// If the list is not yet available, this returns early and the loading row stays.
		this.UpdateMembersList();
	}

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddBottomSpacing()
	{
		base.AddChild(new VBorderSpacingControl(0xe), -1);
	}

	protected virtual void AddTopSpacing()
	{
		base.AddChild(new VBorderSpacingControl(0xe), -1);
	}

	private void AllianceAddMemberHandler(AllianceMemberEventData data)
	{
		// The rebuild is deferred by one frame through Helper.Wait1Frame instead of running inside
		// the event.
		Helper.Wait1Frame(new Action(this.UpdateMembersList), null);
	}

	private void AllianceMemberRemovedHandler(UserData data)
	{
		Helper.Wait1Frame(new Action(this.UpdateMembersList), null);
	}

	private void AllianceMemberUpdateHandler(AllianceMemberEventData data)
	{
		// Rows are matched to event entries by user id. A row whose member is not in the event is
		// left unchanged, and only the first matching entry is applied.
		for (int i = 0; i < this._scroll.ChildCount; i++)
		{
			AllianceMemberInfoControl child = this._scroll.GetChild(i) as AllianceMemberInfoControl;
			if (child == null)
			{
				continue;
			}
			for (int j = 0; j < data.List.Count; j++)
			{
				if (data.List[j].User.Id != child.MemberId)
				{
					continue;
				}
				child.UpdateInfo(data.List[j]);
				break;
			}
		}
	}

	private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		AllianceMemberInfoControl item = control as AllianceMemberInfoControl;
		if (item != null)
		{
			// Only member rows and role headers are toggled; every other child of the scroll is
			// left as it is.
			item.Instance.SetActive(isVisible);
		}
		else
		{
			AllianceRoleListControl allianceRoleListControl = control as AllianceRoleListControl;
			if (allianceRoleListControl != null)
			{
				allianceRoleListControl.Instance.SetActive(isVisible);
			}
		}
	}

	private void UpdateMembersList()
	{
		this._members = CoreBase.Game.User.AllianceMembers.List;
		// A null list leaves the current contents, including the loading row, untouched.
		if (this._members == null)
		{
			return;
		}
		if (this._isLoading != null)
		{
			this._isLoading.Clean();
			this._isLoading = null;
		}
		this._scroll.CleanChilds();
		this._scroll.ResetPosition(new Vector2());
		// Sorts the shared member list in place by role, so each role's members are contiguous and
		// one header per role is enough. The order of the role values decides the order of the
		// groups.
		this._members.Sort((AllianceMemberData x, AllianceMemberData y) => x.Role.CompareTo(y.Role));
		AllianceRoleListControl leaderHeader = null;
		AllianceRoleListControl deputyHeader = null;
		AllianceRoleListControl officerHeader = null;
		AllianceRoleListControl veteranHeader = null;
		AllianceRoleListControl memberHeader = null;
		// Example: one leader and two plain members give a Leader header with one row and a Member
		// header with two rows, in sorted order. A role with no members gets no header.
		for (int i = 0; i < this._members.Count; i++)
		{
			if (this._members[i].Role == AllianceMemberRoleType.Leader && leaderHeader == null)
			{
				leaderHeader = (AllianceRoleListControl)this._scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Leader), -1);
			}
			else if (this._members[i].Role == AllianceMemberRoleType.Deputy && deputyHeader == null)
			{
				deputyHeader = (AllianceRoleListControl)this._scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Deputy), -1);
			}
			else if (this._members[i].Role == AllianceMemberRoleType.Officer && officerHeader == null)
			{
				officerHeader = (AllianceRoleListControl)this._scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Officer), -1);
			}
			else if (this._members[i].Role == AllianceMemberRoleType.Veteran && veteranHeader == null)
			{
				veteranHeader = (AllianceRoleListControl)this._scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Veteran), -1);
			}
			else if (this._members[i].Role == AllianceMemberRoleType.Member && memberHeader == null)
			{
				memberHeader = (AllianceRoleListControl)this._scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Member), -1);
			}
			this._scroll.AddChild(new AllianceMemberInfoControl(this._members[i], false, true), -1);
		}
		this.Update();
	}
}
