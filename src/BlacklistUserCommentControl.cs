/// <summary>
/// Modal dialog for editing the comment attached to another user, who is either a blacklisted
/// player or a contact. Five bindable string properties feed the prefab's captions, the
/// remaining-characters counter and the editable text. UpdateControls fills them from the language
/// tables and the stored description. Saving sends the new text to the blacklist or the contacts
/// service, depending on the panel's "type" entry, and then closes the dialog the same way Cancel
/// does.
/// </summary>
public class BlacklistUserCommentControl : DialogControl
{
    /// <summary>
    /// This limit is used only for the remaining-characters counter; once it is exceeded, CheckSize
    /// shows 0 rather than a negative value.
    /// </summary>
    private const int MaxCharacters = 255;
    private readonly int _userId;
    private readonly string _description;
    private readonly EZData.Property<string> _privateCharactarsCaptionProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateCharactersCountProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateSaveButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateCancelButtonTextProperty = new EZData.Property<string>();
    private readonly EZData.Property<string> _privateCommentTextProperty = new EZData.Property<string>();

    public BlacklistUserCommentControl(int userId, string description)
        : base("EnemyPlayerPanel/Modal/InputCommentControl2")
    {
        _userId = userId;
        _description = description;
        // Every edit of the comment text recomputes the counter; Clean removes this handler.
        CommentTextProperty.OnChange += CheckSize;
    }

    public string CharactarsCaption
    {
        get { return CharactarsCaptionProperty.GetValue(); }
        set { CharactarsCaptionProperty.SetValue(value); }
    }
    public EZData.Property<string> CharactarsCaptionProperty
    {
        get { return _privateCharactarsCaptionProperty; }
    }

    public string CharactersCount
    {
        get { return CharactersCountProperty.GetValue(); }
        set { CharactersCountProperty.SetValue(value); }
    }
    public EZData.Property<string> CharactersCountProperty
    {
        get { return _privateCharactersCountProperty; }
    }

    public string SaveButtonText
    {
        get { return SaveButtonTextProperty.GetValue(); }
        set { SaveButtonTextProperty.SetValue(value); }
    }
    public EZData.Property<string> SaveButtonTextProperty
    {
        get { return _privateSaveButtonTextProperty; }
    }

    public string CancelButtonText
    {
        get { return CancelButtonTextProperty.GetValue(); }
        set { CancelButtonTextProperty.SetValue(value); }
    }
    public EZData.Property<string> CancelButtonTextProperty
    {
        get { return _privateCancelButtonTextProperty; }
    }

    public string CommentText
    {
        get { return CommentTextProperty.GetValue(); }
        set { CommentTextProperty.SetValue(value); }
    }
    public EZData.Property<string> CommentTextProperty
    {
        get { return _privateCommentTextProperty; }
    }

    public override void Clean()
    {
        CommentTextProperty.OnChange -= CheckSize;
        base.Clean();
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        CancelButtonText = Language.Common.Cancel;
        SaveButtonText = Language.Common.Save;
        CharactarsCaption = Language.Information_AboutOtherPlayers_Dialog.CommentContact;
        CommentText = _description;
        // Called directly so the counter reflects the initial description before any edit.
        CheckSize();
    }

    public void SaveClick()
    {
        // When the text is unchanged, nothing is sent and the dialog stays open. Otherwise the
        // panel data "type" chooses between the blacklist update and the contact update, and the
        // dialog then closes through CancelClick.
        if (_description != CommentText)
        {
            if (Data.Get<UserInfoDialogType>("type") == UserInfoDialogType.Blacklist)
            {
                CoreBase.Server.BlackList.UpdateBlackuser(_userId, CommentText);
            }
            else
            {
                CoreBase.Server.Contacts.UpdateContact(_userId, CommentText);
            }
            CancelClick();
        }
    }

    public void CancelClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }

    private void CheckSize()
    {
        // Example: a 250-character comment shows "5", and a 300-character comment shows "0".
        CharactersCount = CommentText.Length > MaxCharacters ? "0" : (MaxCharacters - CommentText.Length).ToString();
    }
}
