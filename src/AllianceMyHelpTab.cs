/// <summary>
/// Lists the player's own running building and research queue entries as MyHelpRequestItem rows, or
/// shows a NoBlock message when both queues are empty. The panel reruns FillData whenever a queue
/// changes.
/// </summary>
public class AllianceMyHelpTab : DynamicControl
{
	private Scroll _scroll;
	private NoBlock _noBlock;

	public AllianceMyHelpTab() : base("EmptyControlWithBackground")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = IsFlexibleWidth = true;
		TopBorder();
		AddTopSpacing();

		AddChild(new DynamicControl("AlliancePanel/ItemsCaption"));
		_scroll = AddChild<Scroll>();
		AddBottomSpacing();
		FillData();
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

	public void FillData()
	{
		LockUpdate(true);
		// Reuses the existing scroll when there is one; after an empty pass it was removed, so a
		// new scroll is appended at the end of the children.
		if (_scroll != null)
		{
			_scroll.CleanChilds();
		}
		else
		{
			AddChild(_scroll = new Scroll());
		}
		// Buildings of the current city come first, then research, each in its collection's
		// enumeration order.
		if (CoreBase.Game.User.CurrentCity.BuildingsQueue.Count > 0)
		{
			foreach (var building in CoreBase.Game.User.CurrentCity.BuildingsQueue)
			{
				_scroll.AddChild(new MyHelpRequestItem(building.Value));
			}
		}
		if (CoreBase.Game.User.ResearchQueue.Count > 0)
		{
			foreach (var research in CoreBase.Game.User.ResearchQueue)
			{
				_scroll.AddChild(new MyHelpRequestItem(research.Value));
			}
		}
		
		if (_scroll.ChildCount == 0)
		{
			if (_scroll != null)
			{
				_scroll.Clean();
			}
			_scroll = null;
			if (_noBlock == null)
			{
				AddChild(_noBlock = new NoBlock(Language.Alliance_PlayerIn_HelpClan_Screen.RunningProcessesAtMomentNo));
			}
			_noBlock.IsFlexibleHeight = true;
		}
		else
		{
			if (_noBlock != null)
			{
				_noBlock.Clean();
			}
			_noBlock = null;
		}

		if (_scroll != null)
		{
			Helper.Wait1Frame(_scroll.Update);
		}
		LockUpdate(false);
	}
}
