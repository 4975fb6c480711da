/*
 * Builds one chat message row: time, sender name with optional alliance tag, VIP and rank icons,
 * and the message text with clickable map positions. The constructors choose the icon sprite
 * names, and CreateControls finds the BaseMessageHelper and lays the row out. SetActive then fills
 * in time, sprites and colour, and keeps a NameUpdateEvent subscription only while the row is
 * shown. The message is indented with spaces so that its first line starts after the icons and
 * name.
 */
using System.Text;
using Data;
using Veltelix;
using Braredex.Vikings.Server.API;
using UnityEngine;

/// <summary>
/// Holds the prefab's widget references; CreateControls needs this component on the root object.
/// </summary>
public class BaseMessageHelper : MonoBehaviour
{
    public GameObject Content;
    public UILabel Time;
    public UILabel Name;
    public UILabelEx Message;
    public UISprite Vip;
    public UISprite Rank;
}

public class BaseMessage : DynamicControl
{
    protected BaseMessageHelper _helper;
    protected ChatData _chatData;
    protected ChatInputFieldControl _chatFieldControl;
    private bool _needTag;
    private AllianceMemberRoleType _rank;
    private UIWidget _nameWidget;

    /// <summary>
    /// Rank and VIP sprite names are chosen here; an empty name later hides that icon in
    /// CreateControls.
    /// </summary>
    public BaseMessage(ChatData chatData, ChatInputFieldControl chatFieldControl, AllianceMemberRoleType rank = AllianceMemberRoleType.None):base("ChatPanel/ChatMessage")
	{
		_chatData = chatData;
		_chatFieldControl = chatFieldControl;
		_rank = rank;
        RankSprite = rank != AllianceMemberRoleType.None ? Veltelix.ChatIconsHelper.GetRankIconNameByRank(rank) : string.Empty;
        VipSprite = chatData.IsVip ? Veltelix.ChatIconsHelper.GetVipIconNameByVipLevel(_chatData.VipLevel) : string.Empty;
	}

    /// <summary>
    /// This overload never sets a rank, so RankSprite stays null and the rank icon is hidden;
    /// needTag puts the alliance tag in front of the sender name.
    /// </summary>
    public BaseMessage(ChatData chatData, ChatInputFieldControl chatFieldControl, bool needTag) : base("ChatPanel/ChatMessage")
    {
        _chatData = chatData;
        _chatFieldControl = chatFieldControl;
        VipSprite = chatData.IsVip ? ChatIconsHelper.GetVipIconNameByVipLevel(_chatData.VipLevel) : string.Empty;
        _needTag = needTag;

    }

    /// <summary>
    /// Shared by every message row, so UpdateElementsPosition clears it before each use.
    /// </summary>
    protected static readonly StringBuilder _spaceBuilder = new StringBuilder();

    public bool RankEnabled
    {
        get { return _helper.Rank.gameObject.activeSelf; }
        set { _helper.Rank.gameObject.SetActive(value); }
    }

    public bool VipEnabled
    {
        get { return _helper.Vip.gameObject.activeSelf; }
        set { _helper.Vip.gameObject.SetActive(value); }
    }

    public string VipSprite { get; protected set; }
    public string RankSprite { get; protected set; }

    public Vector3 VipPosition
    {
        get { return _helper.Vip.transform.localPosition; }
        set { _helper.Vip.transform.localPosition = value; }
    }

    public Vector3 RankPosition
    {
        get { return _helper.Rank.transform.localPosition; }
        set { _helper.Rank.transform.localPosition = value; }
    }

    public Vector3 NamePosition
    {
        get { return _helper.Name.transform.localPosition; }
        set { _helper.Name.transform.localPosition = value; }
    }

    public Vector3 MessagePosition
    {
        get { return _helper.Message.transform.localPosition; }
        set { _helper.Message.transform.localPosition = value; }
    }

    public string Time
    {
        get { return _helper.Time.text; }
        set { _helper.Time.text = value; }
    }

    public string Name
    {
        get { return _helper.Name.text; }
        set { _helper.Name.text = value; }
    }

    public string Message
    {
        get { return _helper.Message.text; }
        set { _helper.Message.text = value; }
    }

    public Color MessageColor
    {
        get { return _helper.Message.color; }
        set { _helper.Message.color = value; }
    }

    /// <summary>
    /// Anything that is not a Point is ignored; a Point moves the kingdom view to that location.
    /// </summary>
    public void ElementClick(object param)
    {
        var point = param as Point;
        if (point == null)
        {
            return;
        }
        CoreBase.Game.KingdomManager.NavigateToLocation(point, true);
    }

