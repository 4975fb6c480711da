/*
 * Common chat tab: a VBorderSpacingControl(40) spacer above the shared message list and input,
 * built and filled right after the base controls.
 */
using Data;

public class CommonChatTab : BaseChatTab
{
	protected SpacingControl _spacingControl;

	public CommonChatTab() : base(Braredex.Vikings.Server.API.ChatRoomType.Common)
	{

	}

	protected override void CreateControls()
	{
		base.CreateControls();

		this.AddChatControls();
		this.CreateMessages();
	}

	protected virtual void AddHeader()
	{
		// AddHeader only creates the spacer, and AddChatControls adds it, so an override must
		// assign _spacingControl.
		this._spacingControl = new VBorderSpacingControl(40);
	}

	protected override void AddChatControls()
	{
		this.AddHeader();
		this.AddChild(this._spacingControl);

		base.AddChatControls();
	}

	protected override void RemoveChatControls()
	{
		if (this._spacingControl != null)
		{
			this.RemoveChild(this._spacingControl);
			this._spacingControl.Clean();
		}

		this._spacingControl = null;

		base.RemoveChatControls();
	}

	protected override BaseMessage CreateMessage(ChatData message)
	{
		// The message is resolved without a role argument, unlike the alliance tab.
		return IoCSetup.Resolve<BaseMessage>(message, this._chatFieldControl);
	}
}
