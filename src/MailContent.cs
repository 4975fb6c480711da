/*
 * Switches a tab's content between a mail list and an open mail dialog. Subclasses supply the list
 * in CreateList and the dialog in CreateDialog, and CreateControls routes list selections to
 * ShowMail. Battle reports not yet fully loaded are requested from the server first.
 * MailOpenHandler then reopens the one whose key matches, marked full. Back closes the dialog and
 * restores the list and tabs.
 */
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class MailContent : DynamicControl, IRequireBack
{
    private readonly TabControl _tab;
    protected MailList _list;
    /// <summary>
    /// Non-null exactly while a mail dialog is open; Back and ShowMail use this to tell list mode
    /// from dialog mode.
    /// </summary>
    protected MailDialog _dialog;
    /// <summary>
    /// The mail most recently requested. MailOpenHandler matches arriving reports against its Key.
    /// </summary>
    protected Data.MailData _current;
    private readonly Property<bool> _privateFullBorderVisibleProperty = new Property<bool>();
    private IMailContentHelper _helper;

    public MailContent(TabControl tab):base("EmptyControlWithBackgroundAndSpace")
    {
        _tab = tab;
    }

    public Property<bool> FullBorderVisibleProperty
    {
        get
        {
            return _privateFullBorderVisibleProperty;
        }
    }
    public bool FullBorderVisible
    {
        get
        {
            return FullBorderVisibleProperty.GetValue();
        }
        set
        {
            FullBorderVisibleProperty.SetValue(value);
        }
    }

    /// <summary>
    /// Returns false when no dialog is open, so the back press goes to whoever handles it next. The
    /// changes are wrapped in LockUpdate and LockUpdate(false).
    /// </summary>
    public bool Back()
    {
        if (_dialog == null)
            return false;
        LockUpdate();
        _dialog.Clean();
        _dialog = null;
        _list.Visible = true;
        ToggleTabVisible(true);
        LockUpdate(false);
        return true;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        _helper = IoCSetup.Resolve<IMailContentHelper>();
        IsFlexibleHeight = IsFlexibleWidth = true;
        FullBorderVisible = true;
        _helper.AddTopBorder(this);
        CreateList();
        // The base CreateList creates nothing, so _list stays null unless a subclass builds it.
        if (_list != null)
            _list.MailSelected += MailSelectedHandler;
    }

    protected virtual void CreateList()
    {
    }

    public override void Clean()
    {
        // Removes the MailOpen handler in case a report load is still pending when the content is
        // cleaned.
        CoreBase.Server.Mail.MailOpen -= MailOpenHandler;
        base.Clean();
    }

    protected void ShowMail(Data.MailData data)
    {
        _current = data;
        Data.Set("mail", _current);
        var mailData = data as Data.ReportMailData;
        // Opens directly for non-reports, for reports outside the battle group, and for battle
        // reports already marked IsFull.
        if (mailData == null || mailData.Group != MailGroup.Battles || (mailData.Group == MailGroup.Battles && mailData.IsFull))
        {
            // The list and tabs are hidden only when the dialog is first opened; if one is already
            // open, CreateDialog just refreshes it.
            bool createDialog = _dialog == null;
            if (createDialog)
            {
                LockUpdate();
                _list.Visible = false;
            }
            CreateDialog();
            if (createDialog)
            {
                ToggleTabVisible(false);
                LockUpdate(false);
            }
        }
        else
        {
            CoreBase.Server.Mail.MailOpen += MailOpenHandler;
            CoreBase.Server.Mail.LoadMail(data.Key, MailGroup.Battles);
        }
    }

    public void setFullBorderVisible(bool value)
    {
        FullBorderVisible = value;
    }

    private void MailOpenHandler(Data.MailReportEventData data)
    {
        // Unsubscribes on the first MailOpen event, even if that event does not contain the
        // current mail.
        CoreBase.Server.Mail.MailOpen -= MailOpenHandler;
        if (_current == null)
            return;
        for (int i = 0; i < data.List.Count; i++)
        {
            var item = data.List[i];
            if (item.Key != _current.Key)
                continue;
            // Marking the item full sends the recursive ShowMail into the open-dialog branch
            // instead of requesting the report again.
            item.IsFull = true;
            ShowMail(item);
            break;
        }
    }

    /// <summary>
    /// The base version only refreshes an existing dialog; creating one is left to subclasses.
    /// </summary>
    protected virtual void CreateDialog()
    {
        if (_current == null)
            return;
        if (_dialog != null)
            _dialog.UpdateMail();
    }

    private void MailSelectedHandler(Data.MailData item)
    {
        ShowMail(item);
    }

    private void ToggleTabVisible(bool show)
    {
        if (_tab == null)
            return;
        _tab.SetTabsVisibility(show);
    }
}
