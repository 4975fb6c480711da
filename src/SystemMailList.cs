/*
 * Lists system mail: it fixes the group to System and the count to the user's system total, and
 * wraps each entry in a SystemMailListItem. Between CreateControls and Clean, it sorts and adds
 * mail arriving through MailAdd.
 */
using ServerApi = Braredex.Vikings.Server.API;

public class SystemMailList : MailList
{
    protected override ServerApi.MailGroup MailGroup
    {
        get { return ServerApi.MailGroup.System; }
    }

    protected override int MailCount
    {
        get { return CoreBase.Game.User.SystemCount; }
    }

    protected override MailListItem CreateItem(Data.MailData data)
    {
        // Data that is not a ReportMailData becomes null here and is passed to the item as null.
        Data.ReportMailData reportMailData = data as Data.ReportMailData;
        return new SystemMailListItem(reportMailData);
    }

    protected override void CreateControls()
    {
        base.CreateControls();

        CoreBase.Server.Mail.MailAdd += MailAddHandler;
    }

    public override void Clean()
    {
        base.Clean();

        CoreBase.Server.Mail.MailAdd -= MailAddHandler;
    }

    /*
     * Event Handlers
     */

    private void MailAddHandler(Data.MailReportEventData data)
    {
        SortAndAddItems(data.List);
    }
}
