/*
 * Dialog listing rating categories as radio buttons, built the same way as the period dialog. It
 * reads "active" and "action" from Data, invokes the callback with the clicked category and closes
 * through PanelManager.Back.
 */
namespace Gui.Ratings
{
	public class RatingTypeDialog : CompactDialog
	{
		public RatingTypeDialog() : base( "EmptyDialogWithShading" ) { }

		protected virtual void AddTopSpacing( DynamicControl background )
		{
			AddCompactControl( background.AddChild( new VBorderSpacingControl( 17 ) ) );
		}

		protected virtual void AddBottomSpacing( DynamicControl background )
		{
			AddCompactControl( background.AddChild( new VBottomBorderSpacingControl( 26 ) ) );
		}

		protected override void CreateControls()
		{
			base.CreateControls();

			AddCompactControl( AddChild( new DialogCaptionControl( Language.Ranking_Dialog.Connected_Win_Name_RankingCategory, null, 570 ) ) );
			var background = AddChild( new AlertBackgroundControl() );
			AddTopSpacing( background );

			var active = Data.Get<Braredex.Vikings.Server.API.RatingType>( "active" );
			var items = System.Enum.GetValues( typeof( Braredex.Vikings.Server.API.RatingType ) );
			// The loop starts at 1, leaving out the lowest-valued category. Alliance is also
			// skipped, so only the remaining categories are offered.
			for( int i = 1; i < items.Length; i++ )
			{
				var item = ( Braredex.Vikings.Server.API.RatingType )items.GetValue( i );
				if( item == Braredex.Vikings.Server.API.RatingType.Alliance )
					continue;

				var control = IoCSetup.Resolve<DialogRadioButton>( LanguageHelper.GetRatingType( item ), item, item == active, "Common/DialogRadioButtonGold" );
				control.Clicked += ItemClickedHandler;
				AddCompactControl( background.AddChild( control ) );
			}

			AddBottomSpacing( background );
		}

		private void ItemClickedHandler( object value )
		{
			var type = ( Braredex.Vikings.Server.API.RatingType )value;
			var action = Data.Get<System.Action<Braredex.Vikings.Server.API.RatingType>>( "action" );
			// Without a callback the choice is only logged, and the dialog still closes.
			if( action != null )
				action( type );
			else
				CoreBase.LogWarning( "No action for RatingType dialog. Item selected: {0}", type );

			PanelManager.Back();
		}
	}
}
