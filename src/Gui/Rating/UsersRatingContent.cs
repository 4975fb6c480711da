/*
 * Builds the players leaderboard tab, with a category and period filter above a paged list. A
 * filter change clears the list and requests the first RatingsPanel.REQUEST_COUNT entries.
 * RatingsHandler appends pages that match the current category and period, advances _index, and
 * shows a load-more control while entries remain. Clean detaches the server event handler.
 */
namespace Gui.Rating
{
	public class UsersRatingContent : BackgroundControl
	{
		public UsersRatingContent( string prefabName = "BackgroundWithoutShadowControl" ) : base( 0, prefabName )
		{
		}

		public override void Clean()
		{
			base.Clean();
			CoreBase.Server.Ratings.Ratings -= new ParameterHandler<Data.RatingsEventData>( RatingsHandler );
		}

		protected virtual void AddTopBorder()
		{
			AddChild( new SpacingControl( 2, 7 ) );
		}

		protected virtual void AddBottomBorder()
		{
			AddChild( new VBottomBorderSpacingControl( 12 ) );
		}

		protected override void CreateControls()
		{
			base.CreateControls();

			AddTopBorder();
			
			var filter = this.AddChild<UsersFilterBlock>();
			filter.Changed += FilterChangedHandler;

			_list = new ListBox();
			_list.DisableInvisibleItems = true;
			_list.ItemVisibleChanged += ItemVisibleChangedHandler;
			AddChild( _list );

			AddBottomBorder();

			// Raises Changed, so FilterChangedHandler resets the list and requests weekly Power
			// from offset 0. The Ratings handler is attached on the next line.
			filter.SetFilter( Braredex.Vikings.Server.API.RatingType.Power, Braredex.Vikings.Server.API.RatingPeriodType.Week );
			CoreBase.Server.Ratings.Ratings += RatingsHandler;
		}

		private void ShowLoadMore()
		{
			if( _loadMore != null )
				return;

			_loadMore = new LoadMoreControl( Language.Mail_Dialog.ShowFullList, Language.Mail_Dialog.LoadingMessages );
			_loadMore.Clicked += LoadMoreClickedHandler;
			_list.AddChild( _loadMore );
		}

		private void HideLoadMore()
		{
			if( _loadMore == null )
				return;

			_loadMore.Clean();
			_loadMore = null;
		}

		private void ItemVisibleChangedHandler( DynamicControl control, bool visible )
		{
			var item = control as RatingListItem;
			if( item == null )
				return;

			item.SetContentVisible( visible );
		}

		private void FilterChangedHandler( Braredex.Vikings.Server.API.RatingType type, Braredex.Vikings.Server.API.RatingPeriodType period )
		{
			// An identical pair, such as the one SetFilter raises on re-selection, does not reload
			// the list.
			if( _type == type && _period == period )
				return;

			_type = type;
			_period = period;
			_index = 0;
			// The load-more control lives in _list, which CleanChilds empties next, so only the
			// reference is cleared.
			_loadMore = null;

			_list.CleanChilds();
			_list.ScrollToPosition( 0 );
			FillList();
		}

		private void FillList()
		{
			// Requests one page starting at _index, the count of rows received so far.
			CoreBase.Server.Ratings.GetRatings( _type, _period, _index, RatingsPanel.REQUEST_COUNT );
		}

		private void RatingsHandler( Data.RatingsEventData data )
		{
			// Replies for a different category or period are dropped. This includes replies for a
			// filter the user has already left.
			if( data.Type != _type || data.Period != _period )
				return;

			LockUpdate( true );
			int position = _list.ScrollAbsolutePosition;

			// With REQUEST_COUNT 20 and Total 30, the first page sets _index to 20 and shows
			// load-more. The second sets it to 30 and hides it.
			_index += data.Count;
			for( int i = 0; i < data.List.Count; i++ )
			{
				var item = data.List[i];
				// _loadMore is passed as the placement anchor for each new row.
				_list.AddChild( IoCSetup.Resolve<LeaderboardRatingListItem>( item, LeaderboardRatingListItem.RatingType.User ), _loadMore );
			}

			if( _index < data.Total )
				ShowLoadMore();
			else
				HideLoadMore();

			LockUpdate( false );
			_list.ScrollToPosition( position );
		}

		private void LoadMoreClickedHandler()
		{
			FillList();
		}

		private ListBox _list;
		private LoadMoreControl _loadMore;
		private Braredex.Vikings.Server.API.RatingType _type;
		private Braredex.Vikings.Server.API.RatingPeriodType _period;
		private int _index;
	}
}
