/*
 * Browses and searches alliances in pages of ALLIANCES_PER_PAGE. CreateControls builds the search
 * box and the scroll. With _withRequests it first loads the user's join requests and only then
 * runs Initialize, so _requestsList exists before any list arrives; otherwise Initialize runs at
 * once. Initialize restores a saved search or page count from Data and requests a list, which
 * AllianceListHandler renders sorted by power. Search text, search value and loaded count are kept
 * in Data, and Clean saves the scroll position, so reopening the control resumes where it was.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class AlliancesListControl : DynamicControl
{
	#region Fields

	private const int ALLIANCES_PER_PAGE = 20;

	private readonly bool _withRequests;

	private AllianceSearchControl _allianceSearchControl;

	private Scroll _scroll;

	private string _allianceName;

	private List<RequestData> _requestsList;

	private Dictionary<int, AllianceSearchItemControlContainer> _alliancesBlocks;

	private AllianceLoadMoreControl _loadMore;

	/// <summary>
	/// Number of alliances already requested from the start of the list; Clean saves it to Data as
	/// "allianceSearchCount".
	/// </summary>
	private int _currentStartIndex;

	/// <summary>
	/// Total number of alliances in the game from the last list reply; it is 0 until a reply
	/// arrives.
	/// </summary>
	private int _alliancesCount;

	/// <summary>
	/// Set by a search; it makes the next reply replace the scroll contents instead of appending to
	/// them.
	/// </summary>
	private bool _searched;

	#endregion Fields

	#region Constructors

	public AlliancesListControl(bool withRequests)
		: base("EmptyControlWithBackground")
	{
		_withRequests = withRequests;
	}

	#endregion Constructors

	#region Methods

	public override void Clean()
	{
		if (_scroll != null)
			_scroll.SavePosition(string.Empty);

		// On reopening, this many rows are requested at once, so the list comes back to the same
		// depth.
		if (Data != null)
			Data.Set("allianceSearchCount", _currentStartIndex);

		CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;
		CoreBase.Server.Alliance.AllianceList -= AllianceListHandler;
		CoreBase.Server.Alliance.Requests -= AllianceRequestsHandler;

		if (_allianceSearchControl != null)
		{
			_allianceSearchControl.OnClickEvent -= AllianceSearchHandler;
			_allianceSearchControl.OnChangedEvent -= AllianceSearchChangedHandler;
			_allianceSearchControl = null;
		}

		base.Clean();
	}

	#endregion Methods

	#region Overrides

	protected override void CreateControls()
	{
		base.CreateControls();

		IsFlexibleHeight = IsFlexibleWidth = true;

		_allianceName = string.Empty;
		_searched = false;
		_alliancesCount = 0;

		_alliancesBlocks = new Dictionary<int, AllianceSearchItemControlContainer>();

		TopBorder();

		AddSpacing();

		AddSearchControl();

		_scroll = AddChild<Scroll>();
		_scroll.Sticked = false;
		_scroll.ItemVisibleChanged += ItemVisibleChangedHandler;
		_scroll.DisableInvisibleItems = true;

		AddSpacing();

		if (_withRequests)
		{
			CoreBase.Server.Alliance.RequestsInfo += UserRequestsInfoHandler;
			CoreBase.Server.Alliance.GetUserRequests();
		}
		else
		{
			Initialize();
		}
	}

	#endregion Overrides

	#region Events

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddSpacing()
	{
		AddChild(new VBorderSpacingControl(14));
	}

	private void Initialize()
	{
		CoreBase.Server.Alliance.AllianceList += AllianceListHandler;

		_loadMore = _scroll.AddChild<AllianceLoadMoreControl>();
		_loadMore.IsWaiting = true;

		string allianceSearchValue = Data.Get<string>("allianceSearchValue");

		if (string.IsNullOrEmpty(allianceSearchValue))
		{
			int allianceSearchCount = Data.Get<int>("allianceSearchCount");

			// Nothing saved means a first open, which loads a single page.
			if (allianceSearchCount == 0)
				allianceSearchCount = ALLIANCES_PER_PAGE;

			CoreBase.Server.Alliance.AlliancesList(0, allianceSearchCount, LanguageInitializer.currentLang);
		}
		else
		{
			AllianceSearchHandler(allianceSearchValue);
		}
	}

	private void AddSearchControl()
	{
		_allianceSearchControl = IoCSetup.Resolve<AllianceSearchControl>();

		_allianceSearchControl.OnClickEvent += AllianceSearchHandler;
		_allianceSearchControl.OnChangedEvent += AllianceSearchChangedHandler;

		AddChild(_allianceSearchControl);

		if (Data.Contain("allianceSearchText"))
			_allianceSearchControl.AllyName = Data.Get<string>("allianceSearchText");
	}

	private void RequestMore()
	{
		if (_alliancesCount == 0)
			return;

		// For example, with 100 alliances and 40 already requested this asks for (40, 20) and
		// moves the index to 60. Near the end the count shrinks to what is left.
		int count = Mathf.Min(ALLIANCES_PER_PAGE, _alliancesCount - _currentStartIndex);

		CoreBase.Server.Alliance.AlliancesList(_currentStartIndex, count, LanguageInitializer.currentLang);

		_currentStartIndex += count;

		// forceCreate keeps the button while the reply is pending, even when the index has reached
		// the total.
		UpdateLoadMore(true);
		_loadMore.IsWaiting = true;
	}

	private void UpdateLoadMore(bool forceCreate = false)
	{
		// The button exists only while more alliances remain, or when forced; otherwise it is
		// removed.
		if (_currentStartIndex < _alliancesCount || forceCreate)
		{
			if (_loadMore != null)
				return;

			_loadMore = _scroll.AddChild<AllianceLoadMoreControl>();
			_loadMore.Clicked += LoadMoreHandler;
		}
		else
		{
			if (_loadMore == null)
				return;

			_loadMore.Clean();
			_loadMore = null;
		}
	}

	#endregion Events

	#region Nested

	private struct RequestData
	{
		#region Fields

		public int Key;

		public MessageType Type;

		#endregion Fields
	}

	#endregion Nested

	#region Handlers

	private void AllianceListHandler(AllianceEventData data)
	{
		_alliancesCount = data.AlliancesCountInGame;
		// Only the first reply moves the index here, because RequestMore already counted later
		// pages. For example, a first reply of 15 alliances out of 100 moves it by max(20, 15),
		// capped at 100, which is 20.
		if (_currentStartIndex == 0)
			_currentStartIndex += Mathf.Min(Mathf.Max(ALLIANCES_PER_PAGE, data.Alliances.Count), _alliancesCount - _currentStartIndex);
		LockUpdate(true);

		if (_loadMore != null)
		{
			_loadMore.Clean();
			_loadMore = null;
		}

		// Search results replace the list, while plain pages are appended.
		if (_searched)
			_scroll.CleanChilds();

		data.Alliances.Sort((x, y) => y.Power.CompareTo(x.Power));

		for (int i = 0; i < data.Alliances.Count; i++)
		{
			AllianceData allianceData = data.Alliances[i];

			// Lowercase substring filter on name or tag; an empty _allianceName matches every
			// alliance.
			if (!allianceData.Name.ToLower().Contains(_allianceName) && !allianceData.Tag.ToLower().Contains(_allianceName))
				continue;

			// A request counts as sent when any entry for this alliance's Id has a type other than
			// cancellation.
			bool sent = false;
			// Проверяем, отправляли ли мы заявку
			if (_withRequests)
			{
				for (int j = 0; j < _requestsList.Count; j++)
				{
					RequestData requestData = _requestsList[j];
					if (requestData.Key != allianceData.Id)
						continue;

					if (requestData.Type == MessageType.AllianceRequestCancelation)
						continue;

					sent = true;
					break;
				}
			}

			AllianceSearchItemControlContainer ac = IoCSetup.Resolve<AllianceSearchItemControlContainer>(allianceData, sent);
			_alliancesBlocks[allianceData.Id] = ac;

			_scroll.AddChild(ac);
		}

		// When the reply gives no total, the shown count falls back to the size of this reply.
		_allianceSearchControl.SetFindedAlliances(_alliancesCount == 0 ? data.Alliances.Count : _alliancesCount);

		UpdateLoadMore();

		if (_loadMore != null)
			_loadMore.IsWaiting = false;

		LockUpdate(false);

		// The position saved in Clean is applied once and then erased, so later replies don't jump
		// back to it.
		_scroll.RestorePosition(string.Empty);
		_scroll.ErasePosition(string.Empty);
	}

	private void UserRequestsInfoHandler(AllianceRequestEventData data)
	{
		CoreBase.Server.Alliance.Requests += AllianceRequestsHandler;
		CoreBase.Server.Alliance.RequestsInfo -= UserRequestsInfoHandler;
		_requestsList = new List<RequestData>();

		foreach (AllianceRequestData req in data.List)
		{
			if (req.Alliance != null)
			{
				_requestsList.Add(new RequestData { Key = req.Alliance.Id, Type = req.Type });
			}
			else if (req.User != null && req.User.Alliance != null)
			{
				_requestsList.Add(new RequestData { Key = req.User.Alliance.Id, Type = req.Type });
			}
		}

		Initialize();
	}

	private void AllianceSearchHandler(string allianceName)
	{
		Data.Set("allianceSearchValue", allianceName);

		_searched = true;
		// Three or more characters start a search, which is skipped when the lowercased text
		// equals the current one. One or two characters clear the list and show a hint. An empty
		// string only updates the stored value and _searched.
		if (allianceName.Length > 2)
		{
			if (_allianceName.Equals(allianceName.ToLower()))
				return;

			_scroll.ResetPosition(Vector2.zero);

			_allianceName = allianceName.ToLower();

			CoreBase.Server.Alliance.SearchAlliances(_allianceName);
		}
		else if (allianceName.Length > 0)
		{
			_allianceName = string.Empty;
			_scroll.CleanChilds();
			_allianceSearchControl.SetMessage(Language.Message.YouHaveToEnterAtLeast3Symbols);
		}
	}

	private void AllianceSearchChangedHandler(string allianceName)
	{
		Data.Set("allianceSearchText", allianceName);

		// Clearing the box resets the paging state and reloads the first page of the full list.
		if (allianceName.Length != 0)
			return;

		Data.Remove("allianceSearchValue");

		_scroll.CleanChilds();
		_scroll.ResetPosition(Vector2.zero);

		_loadMore = _scroll.AddChild<AllianceLoadMoreControl>();
		_loadMore.IsWaiting = true;
		Update();

		_allianceName = string.Empty;
		_searched = false;
		_currentStartIndex = 0;
		_alliancesCount = 0;

		CoreBase.Server.Alliance.AlliancesList(0, ALLIANCES_PER_PAGE, LanguageInitializer.currentLang);
	}

	private void AllianceRequestsHandler(UpdateTypes type, AllianceShortRequestEventData data)
	{
		// Alliances missing from the AllianceRequest entry get their send button unblocked; if
		// that entry is absent, every shown block is unblocked.
		List<int> requestsBlocklist =
			data.Dictionary.ContainsKey(MessageType.AllianceRequest)
				? data.Dictionary[MessageType.AllianceRequest].Alliances
				: new List<int>();

		foreach (KeyValuePair<int, AllianceSearchItemControlContainer> block in _alliancesBlocks)
		{
			block.Value.BlockSendRequest(requestsBlocklist.Contains(block.Key));
		}
	}

	private void LoadMoreHandler()
	{
		RequestMore();
	}

	private void ItemVisibleChangedHandler(DynamicControl control, bool isVisible)
	{
		AllianceSearchItemControlContainer item = control as AllianceSearchItemControlContainer;

		if (item == null)
			return;

		// Items that scroll out of view are disabled, and enabled again when they come back.
		if (isVisible)
			item.Enable();
		else
			item.Disable();
	}

	#endregion Handlers
}