	/// <summary>
	/// Taps on the user's own messages are ignored. With no alliance the plain player menu opens.
	/// If the alliance's Members are not loaded, the info is requested and AllianceInfoGetted opens
	/// the menu when it arrives; otherwise the members are searched at once.
	/// </summary>
	public virtual void NameClick()
	{
		if (CoreBase.Game.User.Id == _chatData.UserId)
		{
			return;
		}
        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);

        if (CoreBase.Game.User.Alliance == null)
	    {
	        OpenUserPanel();
	    }
	    else if (CoreBase.Game.User.Alliance.Members == null)
	    {
            CoreBase.Game.AllianceManager.GetAllianceInfo(CoreBase.Game.User.Alliance.Id);
            CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoGetted;
            CoreBase.Server.Alliance.AllianceInfo += AllianceInfoGetted;
        }
	    else
	    {
	        OpenAllianceUserPanel(CoreBase.Game.User.Alliance);
	    }
	}

	public override Point PreferableSize
	{
		get
		{
			// Passes the message label's current height to the size controller before the base
			// computes the size, so the row grows with wrapped text.
			_preferableSizeController.SetParameter("messageHeight", (int)_helper.Message.localSize.y);
			return base.PreferableSize;
		}
	}

	public override void Clean()
	{
		base.Clean();

		// Both handlers are also removed here because the row may be destroyed while shown or
		// while an alliance request is pending.
		_chatData.NameUpdateEvent -= OnNameUpdateHandler;
        CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoGetted;
	}

	public void SetActive(bool active)
	{
		// Returning when the state is unchanged keeps NameUpdateEvent from being subscribed twice.
		if (_helper.Content.activeSelf == active)
		{
			return;
		}

		_helper.Content.SetActive(active);

		if (!active)
		{
			_chatData.NameUpdateEvent -= OnNameUpdateHandler;
            return;
		}

        if (VipEnabled)
        {
            _helper.Vip.spriteName = VipSprite;
        }

        if (RankEnabled)
        {
            _helper.Rank.spriteName = RankSprite;
        }

        Time = _chatData.Time.ToString("HH:mm");

	    UpdateMessageColor();
        _chatData.NameUpdateEvent += OnNameUpdateHandler;

		UpdateElementsPosition();
		UpdateEvents();
		UpdateMessageWidth();
    }

    protected virtual void UpdateMessageColor()
    {
        MessageColor = _chatData.UserId == CoreBase.Game.User.Id
                        ? new Color(1f, 0.894f, 0.612f)
                        : new Color(0.863f, 0.647f, 0.388f);
    }

	protected override void CreateControls()
	{
		base.CreateControls();
		
		_helper = Instance.GetComponent<BaseMessageHelper>();
		// Every row property goes through _helper, so the rest of the setup is skipped when the
		// component is missing.
		if (!_helper)
		{
			CoreBase.LogError("Failed to find BaseMessageHelper component");
			return;
		}

        // Visibility must be set before UpdateElementsPosition, which reads VipEnabled and
        // RankEnabled. Name must be set before it as well, since the indent is measured from the
        // name label.
        RankEnabled = !string.IsNullOrEmpty(RankSprite);
		VipEnabled = !string.IsNullOrEmpty(VipSprite);
        Name = GetName();
		UpdateNameColor();
        Message = Helper.ParseChatPositions(_chatData.Message);
        UpdateElementsPosition();
        UpdateMessageWidth();
    }

    protected virtual void UpdateNameColor()
    {
        // Red wins over grey: a sender from another base kingdom is red even when the phantom
        // state also differs. The default colour is orange.
        var nameGo = Instance.transform.Find("content/NameLabel");
        if (nameGo)
        {
            _nameWidget = nameGo.GetComponent<UIWidget>();
            if (_nameWidget)
            {
                if (IsRedName())
                {
                    _nameWidget.color = new Color(1, 0, 0);
                }
                else if (IsGreyName())
                {
                    _nameWidget.color = new Color(0.66f, 0.66f, 0.66f);
                }
                else
                {
                    _nameWidget.color = new Color(1f, 0.521f, 0.262f);
                }
            }
        }
    }

    private bool IsRedName()
    {
        // A BaseKingdomId of 0 never makes the name red; for example, a sender with 5 against the
        // user's 3 does.
        if (_chatData.BaseKingdomId != 0 && _chatData.BaseKingdomId != CoreBase.Game.User.GetUserBaseKingdomId())
        {
            return true;
        }
        return false;
    }

	protected bool IsGreyName()
	{
        if (CoreBase.Game.User.Id == _chatData.UserId)
        {
            return false;
        }

        // The name is grey when exactly one of the two, the user's current city or the sender, has
        // a phantom; both or neither leave it ungreyed.
        if ((CoreBase.Game.User.CurrentCity.CityPhantom != null && !_chatData.HasPhantom)
			|| (CoreBase.Game.User.CurrentCity.CityPhantom == null && _chatData.HasPhantom))
		{
            return true;
        }

        return false;
	}

    private string GetName()
    {
        // With tag "T" and first name "X" this gives "[T]X: "; without the tag it gives "X: ".
        return _needTag ? GetAllianceTag() + _chatData.FirstName + ": " : _chatData.FirstName + ": ";
    }

    private string GetAllianceTag()
    {
        return "[" + _chatData.AllianceTag + "]";
    }

    private void UpdateEvents()
	{
		// Inactive children are included, so hidden widgets also forward their events to the
		// parent control's object.
		var children = Instance.transform.Find("content").GetComponentsInChildren<UIForwardEvents>(true);
		var uiRoot = Parent.Instance;
		if (children == null)
		{
			return;
		}

	    foreach (var child in children)
	    {
	        child.target = uiRoot;
	    }
	}

	private void OnNameUpdateHandler()
	{
		// The height is taken before the relayout so that the parent is resized only when the new
		// name changes the row height.
		var prevHeight = PreferableSize.Y;
        Name = GetName();
		UpdateNameColor();

        UpdateElementsPosition();
        UpdateMessageWidth();
        _helper.Message.Update();

		if (prevHeight == PreferableSize.Y)
		{
			return;
		}

		UIWidget.height = PreferableSize.Y;
		Parent.Update();
	}

	protected virtual void UpdateMessageWidth()
	{
		_helper.Message.width = (int)_helper.Message.printedSize.x;
	}

	protected virtual void UpdateElementsPosition()
	{
        // Icons start at x 78. With VIP only, VIP is at 78 and the name at 116. With rank only,
        // rank is at 78 and the name at 110. With both, VIP is at 78, rank at 116 and the name at
        // 148. With neither, the name is at 78.
        int cursor = 78;

        if (VipEnabled)
	    {
	        var vipPosition = new Vector3(cursor, 5, 0);
	        VipPosition = vipPosition;
	    }

        if (RankEnabled)
	    {
            if (VipEnabled)
            {
                cursor = 116;
            }
            var rankPosition = new Vector3(cursor, 0, 0);
	        RankPosition = rankPosition;
            cursor += 32;
        }
        else if (VipEnabled)
        {
            cursor += 38;
        }

        var namePosition = new Vector3(cursor, 0, 0);
        NamePosition = namePosition;

        _spaceBuilder.Remove(0, _spaceBuilder.Length);

        // The indent is the name width plus 38 for VIP and 32 for rank, counted in spaces of about
        // 6 units each. A 100-wide name with both icons gives 170 / 6 = 28.3, so 28 spaces.
        float nameLength = _helper.Name.localSize.x;

        if (VipEnabled)
        {
            nameLength += 38;
        }

        if (RankEnabled)
        {
            nameLength += 32;
        }

        nameLength /= 6;

        for (int i = 0; i < System.Math.Round(nameLength); i++)
        {
            _spaceBuilder.Append(" ");
        }

        // The message sits at x 78, where the icons begin, so the spaces push only its first line
        // past the icons and name; wrapped lines start at 78.
        Message = Helper.ParseChatPositions(_spaceBuilder.ToString() + _chatData.Message);
        MessagePosition = new Vector3(78, 0, 0);
    }

    private void AllianceInfoGetted(AllianceData alliance)
    {
        CoreBase.Server.Alliance.AllianceInfo -= AllianceInfoGetted;
        OpenAllianceUserPanel(alliance);
    }

    private void OpenUserPanel()
    {
        // ChatPlayerInformationBlock reads values under the same "ChatData" and "ChatContoll" key
        // strings.
        var data = new PanelData();
        data.Set("ChatData", _chatData);
        data.Set("ChatContoll", _chatFieldControl);
        PanelManager.Instance.OpenPanel(typeof(ChatPlayerDialog), data);
    }

    private void OpenAllianceUserPanel(AllianceData alliance)
    {
        // The alliance member menu opens only if the sender is in the user's own alliance;
        // otherwise the plain player menu opens.
        var users = alliance.Members.List;
        for (int i = 0; i < users.Count; i++)
        {
            if (users[i].User.Id != _chatData.UserId)
            {
                continue;
            }

            var data = new PanelData();
            data.Set("ChatData", _chatData);
            data.Set("ChatContoll", _chatFieldControl);
            data.Set("fromChat", true);
            data.Set("caption", Language.Alliance_PlayerIn_PlayerMenu_Screen.Win_Name);
            data.Set("allianceMemberData", users[i]);
            PanelManager.Instance.OpenPanel(typeof(AlliancePlayerMenuDialog), data);
            return;
        }
        OpenUserPanel();
    }
}
