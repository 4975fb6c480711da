/*
 * Drives AllianceManager with server messages handed in through ManagerHub.Deliver and checks what
 * lands on the User from NewUser. Each test attaches a collecting handler, delivers add, update
 * and remove messages in turn, and detaches the handler. It then asserts both the stored state and
 * the order of announcements.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Xunit;

public class AllianceManagerTests
{
	private readonly AllianceManager _manager = ManagerHub.Get<AllianceManager>();
	/// <summary>
	/// xUnit builds a new instance for each test, so every test gets its own User. The manager
	/// comes from the hub's per-type cache.
	/// </summary>
	private readonly User _user = ManagerHub.NewUser();

	[Fact]
	public void JoiningSettingsTheAllianceAndLeavingClearsIt()
	{
		var changes = new List<UpdateTypes>();
		ParameterHandler<UpdateTypes> handler = changes.Add;
		_manager.AllianceChanged += handler;

		ManagerHub.Deliver("{'e':'aln.add','aln':{'aid':7,'n':'Wolves','t':'WLF'}}");
		Assert.Equal(7, _user.Alliance.Id);
		Assert.Equal("WLF", _user.Alliance.Tag);

		// This update carries no 't', yet the tag asserted below must survive from the add
		// message, so an update merges into the stored alliance instead of replacing it.
		ManagerHub.Deliver("{'e':'aln.upd','aln':{'aid':7,'n':'Bears'}}");
		Assert.Equal("Bears", _user.Alliance.Name);
		Assert.Equal("WLF", _user.Alliance.Tag);

		ManagerHub.Deliver("{'e':'aln.rmv'}");
		_manager.AllianceChanged -= handler;

		Assert.Null(_user.Alliance);
		Assert.Equal(AllianceMemberRoleType.None, _user.AllianceRole);
		Assert.Equal(new[] { UpdateTypes.Add, UpdateTypes.Update, UpdateTypes.Remove }, changes);
	}

	[Fact]
	public void MembersGiveTheOwnRoleAndRemovedMembersLeaveTheList()
	{
		// Matches the 'uid' of the first member row, which is how that row's role becomes the
		// user's own role: 'rid' 5 gives Leader and 'rid' 1 gives Member.
		_user.Id = 42;
		Data.UserData removed = null;
		ParameterHandler<Data.UserData> handler = user => removed = user;
		_manager.AllianceMemberRemoved += handler;

		ManagerHub.Deliver("{'e':'mmb.add','mmb':[{'uid':42,'rid':5},{'uid':43,'rid':1}]}");
		Assert.Equal(AllianceMemberRoleType.Leader, _user.AllianceRole);
		Assert.Equal(2, _user.AllianceMembers.List.Count);

		// Updating an existing member changes its role in place, so the list still holds two rows.
		ManagerHub.Deliver("{'e':'mmb.upd','mmb':[{'uid':42,'rid':1}]}");
		Assert.Equal(AllianceMemberRoleType.Member, _user.AllianceRole);
		Assert.Equal(2, _user.AllianceMembers.List.Count);

		ManagerHub.Deliver("{'e':'mmb.del','usr':{'uid':43}}");
		_manager.AllianceMemberRemoved -= handler;

		Assert.Equal(43, removed.Id);
		Assert.Single(_user.AllianceMembers.List);
	}

	[Fact]
	public void HelpRequestsComeAndGo()
	{
		int changed = 0;
		EmptyHandler handler = () => changed++;
		_manager.AllianceHelpRequestsChanged += handler;

		ManagerHub.Deliver("{'e':'hrq.add','hrq':[{'hid':'h1','tp':1,'pkk':'q1'}]}");
		Assert.True(_user.ContainsUserHelpRequest((Braredex.Vikings.Server.API.Dictionary.HelpType)1, "q1"));
		ManagerHub.Deliver("{'e':'hrq.del','hid':'h1'}");
		Assert.False(_user.ContainsUserHelpRequest((Braredex.Vikings.Server.API.Dictionary.HelpType)1, "q1"));

		ManagerHub.Deliver("{'e':'hur.add','hur':[{'hid':'a'},{'hid':'b'}]}");
		ManagerHub.Deliver("{'e':'hur.del','ids':['a']}");
		_manager.AllianceHelpRequestsChanged -= handler;

		Assert.Equal("b", Assert.Single(_user.AllianceHelpRequests).RequestId);
		// Four announcements, one for each of the hrq.add, hrq.del, hur.add and hur.del messages.
		Assert.Equal(4, changed);
	}
}
