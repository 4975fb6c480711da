/*
 * One row of the black list, holding a BlacklistUserData. When its controls are created, it copies
 * the name, description and photo into bound properties and starts the avatar. The row owns its
 * checkbox state: a click flips IsChecked and raises OnChange so the owning panel can recount the
 * selection. The more button opens the user info dialog for the stored data.
 */
using Data;
using EZData;

public class BlackListItemControl : ControlWithAvatar
{
    public event EmptyHandler OnChange;

    private readonly EZData.Property<string> _privateOpenBtnLabelProperty = new EZData.Property<string>();
    public EZData.Property<string> OpenBtnLabelProperty { get { return _privateOpenBtnLabelProperty; } }
    public string OpenBtnLabel
    {
        get { return OpenBtnLabelProperty.GetValue(); }
        set { OpenBtnLabelProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateUserNameProperty = new EZData.Property<string>();
    public EZData.Property<string> UserNameProperty { get { return _privateUserNameProperty; } }
    public string UserName
    {
        get { return UserNameProperty.GetValue(); }
        set { UserNameProperty.SetValue(value); }
    }

    private readonly EZData.Property<string> _privateCommentProperty = new EZData.Property<string>();
    public EZData.Property<string> CommentProperty { get { return _privateCommentProperty; } }
    public string Comment
    {
        get { return CommentProperty.GetValue(); }
        set { CommentProperty.SetValue(value); }
    }

    private readonly EZData.Property<bool> _privateIsCheckedProperty = new EZData.Property<bool>();
    public EZData.Property<bool> IsCheckedProperty { get { return _privateIsCheckedProperty; } }
    public bool IsChecked
    {
        get { return IsCheckedProperty.GetValue(); }
        set { IsCheckedProperty.SetValue(value); }
    }

    public BlackListItemControl(BlacklistUserData data)
        : base("BlackListPannel/BlackListItem")
    {
        // Rows keep a fixed width in the layout.
        IsFlexibleWidth = false;
        _userData = data;
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        UserName = DataUserName;
        Comment = DataUserDescription;

        OpenBtnLabel = ButtonText;

        // The photo value is passed to the avatar setup inherited from ControlWithAvatar.
        InitAvatar(DataUserPhoto);
    }

    public virtual void MoreBtnClick()
    {
        PanelManager.OpenUserInfoDialog(_userData);
    }

    public void CheckClick()
    {
        // The flip happens before OnChange fires, so a listener that recounts ticked rows already
        // sees the new value.
        IsChecked = !IsChecked;

        if (OnChange != null)
        {
            OnChange();
        }
    }

    private BlacklistUserData _userData;

    /// <summary>
    /// These virtual accessors read straight from the stored data, so a subclass can override them
    /// to supply different values to the same layout.
    /// </summary>
    public virtual int UserId { get { return _userData.Id; } }
    protected virtual string DataUserName { get { return _userData.Name; } }
    protected virtual string DataUserDescription { get { return _userData.Description; } }
    protected virtual string DataUserPhoto { get { return _userData.Photo; } }
    protected string ButtonText { get { return Language.Common.Open; } }
}
