/*
 * Base row for a mail list that holds the mail and a set of bound display properties, and turns
 * user input into events. CheckClick toggles the check and raises MailChecked, Click plays a click
 * sound and raises MailSelected, and press start and end drive a click effect flag. Subclasses
 * fill the display properties in UpdateData, which runs on creation and on UpdateMail.
 */
using UnityEngine;

public class MailListItem : ControlWithAvatar {
    #region Variables

    private Transform _content;

    #endregion

    #region Constructors

    /// <summary>
    /// Protected, so only subclasses pick the prefab and create rows.
    /// </summary>
    protected MailListItem(Data.MailData mail, string prefabName) : base(prefabName) {
	    IsFlexibleWidth = true;
        Mail = mail;
    }

    #endregion

    #region Events

    public event ParameterHandler<MailListItem> MailSelected;

    public event ParameterHandler<MailListItem> MailChecked;

    #endregion

    #region Properties

    /// <summary>
    /// Each display value is an EZData pair: the property object used for binding and a plain
    /// accessor over it.
    /// </summary>
    private readonly EZData.Property<bool> _privateIsCheckedProperty =         new EZData.Property<bool>();
	public EZData.Property<bool> IsCheckedProperty {
	    get { return _privateIsCheckedProperty; }
	}
	public bool IsChecked {
	    get { return IsCheckedProperty.GetValue(); }
	    set { IsCheckedProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateNicknameProperty =         new EZData.Property<string>();
	public EZData.Property<string> NicknameProperty {
	    get { return _privateNicknameProperty; }
	}
	public string Nickname {
	    get { return NicknameProperty.GetValue(); }
	    set { NicknameProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateLastMessageProperty =         new EZData.Property<string>();
	public EZData.Property<string> LastMessageProperty {
	    get { return _privateLastMessageProperty; }
	}
	public string LastMessage {
	    get { return LastMessageProperty.GetValue(); }
	    set { LastMessageProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateIsInMessageProperty =         new EZData.Property<bool>();
	public EZData.Property<bool> IsInMessageProperty {
	    get { return _privateIsInMessageProperty; }
	}
	public bool IsInMessage {
	    get { return IsInMessageProperty.GetValue(); }
	    set { IsInMessageProperty.SetValue(value); }
	}

	private readonly EZData.Property<string> _privateDateTimeTextProperty =         new EZData.Property<string>();
	public EZData.Property<string> DateTimeTextProperty {
	    get { return _privateDateTimeTextProperty; }
	}
	public string DateTimeText {
	    get { return DateTimeTextProperty.GetValue(); }
	    set { DateTimeTextProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateUnreadProperty =         new EZData.Property<bool>();
	public EZData.Property<bool> UnreadProperty {
	    get { return _privateUnreadProperty; }
	}
	/// <summary>
	/// Display flag kept separate from Mail.Unread; callers set both when marking a mail read.
	/// </summary>
	public bool Unread {
	    get { return UnreadProperty.GetValue(); }
	    set { UnreadProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateClickEffectEnableProperty =         new EZData.Property<bool>();
	public EZData.Property<bool> ClickEffectEnableProperty {
	    get { return _privateClickEffectEnableProperty; }
	}
	public bool ClickEffectEnable {
	    get { return ClickEffectEnableProperty.GetValue(); }
	    set { ClickEffectEnableProperty.SetValue(value); }
	}

	#endregion

    #region Public methods

    /// <summary>
    /// The check is flipped before the event, so handlers read the new state.
    /// </summary>
    public void CheckClick() {
        IsChecked = !IsChecked;
        if (MailChecked != null)
            MailChecked(this);
    }

    /// <summary>
    /// With no subscriber nothing happens, not even the sound.
    /// </summary>
    public void Click() {
        if (MailSelected == null)
            return;
        SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
        MailSelected(this);
    }

    public void PressStart() {
        ClickEffectEnable = true;
    }

    public void PressEnd() {
        ClickEffectEnable = false;
    }

    #endregion

    #region Properties

    public Data.MailData Mail { get; protected set; }

    #endregion

    #region Virtual methods

    /// <summary>
    /// The base version only reruns UpdateData; storing the passed mail is left to overrides.
    /// </summary>
    public virtual void UpdateMail(Data.MailData mail) {
        UpdateData();
    }

    /// <summary>
    /// Turns the whole game object on or off, driven by scroll visibility.
    /// </summary>
    public void SetContentVisible(bool visible) {
        Instance.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Event subscribers are dropped after base cleanup.
    /// </summary>
    public override void Clean() {
        base.Clean();
        MailSelected = null;
        MailChecked = null;
    }

    /// <summary>
    /// Display values are filled once the base controls exist.
    /// </summary>
    protected override void CreateControls() {
        base.CreateControls();
	    UpdateData();
    }

    protected virtual void UpdateData() {
    }

    #endregion
}
