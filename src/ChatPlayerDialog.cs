/*
 * Builds a shaded dialog whose content is a caption showing the chat connection title and a
 * ChatPlayerBlock built from the dialog's Data.
 */
using UnityEngine;
using Braredex.Vikings.Server.API;

public class ChatPlayerDialog : DynamicDialog
{
	private DialogCaptionControl caption;
	private ChatPlayerBlock		block;

	public ChatPlayerDialog() : base("EmptyDialogWithShading", new Point(569, 642))
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		// The caption is added before the player block.
		this.CreateDialogCaprion();
		this.CreatePlayerBlock();
	}

	private void CreatePlayerBlock()
	{
		this.block	= new ChatPlayerBlock(this.Data);
		this.AddChild(this.block);
	}

	protected virtual void CreateDialogCaprion()
	{
		this.caption		= new DialogCaptionControl(null, null, 570);
		this.caption.Text	= Language.Chat_Dialog.Connected_Win_Name;
		this.AddChild(this.caption);
	}
}
