/*
 * Shows the private dialog with the user stored under "user", with the newest message at the
 * bottom, and loads older pages on demand. The first request loads by user id with no dialog key.
 * The first DialogLoad answer fixes the key and how many older messages remain, and each load-more
 * click then asks for up to ten messages before that point. DialogUpdate appends live messages
 * from the same dialog.
 */
using System;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class EnemyAllianceLeaderMailMessageList : DynamicControl
{
	private string _dialogKey = string.Empty;

	/// <summary>
	/// Counts the older messages not yet loaded; paging counts this down to zero.
	/// </summary>
	private int _currentStartIndex;

	private DynamicControl _lastMessage;

	private MailLoadMore _loadMore;

	private ListBox _listBox;

	public EnemyAllianceLeaderMailMessageList()
		: base(null)
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleWidth = (IsFlexibleHeight = true);
		AddChild(new VBottomBorderSpacingControl(3));
		_listBox = AddChild<ListBox>();
		_listBox.ListDirection = UIListBox.ListDirection.BottomToTop;
		CoreBase.Server.Mail.DialogLoad += DialogLoadHandler;
		CoreBase.Server.Mail.DialogUpdate += DialogUpdateHandler;
		_currentStartIndex = 0;
		RequestMore();
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Mail.DialogLoad -= DialogLoadHandler;
		CoreBase.Server.Mail.DialogUpdate -= DialogUpdateHandler;
	}

	private void RequestMore()
	{
		if (string.IsNullOrEmpty(_dialogKey))
		{
			CoreBase.Server.Mail.LoadUserDialog(GetData<UserStatistic>("user").User.Id, 10);
		}
		else
		{
			// The page is at most ten and no more than what remains. With 15 left, it requests 10
			// from index 6, leaving 5, then 5 from index 1, leaving 0. After that nothing more is
			// requested and the load-more button is removed.
			int pageSize = Mathf.Min(10, _currentStartIndex);
			if (pageSize <= 0)
			{
				return;
			}
			CoreBase.Server.Mail.LoadDialog(MailGroup.Private, _dialogKey, _currentStartIndex - pageSize + 1, pageSize);
			_currentStartIndex -= pageSize;
		}
		// Forcing creation shows the waiting button even on the first load, before the remaining
		// count is known.
		UpdateLoadMore(true);
		_loadMore.IsWaiting = true;
	}

	private void UpdateLoadMore(bool forceCreate = false)
	{
		if (_currentStartIndex > 0 || forceCreate)
		{
			if (_loadMore == null)
			{
				_loadMore = _listBox.AddChild<MailLoadMore>();
				_loadMore.Clicked += LoadMoreHandler;
			}
		}
		else if (_loadMore != null)
		{
			_loadMore.Clean();
			_loadMore = null;
		}
	}

	private void LoadMoreHandler()
	{
		RequestMore();
	}

	private void DialogLoadHandler(MailDialogLoadData data)
	{
		if (IsCreated)
		{
			LockUpdate(true);
			if (string.IsNullOrEmpty(_dialogKey))
			{
				// Only the first answer sets the count: a Count of 25 with 10 listed leaves 15.
				_currentStartIndex = data.Count - data.List.Count;
			}
			_dialogKey = data.Key;
			foreach (MailMessageData message in data.List)
			{
				MailMessageBlock mailMessageBlock = new MailMessageBlock(message, GetData<UserStatistic>("user").User);
				mailMessageBlock.Type = MailMessageBlock.MessageType.IsNotEnemyDialog;
				_listBox.AddChild(mailMessageBlock, _lastMessage);
				_lastMessage = mailMessageBlock;
			}
			UpdateLoadMore();
			if (_loadMore != null)
			{
				_loadMore.IsWaiting = false;
			}
			LockUpdate(false);
		}
	}

	private void DialogUpdateHandler(MailDialogEventData data)
	{
		if (!IsCreated)
		{
			return;
		}
		LockUpdate(true);
		foreach (DialogMailData dialogMail in data.List)
		{
			CoreBase.LogVerbose2("Key: " + dialogMail.Key);
			// Before a key is known, an update is matched by the other user's id; afterwards it is
			// matched by dialog key. Only the first match in each event is added and marked read.
			if (string.IsNullOrEmpty(_dialogKey) ? dialogMail.User.Id != GetData<UserStatistic>("user").User.Id : dialogMail.Key != _dialogKey)
			{
				continue;
			}
			MailMessageBlock mailMessageBlock = new MailMessageBlock(dialogMail.Message, GetData<UserStatistic>("user").User);
			mailMessageBlock.Type = MailMessageBlock.MessageType.IsNotEnemyDialog;
			_listBox.AddChild(mailMessageBlock);
			CoreBase.Server.Mail.MarkRead(MailGroup.Private, _dialogKey);
			break;
		}
		UpdateLoadMore();
		LockUpdate(false);
	}
}
