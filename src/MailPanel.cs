/*
 * The mail: tabs for private dialogs, reports and system messages, each a MailContent, and the contacts. Back
 * first closes a mail opened inside the selected tab, then the panel.
 */
public class MailPanel : CaptionPanel
{
    private TabControl _tabs;

    public MailPanel()
    {
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        Caption = Language.Mail_Dialog.Win_Name;
        DontCleanPanel = true;

        _tabs = IoCSetup.Resolve<IMailPanelHelper>().AddTabControl(this);
        _tabs.AddTab(new PrivateMailContent(_tabs), TabButtonIcons.Dialog).Text = Language.Mail_Dialog.Tab_Dialogs;
        _tabs.AddTab(new ReportMailContent(_tabs), TabButtonIcons.Report).Text = Language.Mail_Dialog.Tab_Reports;
        _tabs.AddTab(new SystemMailContent(_tabs), TabButtonIcons.System).Text = Language.Mail_Dialog.Tab_System;
        _tabs.AddTab(new ContactsContent(_tabs), TabButtonIcons.Contact).Text = Language.Mail_Dialog.Tab_Contacts;
    }

    public override bool Back()
    {
        if (_tabs == null)
            return false;
        var tab = _tabs.GetTab(_tabs.SelectedIndex) as IRequireBack;
        return tab != null && tab.Back();
    }

    public override void Clean()
    {
        _tabs = null;
        base.Clean();
    }
}
