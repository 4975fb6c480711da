/*
 * Sets up the ratings window with a caption and three tabs for players, alliances and the player's
 * own ratings. Each tab's content is resolved through IoCSetup. REQUEST_COUNT is the page size
 * that UsersRatingContent requests.
 */
using Gui.Rating;

public class RatingsPanel : CaptionPanel
{
	public const int REQUEST_COUNT = 20;

	public RatingsPanel() { }

	protected override void CreateControls()
	{
		base.CreateControls();
		DontCleanPanel = true;
		Caption = Language.Ranking_Dialog.Win_Name;

		var tabControl = new TabControl( "TabButton", "TabControl" );
		AddChild( tabControl );
		var button = tabControl.AddTab( IoCSetup.Resolve<UsersRatingContent>(), TabButtonIcons.Rating );
		button.Text = Language.Ranking_Dialog.Tab_Jarls;
		button = tabControl.AddTab( IoCSetup.Resolve<AlliancesRatingContent>(), TabButtonIcons.ClanRating );
		button.Text = Language.Ranking_Dialog.Tab_Clans;
		button = tabControl.AddTab( IoCSetup.Resolve<MyRatingContent>(), TabButtonIcons.Player );
		button.Text = Language.Ranking_Dialog.Tab_Mine;
	}
}
