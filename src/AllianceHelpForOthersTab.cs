/*
 * Rebuilds the received-requests tab from the user's pending alliance help requests. Each FillData
 * call clears the children and lays out spacing, a scroll, the help-all block and spacing again.
 * It then either fills the scroll with one AllianceHelpListItem per request or swaps the scroll
 * for a NoBlock message. The help-all button is enabled only when requests exist.
 */
using EZData;

public class AllianceHelpForOthersTab : DynamicControl
{
	private Scroll _scroll;
	private AllianceHelpAllContent _helpAllControl;
	private NoBlock _noBlock;

	public AllianceHelpForOthersTab() : base("EmptyControlWithBackground")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		FillData();
	}

	public void FillData()
	{
		// Layout updates are held off for the whole rebuild and released at the end.
		LockUpdate(true);
		CleanChilds();
		_noBlock = null;
		TopBorder();
		AddTopSpacing();

		_scroll = AddChild<Scroll>();
		AddChild(_helpAllControl = IoCSetup.Resolve<AllianceHelpAllContent>());
		AddBottomSpacing();

		var levels = CoreBase.Game.User.AllianceHelpRequests;

		if (levels.Count == 0)
		{
			if (_scroll != null)
			{
				_scroll.Clean();
			}
			_scroll = null;
			if (_noBlock == null)
			{
				AddChild(_noBlock = new NoBlock(Language.Alliance_PlayerIn_HelpClan_Screen.RequestsForAssistanceNo), _helpAllControl);
			}

			_noBlock.IsFlexibleHeight = true;
			if (_helpAllControl != null)
			{
				_helpAllControl.HelpAllEnabled = false;
			}
		}
		else
		{
			if (_noBlock != null)
			{
				_noBlock.Clean();
			}
			_noBlock = null;
			if (_scroll == null)
			{
				AddChild(_scroll = new Scroll(), _helpAllControl);
			}
			for (int i = 0; i < levels.Count; i++)
			{
				_scroll.AddChild(new AllianceHelpListItem(levels[i]));
			}
			if (_helpAllControl != null)
			{
				_helpAllControl.HelpAllEnabled = true;
			}
		}

		if (_scroll != null)
		{
			// The scroll refreshes one frame later, after its new items exist.
			Helper.Wait1Frame(_scroll.Update);
		}
		LockUpdate(false);
	}

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddTopSpacing()
	{
		AddChild(new VBorderSpacingControl(16));
	}

	protected virtual void AddBottomSpacing()
	{
		AddChild(new VBorderSpacingControl(12));
	}
}
