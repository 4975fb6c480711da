/*
 * Shows one mail message in a private dialog as a bindable control with an avatar, a date and a
 * time. The constructor picks an outgoing or incoming prefab from the message direction. It
 * formats the timestamp in local time and loads either the current player's avatar or the
 * correspondent's photo. Clicking an incoming avatar leads to the enemy player panel, either
 * straight from statistics already held in the control's data or after an asynchronous statistics
 * request; that request's handler is unhooked when the reply arrives and again in Clean. The
 * layout height is measured from the rendered message widget each time the preferred size is read.
 */
using System;
using EZData;

using Data;
using UnityEngine;

public class MailMessageBlock : ControlWithAvatar
{
    #region Type
    /// <summary>
    /// Chooses what AvatarClick does for an incoming message; IsNotEnemyDialog has no case there,
    /// so with that value clicks do nothing.
    /// </summary>
    public enum MessageType
    {
        Normal,
        IsEnemyDialog,
        IsNotEnemyDialog,
    }
    #endregion Type


    #region Props
    /// <summary>
    /// Last measured height of the message widget; set to -1 when the text changes and overwritten
    /// on every PreferableSize read.
    /// </summary>
    private int _messageHeight;
    #endregion Props


    #region MessageProperty
    /// <summary>
    /// Bindable backing values: the public string and enum properties below forward to their
    /// Property so the prefab's bindings see each change.
    /// </summary>
    private readonly Property<string> _privateMessageProperty = new Property<string>();

    public Property<string> MessageProperty
    {
        get
        {
            return this._privateMessageProperty;
        }
    }

    public string Message
    {
        get
        {
            return this.MessageProperty.GetValue();
        }

        set
        {
            this.MessageProperty.SetValue(value);

            // Marks the cached height stale, since new text can change the widget's size.
            this._messageHeight = -1;
        }
    }
    #endregion MessageProperty


    #region DateProperty
    private readonly Property<string> _privateDateProperty = new Property<string>();

    public Property<string> DateProperty
    {
        get
        {
            return this._privateDateProperty;
        }
    }

    public string Date
    {
        get
        {
            return this.DateProperty.GetValue();
        }

        set
        {
            this.DateProperty.SetValue(value);
        }
    }
    #endregion DateProperty


    #region TimeProperty
    private readonly Property<string> _privateTimeProperty = new Property<string>();

    public Property<string> TimeProperty
    {
        get
        {
            return this._privateTimeProperty;
        }
    }

    public string Time
    {
        get
        {
            return this.TimeProperty.GetValue();
        }

        set
        {
            this.TimeProperty.SetValue(value);
        }
    }
    #endregion TimeProperty


    #region TypeProperty
    private readonly Property<int> _privateTypeProperty = new Property<int>();

    public Property<int> TypeProperty
    {
        get
        {
            return this._privateTypeProperty;
        }
    }

    /// <summary>
    /// Kept as an int in TypeProperty for binding and cast back to the enum on read.
    /// </summary>
    public MailMessageBlock.MessageType Type
    {
        get
        {
            return (MailMessageBlock.MessageType) this.TypeProperty.GetValue();
        }

        set
        {
            this.TypeProperty.SetValue((int) value);
        }
    }
    #endregion TypeProperty


    #region Initialization Methods
    /// <summary>
    /// The base constructor receives the prefab path, so msg must be non-null before the body runs;
    /// outgoing messages use the Out prefab, every other direction the In prefab.
    /// </summary>
    public MailMessageBlock(MailMessageData msg, UserData user) :
        base(msg.Direction == MailDirection.Out ? "EnemyPlayerPanel/OutMessageBlock" : "EnemyPlayerPanel/InMessageBlock")
    {
        this.Type = MessageType.Normal;
        this.Message = msg.Message;

        this._user = user;
        this._direction = msg.Direction;

        // Both strings come from the same local time: Date as two-digit day and month then a
        // four-digit year, Time as 24-hour hours and minutes.
        DateTime localTime = msg.Date.ToLocalTime();
        this.Date = string.Format("{0:dd}/{0:MM}/{0:yyyy}", localTime);
        this.Time = string.Format("{0:HH}:{0:mm}", localTime);

        // Outgoing messages were written by the current player, so their avatar comes from the
        // game user rather than from the correspondent.
        if (msg.Direction == MailDirection.Out)
        {
            this.InitAvatar(CoreBase.Game.User.Avatar);
        }
        else
        {
            this.InitAvatar(this._user.Photo);
        }
    }

    /// <summary>
    /// Only incoming messages react. Normal requests statistics for the stored user, while
    /// IsEnemyDialog reuses the statistics under the "user" data key and goes back one panel before
    /// opening the enemy panel.
    /// </summary>
    public void AvatarClick()
    {
        if (this._direction != MailDirection.In)
        {
            return;
        }

        switch (this.Type)
        {
            case MessageType.Normal:
                this.OpenEnemyPlayerPanel(this._user.Id);
                break;
            case MessageType.IsEnemyDialog:
                UserStatistic statistic = this.GetData<UserStatistic>("user");
                // Without statistics in the data there is nothing to show, and the current panel
                // is left as it is.
                if (statistic == null)
                {
                    return;
                }

                PanelManager.Back();

                var data = new PanelData();
                data.Set("user", statistic);
                PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);

                break;
        }
    }

    private void OpenEnemyPlayerPanel(int userId)
    {
        // Removing before adding keeps a single subscription however many times the user clicks
        // before the reply arrives.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
        CoreBase.Game.EnemyManager.RequestStatistic(userId);
    }

    /// <summary>
    /// Unsubscribes on the first reply so that later statistics replies do not reopen the panel,
    /// and opens the panel only if this block's parent panel is still the active one.
    /// </summary>
    void EnemyManager_StatisticReceived(UserStatistic v)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;

        if (PanelManager.Instance.ActivePanel != this.ParentPanel)
        {
            return;
        }

        var data = new PanelData();
        data.Set("user", v);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data);
    }

    /// <summary>
    /// Moves the kingdom view to a location passed as a Point; any other parameter, including null,
    /// is ignored.
    /// </summary>
    public void ElementClick(object param)
    {
        Point point = param as Point;
        if (point == null)
        {
            return;
        }

        CoreBase.Game.KingdomManager.NavigateToLocation(point, true);
    }
    #endregion Initialization Methods


    #region Overridable Methods
    /// <summary>
    /// Measures the rendered bg/messageEx subtree, passes its height to the size controller as
    /// messageHeight, then lets the base compute the size from it.
    /// </summary>
    public override Point PreferableSize
    {
        get
        {
            var messageRoot = Instance.transform.Find("bg/messageEx");
            UnityEngine.Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(messageRoot);
            this._messageHeight = (int) bounds.size.y;

            this._preferableSizeController.SetParameter("messageHeight", this._messageHeight);

            return base.PreferableSize;
        }
    }

    public override void Clean()
    {
        base.Clean();

        // Drops a pending statistics subscription so that a reply arriving after cleanup does not
        // reach this block.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }
    #endregion Overridable Methods


    #region Props
    private readonly UserData _user;
    private readonly MailDirection _direction;
    #endregion Props

    /// <summary>
    /// Requests the correspondent's statistics whatever the message direction or Type; does nothing
    /// when no user was given.
    /// </summary>
    public void DetailBtnClick()
    {
        if (this._user != null)
        {
            this.OpenEnemyPlayerPanel(this._user.Id);
        }
    }
}
