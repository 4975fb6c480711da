/*
 * Builds the My tab, with a description block above a fixed list. The list holds a main-ranking
 * header with the power row, an other-rankings header, a period filter, and rows for attack,
 * defence and resource. Choosing a period requests the player's own ratings for it, and
 * UserRatingsHandler pushes each category's result into its row through SetUserRating. The first
 * request comes from the SetFilter call at the end of CreateControls, after the server event is
 * attached. Clean detaches that handler.
 */
namespace Gui.Rating
{
	public class MyRatingContent : BackgroundControl
	{
		public MyRatingContent( string prefabName = "BackgroundWithoutShadowControl" ) : base( 0, prefabName )
		{
		}

		public override void Clean()
		{
			base.Clean();
			CoreBase.Server.Ratings.UserRatings -= new ParameterHandler<Data.UserRatingsEventData>( UserRatingsHandler );
		}

		protected virtual void AddTopBorder()
		{
			AddChild( new SpacingControl( 2, 15 ) );
		}

		protected virtual void AddDescriptionSpacing()
		{
			AddChild( new SpacingControl( 2, 5 ) );
		}

		protected virtual void AddBottomBorder()
		{
			AddChild( new VBottomBorderSpacingControl( 12 ) );
		}

		protected virtual void AddTopListBorder( DynamicControl layout )
		{
			layout.AddChild( new SpacingControl( 2, 3 ) );
		}

		protected virtual void AddSpacingAfterMainHeader( DynamicControl layout )
		{
			layout.AddChild( new SpacingControl( 2, 5 ) );
		}

		protected virtual void AddSpacingAfterMainRanking( DynamicControl layout )
		{
			layout.AddChild( new SpacingControl( 2, 5 ) );
		}

		protected virtual void AddSpacingAfterOtherHeader( DynamicControl layout )
		{
			layout.AddChild( new SpacingControl( 2, 9 ) );
		}

		protected virtual void AddSpacingAfterOtherFilter( DynamicControl layout )
		{
			layout.AddChild( new SpacingControl( 2, 4 ) );
		}

		protected override void CreateControls()
		{
			base.CreateControls();

			AddTopBorder();
			AddChild( new DynamicControl( "Ratings/My/DescriptionBlock" ) );
			AddDescriptionSpacing();

			_list = new ListBox();
			AddChild( _list );
			AddBottomBorder();

			// Spacing and rows go into _list itself, so the whole block scrolls together.
			AddTopListBorder( _list );
			_list.AddChild( IoCSetup.Resolve<MyHeaderBlock>( Language.Ranking_Dialog.MainRanking, true ) );
			AddSpacingAfterMainHeader( _list );
			// Rows are resolved without data and stay empty until the first UserRatings reply.
			_list.AddChild( _powerItem = IoCSetup.Resolve<LeaderboardRatingListItem>() );
			AddSpacingAfterMainRanking( _list );
			_list.AddChild( IoCSetup.Resolve<MyHeaderBlock>( Language.Ranking_Dialog.OtherRankings, false ) );
			AddSpacingAfterOtherHeader( _list );
			_filter = new MyFilterBlock();
			_filter.Changed += FilterChangedHandler;
			_list.AddChild( _filter );
			AddSpacingAfterOtherFilter( _list );
			_list.AddChild( _attackItem = IoCSetup.Resolve<LeaderboardRatingListItem>() );
			_list.AddChild( _defenceItem = IoCSetup.Resolve<LeaderboardRatingListItem>() );
			_list.AddChild( _resourceItem = IoCSetup.Resolve<LeaderboardRatingListItem>() );

			CoreBase.Server.Ratings.UserRatings += UserRatingsHandler;
			// SetFilter raises Changed, and FilterChangedHandler sends the request only if Week
			// differs from the stored _period.
			_filter.SetFilter( Braredex.Vikings.Server.API.RatingPeriodType.Week );
		}

		private void FilterChangedHandler( Braredex.Vikings.Server.API.RatingPeriodType period )
		{
			// Picking the same period again sends no request.
			if( _period == period )
				return;

			_period = period;
			CoreBase.Server.Ratings.GetUserRating( _period );
		}

		private void UserRatingsHandler( Data.UserRatingsEventData data )
		{
			// The power row is updated only from weekly data, so choosing another period leaves it
			// showing the weekly result.
			if( data.Period == Braredex.Vikings.Server.API.RatingPeriodType.Week )
				_powerItem.SetUserRating( data.GetRating( Braredex.Vikings.Server.API.RatingType.Power ), Braredex.Vikings.Server.API.RatingType.Power );

			_attackItem.SetUserRating( data.GetRating( Braredex.Vikings.Server.API.RatingType.Attack ), Braredex.Vikings.Server.API.RatingType.Attack );
			_defenceItem.SetUserRating( data.GetRating( Braredex.Vikings.Server.API.RatingType.Defence ), Braredex.Vikings.Server.API.RatingType.Defence );
			_resourceItem.SetUserRating( data.GetRating( Braredex.Vikings.Server.API.RatingType.Resource ), Braredex.Vikings.Server.API.RatingType.Resource );
		}

		private ListBox _list;
		private MyFilterBlock _filter;
		private Braredex.Vikings.Server.API.RatingPeriodType _period;
		private LeaderboardRatingListItem _powerItem;
		private LeaderboardRatingListItem _attackItem;
		private LeaderboardRatingListItem _defenceItem;
		private LeaderboardRatingListItem _resourceItem;
	}
}
