/*
 * Represents one leaderboard row, exposed to its prefab through bindable properties. The data
 * constructor fills a player or alliance row from a RatingsData entry. It marks top-three places
 * and highlights the current player's row or their alliance's row. The parameterless constructor
 * leaves the row empty until SetUserRating turns it into a My row for one rating category.
 * ShowInfoClick and SetImages branch on _type and act only for player and alliance rows.
 */
namespace Gui.Rating
{
	public class LeaderboardRatingListItem : RatingListItem
	{
		public enum RatingType
		{
			User,
			Clan,
			My
		}

		/// <summary>
		/// RatingPlace exposes these numeric values to bindings. Undefined is set only by
		/// SetUserRating when there is no positive place.
		/// </summary>
		private enum RatingPlaceType
		{
			Undefined = 0,
			Top3 = 1,
			Other = 2,
		}

		private enum IconType
		{
			Unkonwn = 0,
			BonusSprite = 1,
			UserAvatar = 2,
			AllianceGerb = 3,
		}

		public LeaderboardRatingListItem() : base( "Ratings/ListItem" ) { }

		public LeaderboardRatingListItem( Data.RatingsData data, RatingType type )
			: this()
		{
			_data = data;
			_type = type;
			int i;
			// Place arrives as a string. An unparsable place becomes int.MaxValue and counts as
			// Other. For example, "2" gives Top3 and "15" gives Other.
			if( !Helper.ConvertStringToInt( _data.Place, out i ) )
				i = int.MaxValue;

			RatingPlace = ( i <= 3 ) ? ( int )RatingPlaceType.Top3 : ( int )RatingPlaceType.Other;
			Top3 = i <= 3;
			PlaceValue = _data.Place;
			switch( _type )
			{
				case RatingType.User:
					Nickname = _data.User.Name;
					ImageType = ( int )IconType.UserAvatar;
					Selected = ( _data.User.Id == CoreBase.Game.User.Id );
					break;
				case RatingType.Clan:
					Nickname = _data.User.Alliance.Name;
					ImageType = ( int )IconType.AllianceGerb;
					// If the player has no alliance, Selected is left unchanged.
					if( CoreBase.Game.User.Alliance != null )
						Selected = ( _data.User.Alliance.Id == CoreBase.Game.User.Alliance.Id );

					break;
			}

			Data.KingdomData kingdom;
			// The kingdom id is the Z coordinate of the city phantom's point when there is one,
			// otherwise of the location point.
			int kingdomId = ( _data.User.CityPhantom != null ) ? _data.User.CityPhantom.Point.Z : _data.User.Location.Point.Z;
			// An unknown id leaves kingdom null, and FormatInformation then shows "UNKNOWN".
			CoreBase.Game.KingdomManager.KingdomsById.TryGetValue( kingdomId, out kingdom );
			Information = FormatInformation( kingdom );
			// The cast to long drops any fractional part before formatting with "," as the
			// separator and zero decimals.
			Rating = Helper.FormatNumberWithSeparator( ( double )( long )_data.Rating, 0, ",", false );
			// Data rows shift the nickname up. SetUserRating sets this offset back to zero.
			NicknamePosition = new UnityEngine.Vector3( 0.0f, 11.0f, 0.0f );
		}

		private readonly EZData.Property<UnityEngine.Vector3> _privateNicknamePositionProperty = new EZData.Property<UnityEngine.Vector3>();
		/// <summary>
		/// Each bound value pairs a private EZData.Property with a wrapper. The Property object is
		/// what bindings see, and the plain property reads and writes through it.
		/// </summary>
		public EZData.Property<UnityEngine.Vector3> NicknamePositionProperty
		{
			get
			{
				return _privateNicknamePositionProperty;
			}
		}
		public UnityEngine.Vector3 NicknamePosition
		{
			get
			{
				return NicknamePositionProperty.GetValue();
			}
			set
			{
				NicknamePositionProperty.SetValue( value );
			}
		}

		private readonly EZData.Property<int> _privateImageTypeProperty = new EZData.Property<int>();
		public EZData.Property<int> ImageTypeProperty
		{
			get
			{
				return _privateImageTypeProperty;
			}
		}
		public int ImageType
		{
			get
			{
				return ImageTypeProperty.GetValue();
			}
			set
			{
				ImageTypeProperty.SetValue( value );
			}
		}

