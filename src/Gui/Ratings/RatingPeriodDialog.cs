/*
 * Dialog listing rating periods as radio buttons. It reads the current period and a callback from
 * Data under "active" and "action". Clicking an option calls the callback with that period and
 * then closes the dialog through PanelManager.Back.
 */
namespace Gui.Ratings
{
	public class RatingPeriodDialog : CompactDialog
	{
		public RatingPeriodDialog() : base( "EmptyDialogWithShading" ) { }

		protected virtual void AddTopSpacing( DynamicControl layout )
		{
			AddCompactControl( layout.AddChild( new VBorderSpacingControl( 17 ) ) );
		}

		protected virtual void AddBottomSpacing( DynamicControl layout )
		{
			AddCompactControl( layout.AddChild( new VBottomBorderSpacingControl( 26 ) ) );
		}

		protected override void CreateControls()
		{
			base.CreateControls();

			AddCompactControl( AddChild( new DialogCaptionControl( Language.Ranking_Dialog.Connected_Win_Name_RankingPeriod, null, 570 ) ) );
			var background = AddChild( new AlertBackgroundControl() );
			AddTopSpacing( background );

			var active = Data.Get<Braredex.Vikings.Server.API.RatingPeriodType>( "active" );
			var items = System.Enum.GetValues( typeof( Braredex.Vikings.Server.API.RatingPeriodType ) );
			// Enum.GetValues returns values sorted by their underlying numbers. Starting at 1
			// leaves out the lowest one.
			for( int i = 1; i < items.Length; i++ )
			{
				var item = ( Braredex.Vikings.Server.API.RatingPeriodType )items.GetValue( i );
				// Each button carries its period as the click value. The button equal to "active"
				// is drawn as selected.
				var control = IoCSetup.Resolve<DialogRadioButton>( LanguageHelper.GetRatingPeriod( item ), item, item == active, "Common/DialogRadioButtonGold" );
				control.Clicked += ItemClickedHandler;
				AddCompactControl( background.AddChild( control ) );
			}

			AddBottomSpacing( background );
		}

		private void ItemClickedHandler( object value )
		{
			var type = ( Braredex.Vikings.Server.API.RatingPeriodType )value;
			var action = Data.Get<System.Action<Braredex.Vikings.Server.API.RatingPeriodType>>( "action" );
			// Without a callback only a warning is logged, and the dialog still closes.
			if( action != null )
				action( type );
			else
				CoreBase.LogWarning( "No action for RatingPeriodType dialog. Item selected: {0}", type );

			PanelManager.Back();
		}
	}
}
