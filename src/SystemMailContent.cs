/*
 * Hosts the system-mail list and a detail dialog, and wires the dialog's previous, next and remove
 * buttons to moves through the list. The dialog is created once, on the first CreateDialog call
 * that has a current mail. Its navigation state is refreshed every frame from the current mail's
 * neighbours, and a null neighbour means there is none.
 */
using UnityEngine;
using EZData;
using ClientDictionary = Braredex.Vikings.Server.API.Dictionary;

public class SystemMailContent : MailContent
{	
	public SystemMailContent(TabControl tab)
        : base(tab)
	{
	}
	
	protected override void CreateList()
	{
        _list = AddChild<SystemMailList>();

        // Clean removes this same handler, so the subscription and its removal must stay paired.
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
		if (_current==null)
			return;
		
		// The dialog is created and its handlers attached only once, so repeated CreateDialog
		// calls do not stack subscriptions.
		if (_dialog==null)
		{
            _dialog = IoCSetup.Resolve<SystemMailDialog>();
			AddChild(_dialog);
			_dialog.PrevClicked += PrevClickedHandler;
			_dialog.NextClicked += NextClickedHandler;
		    _dialog.RemoveClicked += RemoveClickedHandler;
		}
		
		base.CreateDialog();
	}
	
	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		if (_list==null || _dialog==null || _current==null)
			return;
		
		var pm = _list.GetPrev(_current);
		var nm = _list.GetNext(_current);
		
		_dialog.UpdateNavigation(pm, nm);
	}
	
	private void PrevClickedHandler()
	{
		if (_list==null || _dialog==null || _current==null)
			return;
		
		var pm = _list.GetPrev(_current);
		if (pm==null) 
			return;
		
		_list.UpdateItem(pm);		
		ShowMail(pm);
	}
	
	private void NextClickedHandler()
	{
		if (_list==null || _dialog==null || _current==null)
			return;
		
		var nm = _list.GetNext(_current);
		if (nm==null)
			return;
		
		_list.UpdateItem(nm);		
		ShowMail(nm);
	}

    private void RemoveClickedHandler()
    {
        if (_list == null || _dialog == null || _current == null)
			return;

        // The replacement is looked up before removal, because GetPrev and GetNext are relative to
        // _current, which is about to leave the list. The previous mail is preferred; with no
        // neighbour at all, the panel goes back.
        var m = _list.GetPrev(_current) 
            ?? _list.GetNext(_current);

        _list.RemoveByKey(_current.Key);

        if (m == null)
        {
            PanelManager.Back();
            return;
        }

        ShowMail(m);
    }
}
