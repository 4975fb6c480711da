/*
 * Runs a modal dialog where the player types a comment before adding the user stored under "user"
 * in the panel data as a contact. The comment property's change event drives CheckSize, which
 * keeps a counter of characters left. UpdateControls fills the captions, clears the comment and
 * refreshes the counter. Save sends the contact to the server and Cancel only closes. Both play a
 * sound and return to the previous panel.
 */
using static Language;

public class AddContactUserCommentControl : DialogControl
{
    /// <summary>
    /// Used only for the characters-left counter; nothing in this class cuts longer text.
    /// </summary>
    private const int MaxCharacters = 255;

    public AddContactUserCommentControl() : base("EnemyPlayerPanel/Modal/InputCommentControl")
    {
        // Hooked here and unhooked in Clean, so every edit of the comment recomputes the counter
        // while the dialog lives.
        this.CommentTextProperty.OnChange += CheckSize;
    }

    private readonly EZData.Property<string> _privateCharactarsCaptionProperty = new EZData.Property<string>();

    public EZData.Property<string> CharactarsCaptionProperty
    {
        get
        {
            return this._privateCharactarsCaptionProperty;
        }
    }

    public string CharactarsCaption
    {
        get
        {
            return this.CharactarsCaptionProperty.GetValue();
        }
        set
        {
            this.CharactarsCaptionProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateCharactersCountProperty = new EZData.Property<string>();

    public EZData.Property<string> CharactersCountProperty
    {
        get
        {
            return this._privateCharactersCountProperty;
        }
    }

    public string CharactersCount
    {
        get
        {
            return this.CharactersCountProperty.GetValue();
        }
        set
        {
            this.CharactersCountProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateSaveButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> SaveButtonTextProperty
    {
        get
        {
            return this._privateSaveButtonTextProperty;
        }
    }

    public string SaveButtonText
    {
        get
        {
            return this.SaveButtonTextProperty.GetValue();
        }
        set
        {
            this.SaveButtonTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateCancelButtonTextProperty = new EZData.Property<string>();

    public EZData.Property<string> CancelButtonTextProperty
    {
        get
        {
            return this._privateCancelButtonTextProperty;
        }
    }

    public string CancelButtonText
    {
        get
        {
            return this.CancelButtonTextProperty.GetValue();
        }
        set
        {
            this.CancelButtonTextProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<string> _privateCommentTextProperty = new EZData.Property<string>();

    public EZData.Property<string> CommentTextProperty
    {
        get
        {
            return this._privateCommentTextProperty;
        }
    }

    public string CommentText
    {
        get
        {
            return this.CommentTextProperty.GetValue();
        }
        set
        {
            this.CommentTextProperty.SetValue(value);
        }
    }

    public override void Clean()
    {
        // Unhooks before the base cleanup so CheckSize no longer runs for this instance after it
        // is torn down.
        this.CommentTextProperty.OnChange -= CheckSize;
        base.Clean();
    }

    #region Override Members

    protected override void UpdateControls()
    {
        base.UpdateControls();

        this.CancelButtonText = Common.Cancel;
        this.SaveButtonText = this.GetSaveButtonText();
        this.CharactarsCaption = Information_AboutOtherPlayers_Dialog.CommentContact;
        // Each refresh starts the comment empty, so a dialog shown again holds no earlier text and
        // the counter below shows the full limit.
        this.CommentText = string.Empty;
        this.CheckSize();
    }

    /// <summary>
    /// Subclasses override this to relabel the save button; the blacklist dialog returns the block
    /// label.
    /// </summary>
    protected virtual string GetSaveButtonText()
    {
        return Common.Save;
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Virtual so the blacklist dialog can send the user to a different server list with its own
    /// sound.
    /// </summary>
    public virtual void SaveClick()
    {
        var user = this.Data.Get<Data.UserData>("user");

        CoreBase.Server.Contacts.AddContact(user.Id, DataHelper.GetUserName(user), this.CommentText, user.Photo);
        SoundManager.Instance.PlaySoundByName("add_contact_alert", false, string.Empty);
        PanelManager.Back();
    }

    public void CancelClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close", false, string.Empty);
        PanelManager.Back();
    }

    private void CheckSize()
    {
        // Shows characters left, floored at zero: 250 typed gives "5", and 300 typed gives "0"
        // rather than "-45".
        CharactersCount = CommentText.Length > MaxCharacters ? "0" : (MaxCharacters - CommentText.Length).ToString();
    }

    #endregion
}