		private readonly EZData.Property<string> _privateBonusIconProperty = new EZData.Property<string>();
		public EZData.Property<string> BonusIconProperty
		{
			get
			{
				return _privateBonusIconProperty;
			}
		}
		public string BonusIcon
		{
			get
			{
				return BonusIconProperty.GetValue();
			}
			set
			{
				BonusIconProperty.SetValue( value );
			}
		}

		private readonly EZData.Property<int> _privateRatingPlaceProperty = new EZData.Property<int>();
		public EZData.Property<int> RatingPlaceProperty
		{
			get
			{
				return _privateRatingPlaceProperty;
			}
		}
		public int RatingPlace
		{
			get
			{
				return RatingPlaceProperty.GetValue();
			}
			set
			{
				RatingPlaceProperty.SetValue( value );
			}
		}

		public override void ShowInfoClick()
		{
			// Clicks are ignored while Server.BasePlugin.IsWaitCommand is set. My rows match no
			// case and do nothing.
			if( Server.BasePlugin.IsWaitCommand )
				return;

			switch( _type )
			{
				case RatingType.User:
					ShowUserStatistics( _data.User.Id );
					break;
				case RatingType.Clan:
					ShowAlliancePanel( _data.User.Alliance.Id );
					break;
			}
		}

		public void SetUserRating( Data.UserRatingsData data, Braredex.Vikings.Server.API.RatingType ratingType )
		{
			// Switching to My means ShowInfoClick and SetImages take no branch for this row
			// afterwards.
			_type = RatingType.My;
			int i;
			// Null data or an unparsable place both become -1.
			if( data == null || !Helper.ConvertStringToInt( data.Place, out i ) )
				i = -1;

			// Examples: -1 or 0 gives Undefined, 2 gives Top3, and 7 gives Other.
			if( i <= 0 )
				RatingPlace = ( int )RatingPlaceType.Undefined;
			else
				RatingPlace = ( i <= 3 ) ? ( int )RatingPlaceType.Top3 : ( int )RatingPlaceType.Other;

			Top3 = data != null && i >= 1 && i <= 3;
			// Only null data or a negative place count as unavailable. A parsed place of 0 still
			// shows its text, with RatingPlace Undefined and Top3 false.
			var unavailable = ( data == null || i < 0 );
			PlaceValue = unavailable ? "-" : data.Place;
			// The label names the rating category, using the "no rating" wording when unavailable.
			Nickname = unavailable
				? LanguageHelper.GetNoRatingType( ratingType )
				: LanguageHelper.GetRatingType( ratingType );
			switch( ratingType )
			{
				case Braredex.Vikings.Server.API.RatingType.Power:
					BonusIcon = "icon_02_power";
					break;
				case Braredex.Vikings.Server.API.RatingType.Attack:
					BonusIcon = "icon_67_uspeshnaja_atack";
					break;
				case Braredex.Vikings.Server.API.RatingType.Defence:
					BonusIcon = "icon_12_defence_city_bonus";
					break;
				case Braredex.Vikings.Server.API.RatingType.Resource:
					BonusIcon = "icon_63_nagrableno";
					break;
			}

			NicknamePosition = new UnityEngine.Vector3( 0.0f, 0.0f, 0.0f );
			Information = string.Empty;
			if( unavailable )
				Rating = ( ratingType == Braredex.Vikings.Server.API.RatingType.Power ) ? "-" : string.Empty;
			else
				Rating = Helper.FormatNumberWithSeparator( ( double )( long )data.Rating, 0, ",", false );

			ImageType = ( int )IconType.BonusSprite;
		}

		protected virtual string FormatInformation( Data.KingdomData kingdom )
		{
			// Puts the kingdom label first and the kingdom name second. Each is wrapped in its own
			// color tag.
			return string.Format( "[553615]{1}[-] [8E0802]{0}[-]", kingdom != null ? kingdom.Name : "UNKNOWN", Language.Ranking_Dialog.Kingdom );
		}

		protected override void SetImages()
		{
			base.SetImages();

			// Player rows get the avatar and alliance rows get the coat of arms. My rows keep only
			// what base.SetImages sets.
			switch( _type )
			{
				case RatingType.User:
					InitAvatar( _data.User.Photo );
					break;
				case RatingType.Clan:
					InitGerb( _data.User.Alliance );
					break;
			}
		}

		private readonly Data.RatingsData _data;
		private RatingType _type;
	}
}
