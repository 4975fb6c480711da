/*
 * Lists alliance battle mails and fetches them from the server in pages of REQUEST_COUNT.
 * CreateControls shows a waiting placeholder and asks for the mail count. The count handler runs
 * once: it shows an empty notice or reads the first page, then subscribes to mail additions and
 * removals. Each BattleMailAdd batch replaces the placeholders with a scroll built on first use,
 * appends items newest first, and re-adds a load-more button while fewer mails are loaded than
 * counted. GetPrev and GetNext walk the scroll's item order so a details view can step between
 * mails.
 */
using System;
using Data;
using UnityEngine;

public class AllianceBattleMailList : DynamicControl
{
	#region Static

	private const int REQUEST_COUNT = 50;

	#endregion Static

	#region Fields

	protected BackgroundControl _bg;

	private Scroll _scroll;

	private NoBlock _noMail;

	private MailLoadMore _loadMore;

	private MailLoadMore _isLoading;

	/// <summary>
	/// Total count reported by the server; _loadedMail counts the items received so far, and
	/// together they decide whether more can be loaded.
	/// </summary>
	private int _mailCount;

	private int _loadedMail;

	#endregion Fields

	#region Constructors

	public AllianceBattleMailList()
		: base((string)null)
	{ }

	#endregion Constructors

	#region Events

	public event ParameterHandler<MailData> Clicked;

	#endregion Events

	#region Methods

	public override void Clean()
	{
		base.Clean();

		CoreBase.Server.Alliance.AllianceMailBattleQuantity -= AllianceMailBattleQuantityHandler;

		CoreBase.Server.Alliance.BattleMailAdd -= BattleMailAddHandler;
		CoreBase.Server.Alliance.BattleMailRemove -= BattleMailRemoveHandler;
		if (_loadMore != null)
		{
			_loadMore.Clicked -= LoadMoreHandler;
			_loadMore.Clean();
			_loadMore = null;
		}
	}

	/// <summary>
	/// Returns the mail of the item just above the one whose Key matches current, or null when
	/// current is first or not in the list. Children that are not mail items, such as the load-more
	/// button, are skipped.
	/// </summary>
	public MailData GetPrev(MailData current)
	{
		MailData prev = null;
		
		for (int i= 0; i< _scroll.ChildCount; i++)
		{
			AllianceBattleMailListItem mail = _scroll.GetChild(i) as AllianceBattleMailListItem;
			if (mail == null)
				continue;

			if (mail.Mail.Key == current.Key)
				return prev;

			prev = mail.Mail;
		}

		return null;
	}

	/// <summary>
	/// Returns the mail of the first item after the one matching current by Key, or null when
	/// current is last or absent.
	/// </summary>
	public MailData GetNext(MailData current)
	{
		bool find = false;

		for (int i = 0; i < _scroll.ChildCount; i++)
		{
			AllianceBattleMailListItem mail = _scroll.GetChild(i) as AllianceBattleMailListItem;

			if (mail == null)
				continue;

			if (mail.Mail.Key != current.Key)
			{
				if (find)
					return mail.Mail;
			}
			else
			{
				find = true;
			}
		}

		return null;
	}

	#endregion Methods

	#region Overrides

	protected override void CreateControls()
	{
		IsFlexibleWidth = IsFlexibleHeight = true;

		base.CreateControls();

		AddBackground();

		AddSpacing();

		_isLoading = _bg.AddChild<MailLoadMore>();
		_isLoading.LoadingText = Language.Mail_Dialog.LoadingMessages;
		_isLoading.IsWaiting = true;
		Update();

		CoreBase.Server.Alliance.AllianceMailBattleQuantity += AllianceMailBattleQuantityHandler;

		CoreBase.Server.Alliance.RequestAllianceMailBattleQuantity();
	}

	#endregion Overrides

	#region Events

	protected virtual void AddBackground()
	{
		_bg = (BackgroundControl)AddChild(new BackgroundControl(12, (string)null));
	}

	protected virtual void AddSpacing()
	{
		_bg.AddChild(new VBottomBorderSpacingControl(16));
	}

	#endregion Events

	#region Handlers

