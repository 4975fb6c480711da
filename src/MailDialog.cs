/// <summary>
/// Base for a single-mail view. The mail lives in Data under the "mail" key, UpdateMail shows the
/// sender's name as the panel caption, and Clean puts back the caption saved at creation.
/// Subclasses raise the previous, next and remove events through the Fire helpers.
/// </summary>
public class MailDialog : DynamicControl {
    private string _prevCaption;

    #region Constructors

    protected MailDialog(string brefabName = "EmptyControl") : base(brefabName) { }

    #endregion

    #region Events

    public event EmptyHandler PrevClicked;

    public event EmptyHandler NextClicked;

    public event EmptyHandler RemoveClicked;

    #endregion

    #region Properties

    protected Data.MailData MailData {
        // Returns null before any Data is attached; the setter has no such check.
        get { return Data != null ? Data.Get<Data.MailData>("mail") : null; }
        set { Data.Set("mail", value); }
    }

    #endregion

    #region Methods

    protected override void CreateControls() {
        base.CreateControls();
        IsFlexibleHeight = IsFlexibleWidth = true;
        // Saved after base creation so Clean can restore it.
        _prevCaption = PanelCaption;
    }

    public override void Clean() {
        PanelCaption = _prevCaption;
        base.Clean();
    }

    #endregion

    #region Virtual methods

    public virtual void UpdateMail() {
        PanelCaption = DataHelper.GetUserName(MailData.User);
    }

    public virtual void UpdateNavigation(Data.MailData prev, Data.MailData next) {}

    protected void FirePrevClicked() {
        if (PrevClicked != null)
            PrevClicked();
    }

    protected void FireNextClicked() {
        if (NextClicked != null)
            NextClicked();
    }

    protected void FireRemoveClicked() {
        if (RemoveClicked != null)
            RemoveClicked();
    }

    #endregion
}
