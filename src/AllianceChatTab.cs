/*
 * Shows the alliance chat room. It shows a warning control while the user has no alliance, and a
 * header plus the shared message list once alliance data arrives. CreateControls subscribes to the
 * server's alliance events and, for a user in an alliance, requests the alliance info. The answer
 * comes back through AllianceInfo, which builds the chat controls and then unsubscribes. Joining
 * or leaving an alliance swaps the warning and the chat controls. Each message row gets the
 * sender's role from the user's alliance member list.
 */
using UnityEngine;
using Data;
using Braredex.Vikings.Server.API;


public class AllianceChatTab : BaseChatTab
{
	private DynamicControl				_warningMessage;
	protected VBorderSpacingControl		_spacingoControl;
	private ChatAllianceHeader			_chatAllianceHeader;
	private AllianceData _allianceData;

	public AllianceChatTab() : base(ChatRoomType.Alliance)
	{

	}

	public override void Clean()
	{
		base.Clean();

		// Removing these two handlers does nothing harmful when CreateControls never added them
		// because the user had no alliance.
		CoreBase.Server.Alliance.AllianceAdded -= this.AllianceOnAllianceAdded;
		CoreBase.Server.Alliance.AllianceRemoved -= this.AllianceOnAllianceRemoved;
		CoreBase.Server.Alliance.AllianceInfo -= this.AllianceInfoGetted;
		CoreBase.Server.Alliance.AllianceRemoveUser -= this.AllianceRemoveUserHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		if (CoreBase.Game.User.Alliance == null)
		{
			this.AddWarningControl();
		}
		else
		{
			// The request goes out before the handler is attached; the reply is expected later
			// through the AllianceInfo event.
			CoreBase.Game.AllianceManager.GetAllianceInfo(CoreBase.Game.User.Alliance.Id);
			CoreBase.Server.Alliance.AllianceInfo += this.AllianceInfoGetted;
			CoreBase.Server.Alliance.AllianceRemoveUser += this.AllianceRemoveUserHandler;
		}

		CoreBase.Server.Alliance.AllianceAdded += this.AllianceOnAllianceAdded;
		CoreBase.Server.Alliance.AllianceRemoved += this.AllianceOnAllianceRemoved;
	}

	private void AllianceInfoGetted(AllianceData allianceData)
	{
		// The handler detaches itself first, so the chat controls are built only for the first
		// info reply.
		CoreBase.Server.Alliance.AllianceInfo -= this.AllianceInfoGetted;
		this._allianceData = allianceData;
		this.AddChatControls();
		this.Update();
	}

	private void AllianceOnAllianceRemoved()
	{
		// The header and base chat controls are torn down before the warning takes their place.
		this._allianceData = null;
		this.RemoveChatControls();
		this.AddWarningControl();
	}

	private void AllianceOnAllianceAdded(AllianceData allianceData)
	{
		this._allianceData = allianceData;
		this.RemoveWarningControl();
		this.AddChatControls();
	}

	private void AllianceRemoveUserHandler()
	{
		// This handler is attached only when User.Alliance was non-null in CreateControls; this
		// line reads its Id.
		CoreBase.Game.AllianceManager.GetAllianceInfo(CoreBase.Game.User.Alliance.Id);
	}

	protected virtual void AddHeader()
	{
		// The header is built from _allianceData, so that field must be set before AddChatControls
		// runs.
		this._spacingoControl	= new VBorderSpacingControl(10);
		this._chatAllianceHeader	= new ChatAllianceHeader(this._allianceData);

		this.AddChild(this._spacingoControl);
		this.AddChild(this._chatAllianceHeader);
	}

	protected override void AddChatControls()
	{
		this.AddHeader();

		// The header goes in first so that it sits above the message list and input that the base
		// adds.
		base.AddChatControls();

		// CreateMessages fills the container that base.AddChatControls just created, so it must
		// come after that call.
		this.CreateMessages();
	}

	protected override void RemoveChatControls()
	{
		// The null checks let this run when no header was ever added, for example from Clean while
		// only the warning was shown.
		if (this._spacingoControl != null)
		{
			this.RemoveChild(this._spacingoControl);
			this._spacingoControl.Clean();
		}

		if (this._chatAllianceHeader != null)
		{
			this.RemoveChild(this._chatAllianceHeader);
			this._chatAllianceHeader.Clean();
		}

		this._spacingoControl		= null;
		this._chatAllianceHeader		= null;

		base.RemoveChatControls();
	}

	protected override BaseMessage CreateMessage(ChatData message)
	{
		// The role stays NotMember when the sender's id is not in the current member list.
		AllianceMemberRoleType role = AllianceMemberRoleType.NotMember;

		var members = CoreBase.Game.User.AllianceMembers.List;
		
		for (int i = 0; i < members.Count; i++)
		{
			var member = members[i];

			if (member.User.Id != message.UserId)
				continue;

			role = member.Role;
			break;
		}

		return IoCSetup.Resolve<BaseMessage>(message, this._chatFieldControl, role);
	}

	private void AddWarningControl()
	{
		this._warningMessage		= this.AddChild(new DynamicControl("ChatPanel/ChatAllyanceWarning"));
		this.Update();
	}

	private void RemoveWarningControl()
	{
		// The early return makes a second call harmless when no warning is shown.
		if (this._warningMessage == null)
			return;

		this._warningMessage.Clean();
		this._warningMessage	= null;
	}
}