	private void AllianceMailBattleQuantityHandler(int count)
	{
		// Unsubscribed on the first call so later count events don't request pages again.
		CoreBase.Server.Alliance.AllianceMailBattleQuantity -= AllianceMailBattleQuantityHandler;

		_mailCount = count;

		if (_mailCount == 0)
		{
			if (_isLoading != null)
			{
				_isLoading.Clean();
				_isLoading = null;
			}

			_noMail = (NoBlock)_bg.AddChild(new NoBlock(Language.Mail_Dialog.NoLetters));
			_noMail.IsFlexibleHeight = true;
			AddSpacing();
			Update();

		}
		else if (_mailCount > REQUEST_COUNT)
		{
			// With 120 mails this calls ReadBattleMail(70, 50); counts of 50 or less are read in
			// one call as (0, count).
			CoreBase.Server.Alliance.ReadBattleMail(_mailCount - REQUEST_COUNT, REQUEST_COUNT);
		}
		else
		{
			CoreBase.Server.Alliance.ReadBattleMail(0, _mailCount);
		}

		CoreBase.Server.Alliance.BattleMailAdd += BattleMailAddHandler;
		CoreBase.Server.Alliance.BattleMailRemove += BattleMailRemoveHandler;
	}

	private void BattleMailAddHandler(AllianceBattleMailEventData data)
	{
		if (_isLoading != null)
		{
			_isLoading.Clean();
			_isLoading = null;
		}

		if (_noMail != null)
		{
			_noMail.Clean();
			_noMail = null;
		}

		if (_scroll == null)
		{
			// On the first batch CleanChilds drops the background and placeholders, so the
			// background and spacing are rebuilt before the scroll is added.
			CleanChilds();

			AddBackground();
			AddSpacing();

			_scroll = _bg.AddChild<Scroll>();
			_scroll.Sticked = false;
			_scroll.DisableInvisibleItems = true;
			_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
			AddSpacing();
		}

		// The load-more button is removed before appending so that it is added again below the new
		// items.
		if (_loadMore != null)
		{
			_loadMore.Clean();
			_loadMore = null;
		}

		// Sorting is per batch, newest first; a later batch is appended after the items already
		// shown.
		data.List.Sort((x, y) => y.Date.CompareTo(x.Date));

		foreach (ReportMailData mail in data.List)
		{
			AddMailItem(mail);
		}

		_loadedMail += data.List.Count;

		if (_mailCount > _loadedMail)
		{
			_loadMore = _scroll.AddChild<MailLoadMore>();
			_loadMore.Clicked += LoadMoreHandler;
			_loadMore.IsWaiting = false;
		}

		Update();
	}

	private void BattleMailRemoveHandler(AllianceBattleMailEventData data)
	{
		CoreBase.LogWarning("BattleMailRemoveHandler: no handler");
	}

	private void AddMailItem(ReportMailData mail)
	{
		AllianceBattleMailListItem item = IoCSetup.Resolve<AllianceBattleMailListItem>(mail);

		item.MailSelected += MailSelectedHandler;

		_scroll.AddChild(item);
	}

	private void MailSelectedHandler(MailListItem data)
	{
		if (data == null)
			return;

		if (Clicked != null)
			Clicked(data.Mail);
	}

	private void LoadMoreHandler()
	{
		if (_loadedMail >= _mailCount)
			return;

		// Continuing the 120 example: with 50 loaded, 70 remain, so this calls (20, 50). With 100
		// loaded, 20 remain and the else branch calls (0, 20), after which no button is added
		// again.
		if (_mailCount - _loadedMail > REQUEST_COUNT)
		{
			CoreBase.Server.Alliance.ReadBattleMail(_mailCount - _loadedMail - REQUEST_COUNT, REQUEST_COUNT);
		}
		else
		{
			CoreBase.Server.Alliance.ReadBattleMail(0, _mailCount - _loadedMail);
		}

		// The button stays in its waiting state until the next BattleMailAdd replaces it.
		if (_loadMore != null)
			_loadMore.IsWaiting = true;
	}

	private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		AllianceBattleMailListItem item = control as AllianceBattleMailListItem;

		if (item == null)
			return;

		// Items outside the visible area hide their content.
		item.SetContentVisible(isVisible);
	}

	#endregion Handlers
}
