/*
 * Report-mail tab content: it builds a report list and, once a mail is current, a report dialog
 * whose previous, next and remove buttons step through that list using its GetPrev and GetNext
 * neighbours of the current mail. Every frame the dialog's navigation is refreshed from those same
 * neighbours.
 */
using Data;
using Braredex.Vikings.Server.API.Dictionary;

public class ReportMailContent : MailContent
{
	public ReportMailContent(TabControl tab)
		: base(tab)
	{
	}

	protected override void CreateList()
	{
		_list = AddChild<ReportMailList>();
		// Clean removes this subscription, so the list's visibility event stops calling into this
		// content after cleanup.
		_list.MailControlVisibilityChanged += setFullBorderVisible;
	}

	public override void Clean()
	{
		if (_list != null)
		{
			_list.MailControlVisibilityChanged -= setFullBorderVisible;
		}
		base.Clean();
	}

	protected override void CreateDialog()
	{
		if (_current == null)
		{
			return;
		}
		// Handlers are attached only when the dialog is first created, so repeated calls do not
		// subscribe them twice.
		if (_dialog == null)
		{
			_dialog = AddChild(IoCSetup.Resolve<ReportMailDialog>()) as MailDialog;
			_dialog.PrevClicked += PrevClickedHandler;
			_dialog.NextClicked += NextClickedHandler;
			_dialog.RemoveClicked += RemoveClickedHandler;
		}
		base.CreateDialog();
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();

		if (_list == null || _dialog == null || _current == null)
		{
			return;
		}

		var prev = _list.GetPrev(_current);
		var next = _list.GetNext(_current);
		_dialog.UpdateNavigation(prev, next);
	}

	private void PrevClickedHandler()
	{
		if (_list == null || _dialog == null || _current == null)
		{
			return;
		}

		var prev = _list.GetPrev(_current);
		if (prev == null)
		{
			return;
		}

		_list.UpdateItem(prev);
		ShowMail(prev);
	}

	private void NextClickedHandler()
	{
		if (_list == null || _dialog == null || _current == null)
		{
			return;
		}

		var next = _list.GetNext(_current);
		if (next == null)
		{
			return;
		}

		_list.UpdateItem(next);
		ShowMail(next);
	}

	private void RemoveClickedHandler()
	{
		if (_list == null || _dialog == null || _current == null)
		{
			return;
		}

		// The neighbour is taken before removal, preferring the previous mail; with neither, the
		// panel goes back.
		var nextMail = _list.GetPrev(_current) ?? _list.GetNext(_current);

		_list.RemoveByKey(_current.Key);

		if (nextMail == null)
		{
			PanelManager.Back();
			return ;
		}

		ShowMail(nextMail);
	}
}
