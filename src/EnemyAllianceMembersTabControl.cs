/*
 * Lists another alliance's members in a scroll, grouped under one header per role. The list taken
 * from Members.List is sorted in place by role and then by name. A header is inserted before the
 * first member of each role. When the scroll reports that an item's visibility changed, the
 * handler turns the game object of that member row or header on or off.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class EnemyAllianceMembersTabControl : DynamicControl
{
	private readonly AllianceData _allianceData;

	private List<AllianceMemberData> _members;

	private Scroll _scroll;

	public EnemyAllianceMembersTabControl(AllianceData allianceData)
		: base("EmptyControlWithBackground")
	{
		_allianceData = allianceData;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = (IsFlexibleWidth = true);
		TopBorder();
		AddTopSpacing();
		_scroll = AddChild<Scroll>();
		_scroll.DisableInvisibleItems = true;
		_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
		AddBottomSpacing();
		_members = _allianceData.Members.List;
		_members.Sort((AllianceMemberData mmb1, AllianceMemberData mmb2) => string.Compare(mmb1.User.Name, mmb2.User.Name));
		UpdateMembersList();
	}

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddTopSpacing()
	{
		AddChild(new VBorderSpacingControl(16));
	}

	protected virtual void AddBottomSpacing()
	{
		AddChild(new VBorderSpacingControl(16));
	}

	private void UpdateMembersList()
	{
		if (_members == null)
		{
			return;
		}
		// Clears the old rows and resets the scroll position to (0, 0) before rebuilding.
		_scroll.CleanChilds();
		_scroll.ResetPosition(new Vector2(0f, 0f));
		// Sorts by Role enum value and then by Name. For example, Member Bo, Leader Al and Member
		// Ann become Leader Al, Member Ann, Member Bo, which gives: Leader header, Al, Member
		// header, Ann, Bo.
		_members.Sort((AllianceMemberData x, AllianceMemberData y) => (x.Role != y.Role) ? x.Role.CompareTo(y.Role) : string.Compare(x.User.Name, y.User.Name));
		AllianceRoleListControl leaderHeader = null;
		AllianceRoleListControl deputyHeader = null;
		AllianceRoleListControl officerHeader = null;
		AllianceRoleListControl memberHeader = null;
		AllianceRoleListControl recruitHeader = null;
		for (int i = 0; i < _members.Count; i++)
		{
			// Each role header is created only once, and grouping by role places it just before
			// that group. A role outside these five gets no header.
			if (_members[i].Role == AllianceMemberRoleType.Leader && leaderHeader == null)
			{
				leaderHeader = (AllianceRoleListControl)_scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Leader));
			}
			else if (_members[i].Role == AllianceMemberRoleType.Deputy && deputyHeader == null)
			{
				deputyHeader = (AllianceRoleListControl)_scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Deputy));
			}
			else if (_members[i].Role == AllianceMemberRoleType.Officer && officerHeader == null)
			{
				officerHeader = (AllianceRoleListControl)_scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Officer));
			}
			else if (_members[i].Role == AllianceMemberRoleType.Member && memberHeader == null)
			{
				memberHeader = (AllianceRoleListControl)_scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Member));
			}
			else if (_members[i].Role == AllianceMemberRoleType.Recruit && recruitHeader == null)
			{
				recruitHeader = (AllianceRoleListControl)_scroll.AddChild(new AllianceRoleListControl(AllianceMemberRoleType.Recruit));
			}
			_scroll.AddChild(new AllianceMemberInfoControl(_members[i], true, true));
		}
		Update();
	}

	private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		// Only member rows and role headers are toggled; any other child is left as it is.
		AllianceMemberInfoControl allianceMemberInfoControl = control as AllianceMemberInfoControl;
		if (allianceMemberInfoControl != null)
		{
			allianceMemberInfoControl.Instance.SetActive(isVisible);
			return;
		}
		AllianceRoleListControl allianceRoleListControl = control as AllianceRoleListControl;
		if (allianceRoleListControl != null)
		{
			allianceRoleListControl.Instance.SetActive(isVisible);
		}
	}
}
