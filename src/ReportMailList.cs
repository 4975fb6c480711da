/*
 * Lists battle-group mails: each is built as a report item through IoC, and mails from MailAdd,
 * subscribed in CreateControls and dropped in Clean, are merged in by SortAndAddItems.
 */
using Data;
public class ReportMailList : MailList
{
	protected override Braredex.Vikings.Server.API.MailGroup MailGroup => Braredex.Vikings.Server.API.MailGroup.Battle;

	protected override int MailCount => CoreBase.Game.User.BattleCount;

	protected override MailListItem CreateItem(Data.MailData data)
	{
		// Data that is not a report mail gives null here.
		Data.ReportMailData mailData = data as Data.ReportMailData;
		return IoCSetup.Resolve<ReportMailListItem>(mailData);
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

	private void MailAddHandler(MailReportEventData data)
	{
		this.SortAndAddItems(data.List);
	}
}
