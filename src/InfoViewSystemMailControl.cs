/*
 * Extends the info block with a review button. It loads the InfoViewButtonBlock prefab, sets the
 * button label after the base text is built, and on click opens the alliance wall panel for the
 * player's own alliance. Its height is fixed at 220 rather than measured.
 */
using EZData;

public class InfoViewSystemMailControl : InfoSystemMailControl 
{	
	private readonly Property<string> _privateViewButtonTextProperty = new Property<string>();

	public InfoViewSystemMailControl() : base("InfoViewButtonBlock")
	{
	}

    public Property<string> ViewButtonTextProperty
    {
        get { return _privateViewButtonTextProperty; }
    }

    public string ViewButtonText
    {
        get
        {
            return ViewButtonTextProperty.GetValue();
        }
        set
        {
            ViewButtonTextProperty.SetValue((value));
        }
    }

	public override Point PreferableSize
	{
		get
		{
			return new Point(768, 220);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		ViewButtonText = Language.Common.Review;
	}
	
	public void ViewtClick()
	{
		// Nothing opens when the player is missing or has no alliance.
		if (Game.User!=null && Game.User.Alliance!=null)
		{
		    var data = new PanelData();
		    data.Set("alliance", Game.User.Alliance);
			PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<AllianceWallPanel>(), data, -1f);
		}
	}
}
