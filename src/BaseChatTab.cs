/*
 * Base class for chat tabs that owns the message list and input field for one room type, kept in
 * step with ChatManager. AddChatControls subscribes to new messages and builds the container and
 * the input. RemoveChatControls undoes this and also drops any pending bookmark subscriptions;
 * Clean calls it before the base cleanup. Subclasses place headers around these controls and
 * supply CreateMessage to build each row. The input's mark button opens the bookmarks panel, and
 * the chosen point is appended to the input text as a tag until that panel closes.
 */
using UnityEngine;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class BaseChatTab : DynamicControl
{
	public				Transform			ScrollContent;
	/// <summary>
	/// This value is fixed at construction. It filters which ChatManager messages this tab shows
	/// and is passed to IoC when the input control is resolved.
	/// </summary>
	private readonly	ChatRoomType		_roomType;
	private				ChatListBox			_messagesContainer;
	
	protected			ChatInputFieldControl	_chatFieldControl;

	public bool InputFieldsEnabled
	{
		set
		{
			// A value set while no input control exists is ignored.
			if (_chatFieldControl != null)
				_chatFieldControl.InputFieldsEnabled = value;
		}
	}

	protected BaseChatTab(ChatRoomType roomType) : base("ChatPanel/ChatControl")
	{
		this._roomType = roomType;
	}

	public override void Clean()
	{
		// Chat controls are removed first, so the ChatManager and bookmark handlers are detached
		// before the control itself is cleaned.
		this.RemoveChatControls();

		base.Clean();
	}

	protected virtual void AddChatControls()
	{
		CoreBase.Game.ChatManager.MessagesAdded += this.ChatManagerMessagesAddHandler;

		this.AddMessgeContainer();
		this.AddInputControl();

		this.Update();
	}

	protected virtual void RemoveChatControls()
	{
		CoreBase.Game.ChatManager.MessagesAdded -= this.ChatManagerMessagesAddHandler;
		CoreBase.Game.MailManager.BookmarkSelected -= this.BookmarkSelectedHandler;
		PanelManager.Instance.PanelClosed -= this.BookmarkCloseHandler;

		this.RemoveMessageContainer();
		this.RemoveInputControl();

		this.Update();
	}

	protected abstract BaseMessage CreateMessage(ChatData message);

	protected void AddMessgeContainer()
	{
		// Rows that scroll out of view are reported through ItemVisibleChanged, and the handler
		// below deactivates them.
		this._messagesContainer	= new ChatListBox
		{
			DisableInvisibleItems	= true
		};

		this._messagesContainer.ItemVisibleChanged += this.ItemVisibleChangedHandler;

		this.AddChild(this._messagesContainer);

		// ScrollContent exposes the container's transform; RemoveMessageContainer sets it back to
		// null.
		this.ScrollContent	= this._messagesContainer.Instance.transform;
	}

	protected void AddInputControl()
	{
		this._chatFieldControl	= IoCSetup.Resolve<ChatInputFieldControl>(_roomType);

		this._chatFieldControl.AddMarkClicked += this.MarkClickHandler;

		this.AddChild(this._chatFieldControl);
	}

	protected void RemoveMessageContainer()
	{
		if (this._messagesContainer == null)
			return;

		this._messagesContainer.Clean();
		this._messagesContainer	= null;

		this.ScrollContent = null;
	}

	protected void RemoveInputControl()
	{
		if (this._chatFieldControl == null)
			return;

		this.RemoveChild(this._chatFieldControl);
		this._chatFieldControl.AddMarkClicked -= this.MarkClickHandler;

		this._chatFieldControl.Clean();
		this._chatFieldControl	= null;
	}

	protected bool IsBlockeUser(ChatData message)
	{
		// Returns true when the sender's id is absent from BlacklistUsers.
		return !CoreBase.Game.User.BlacklistUsers.ContainsKey(message.UserId);
	}

	protected void CreateMessages()
	{
		List<ChatData> messagesData = CoreBase.Game.ChatManager.GetMessages(this._roomType);
		for (int i = 0; i < messagesData.Count; i++)
			this.AddMessage(messagesData[i]);
	}

	private void AddMessage(ChatData message)
	{
		// While the user's alliance id is 0, the alliance tab discards every message;
		// User.Alliance must be non-null here.
		if (this._roomType == ChatRoomType.Alliance
			&& CoreBase.Game.User.Alliance.Id == 0)
		{
			return;
		}

		if (message.RoomType != this._roomType)
			return;

		// The list is capped at 50 rows. For example, with 50 shown, the oldest row is cleaned
		// before the 51st is added. Each pass cleans the first child, so the loop ends only if
		// that lowers ChildCount.
		while (this._messagesContainer.ChildCount >= 50)
		{
			DynamicControl control	= this._messagesContainer.GetChild(0);
			control.Clean();
		}

		this._messagesContainer.AddChild(this.CreateMessage(message));
	}

	//--------------------------------------------------------------------------

	void MarkClickHandler()
	{
		PanelManager.OpenBookmarksPanel(forMail: true);
		CoreBase.Game.MailManager.BookmarkSelected += this.BookmarkSelectedHandler;
		// Removing the handler before adding it keeps a single PanelClosed subscription across
		// repeated clicks.
		PanelManager.Instance.PanelClosed -= this.BookmarkCloseHandler;
		PanelManager.Instance.PanelClosed += this.BookmarkCloseHandler;
	}

	void BookmarkCloseHandler(DynamicControl control)
	{
		// PanelClosed fires for any panel; only closing the bookmarks panel ends the bookmark
		// session.
		if (control is BookmarksPanel)
		{
			CoreBase.Game.MailManager.BookmarkSelected -= this.BookmarkSelectedHandler;
			PanelManager.Instance.PanelClosed -= this.BookmarkCloseHandler;
		}
	}

	void ChatManagerMessagesAddHandler(ChatData message)
	{
		this.AddMessage(message);
		this._messagesContainer.Update();
	}

	void BookmarkSelectedHandler(Point bookmarkPosition)
	{
		string text = this._chatFieldControl.CurrentText;
		// Builds a tag with a trailing space. For example, point (3,4,0) gives "[mp=3:4:0]", then
		// the UI coordinate text, then "[/mp] ".
		string str	= string.Format("[mp={0}:{1}:{2}]{3}[/mp] ", bookmarkPosition.X, bookmarkPosition.Y, bookmarkPosition.Z, Helper.CoordToUIString(bookmarkPosition));

		int limit = this._chatFieldControl.CharacterLimit;
		// A limit of 0 means no limit. Otherwise the whole tag is dropped rather than cut when the
		// text would exceed the limit.
		if(limit != 0 && text.Length + str.Length > limit)
			return;

		this._chatFieldControl.CurrentText = text + str;
	}

	void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		BaseMessage message	= control as BaseMessage;
		// Children that are not BaseMessage rows are left untouched.
		if (message == null)
			return;

		message.SetActive(isVisible);
	}
}
