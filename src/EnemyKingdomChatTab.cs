/*
 * Chat tab for the enemy kingdom room: a spacer followed by the shared message list and input,
 * filled with the stored messages as soon as they are built.
 */
using UnityEngine;
using Braredex.Vikings.Server.API;

public class EnemyKingdomChatTab : BaseChatTab
{
	private VBorderSpacingControl		_spacingoControl;

	public EnemyKingdomChatTab() : base(ChatRoomType.EnemyKingdom)
	{

	}

	protected override void CreateControls()
	{
		base.CreateControls();

		this._spacingoControl			= new VBorderSpacingControl(10);
		this.AddChild(this._spacingoControl);

		this.AddChatControls();
	}

	protected override void AddChatControls()
	{
		base.AddChatControls();

		// CreateMessages must follow base.AddChatControls, because it adds rows to the container
		// that call creates.
		this.CreateMessages();
	}

	protected override BaseMessage CreateMessage(Data.ChatData message)
	{
		return IoCSetup.Resolve<BaseMessage>(message, this._chatFieldControl);
	}
}
