/*
 * Builds the alliance leaderboard tab with a name filter, a hint tile, a paged list and a
 * no-results text. CreateControls subscribes to the shared Ratings server event and requests the
 * first page. Each RatingsHandler call appends that page's rows, advances _index, and shows or
 * hides a load-more control that requests the next page from _index. A filter change of three or
 * more characters, or a cleared filter, empties the list and restarts paging at zero. A change to
 * only one or two characters shows the hint and sends no request. Clean detaches the event
 * handler.
 */
namespace Gui.Rating
{
	public class AlliancesRatingContent : BackgroundControl
	{
		public AlliancesRatingContent( string prefabName = "BackgroundWithoutShadowControl" ) : base( 0, prefabName )
		{
		}

		public override void Clean()
		{
			base.Clean();
			// Detaches the handler so the shared server event stops calling into a cleaned
			// control. Delegates compare by target and method, so this new delegate removes the
			// one added in CreateControls.
			CoreBase.Server.Ratings.Ratings -= new ParameterHandler<Data.RatingsEventData>( RatingsHandler );
		}

		protected virtual void AddTopBorder()
		{
			AddChild( new SpacingControl( 2, 15 ) );
		}

		protected virtual void AddFilterSpacing()
		{
			AddChild( new SpacingControl( 2, 3 ) );
		}

		protected virtual void AddTitleSpacing()
		{
			AddChild( new SpacingControl( 2, 3 ) );
		}

		protected virtual void AddBottomSpacing()
		{
			AddChild( new VBottomBorderSpacingControl( 12 ) );
		}

		protected override void CreateControls()
		{
			base.CreateControls();

			AddTopBorder();

			var filter = this.AddChild<AlliancesFilterBlock>();
			filter.Changed += FilterChangedHandler;
			AddFilterSpacing();

			_infoTile = this.AddChild<AllianceInfoTile>();
			// The hint stays hidden until FilterChangedHandler sees filter text of one or two
			// characters.
			_infoTile.Text = Language.Message.YouHaveToEnterAtLeast3Symbols;
			_infoTile.Visible = false;

			AddTitleSpacing();
			_list = new ListBox();
			_list.DisableInvisibleItems = true;
			// Forwards the list's visibility changes to rating rows so they can show or hide their
			// content.
			_list.ItemVisibleChanged += ItemVisibleChangedHandler;
			AddChild( _list );

			_noResultText = new TextWithOrnament( string.Empty, "[dca563]", "Common/TextWithOrnament" );
			_noResultText.Visible = false;
			_noResultText.IsFlexibleHeight = _noResultText.IsFlexibleWidth = true;
			AddChild( _noResultText );

			AddBottomSpacing();
			// The handler is attached before FillList, so the first request already has a
			// listener.
			CoreBase.Server.Ratings.Ratings += RatingsHandler;

			// Starts with _filter null and _index 0, which requests the unfiltered weekly list
			// from the top.
			FillList();
		}

		private void ShowLoadMore()
		{
			// At most one load-more control exists; later pages that still leave entries call this
			// again and change nothing.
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
			// Dropping the reference lets ShowLoadMore create a new control if more pages appear
			// later.
			_loadMore = null;
		}

		private void ItemVisibleChangedHandler( DynamicControl control, bool visible )
		{
			var item = control as RatingListItem;
			if( item == null )
				return;
			item.SetContentVisible( visible );
		}

		private void FilterChangedHandler( string filter )
		{
			// The comparison ignores case, so changing "Abc" to "aBC" sends no new request.
			if( string.Compare( filter, _filterText, System.StringComparison.OrdinalIgnoreCase ) == 0 )
				return;

			_filterText = filter;
			// Example: "ab" stores _filterText, shows the hint and returns, leaving _filter and
			// the list as they were. "" or "abc" go on to reset and reload.
			if( !string.IsNullOrEmpty( _filterText ) && _filterText.Length < 3 )
			{
				_infoTile.Visible = true;
				return;
			}

			_infoTile.Visible = false;
			_filter = _filterText;
			_index = 0;
			// The load-more control was added to _list, which CleanChilds empties next. Only the
			// reference needs clearing here.
			_loadMore = null;

			_list.CleanChilds();
			_list.ScrollToPosition( 0 );
			FillList();
		}

		/// <summary>
		/// An empty _filter asks for the weekly alliance rating; any other value asks for a
		/// filtered search. Both start at offset _index and take 20 entries.
		/// </summary>
		private void FillList()
		{
			if( string.IsNullOrEmpty( _filter ) )
				CoreBase.Server.Ratings.GetRatings( Braredex.Vikings.Server.API.RatingType.Alliance, Braredex.Vikings.Server.API.RatingPeriodType.Week, _index, 20 );
			else
				CoreBase.Server.Ratings.GetFilteredRatings( _filter, _index, 20 );
		}

		private void RatingsHandler( Data.RatingsEventData data )
		{
			// The Ratings event also carries other rating types and periods, so only weekly
			// alliance data is handled here.
			if( data.Type != Braredex.Vikings.Server.API.RatingType.Alliance || data.Period != Braredex.Vikings.Server.API.RatingPeriodType.Week )
				return;

			LockUpdate( true );
			// The scroll offset is saved before rows are added and restored afterwards, so
			// appending a page does not move the view.
			int position = _list.ScrollAbsolutePosition;

			// The no-results message appears only for an active filter with zero total. An
			// unfiltered empty reply keeps the list visible.
			if( data.Total == 0 && data.Type == Braredex.Vikings.Server.API.RatingType.Alliance && !string.IsNullOrEmpty( _filter ) )
			{
				var noResultText = string.Format( Language.Ranking_Dialog.ForRequestNNoClansFound, ( "[ffffff]\"" + _filter + "\"[-]" ) );
				_noResultText.Text = string.Format( "[dca563]{0}[-]", noResultText );
				_noResultText.Visible = true;
				_list.Visible = false;
			}
			else
			{
				_noResultText.Visible = false;
				_list.Visible = true;
				// _index counts the rows received and is the offset of the next request. With
				// Total 45, pages of 20, 20 and 5 bring it to 45, which hides load-more.
				_index += data.Count;

				for( int i = 0; i < data.List.Count; i++ )
				{
					var item = data.List[i];
					// _loadMore is passed as the placement anchor for each new row.
					_list.AddChild( IoCSetup.Resolve<LeaderboardRatingListItem>( item, LeaderboardRatingListItem.RatingType.Clan ), _loadMore );
				}

				if( _index < data.Total )
					ShowLoadMore();
				else
					HideLoadMore();
			}

			LockUpdate( false );
			_list.ScrollToPosition( position );
		}

		private void LoadMoreClickedHandler()
		{
			FillList();
		}

		private ListBox _list;
		private LoadMoreControl _loadMore;
		private TextWithOrnament _noResultText;
		private AllianceInfoTile _infoTile;
		/// <summary>
		/// _filter holds the last text actually sent to the server. _filterText holds the last text
		/// typed, including too-short values.
		/// </summary>
		private string _filter;
		private int _index;
		private string _filterText = string.Empty;
	}
}
