/*
 * Provides the category and period selectors on the players tab. TypeClick and PeriodClick open
 * the matching dialog, and each callback passes the chosen value with the other current value to
 * SetFilter. SetFilter forces Week for Power, disables the period button in that case, updates
 * both labels and raises Changed with the final pair. Changed is a plain delegate field, so
 * handlers are added with += as with an event.
 */
namespace Gui.Rating
{
	public class UsersFilterBlock : DynamicControl
	{
		public Parameter2Handler<Braredex.Vikings.Server.API.RatingType, Braredex.Vikings.Server.API.RatingPeriodType> Changed;

		public UsersFilterBlock() : base( "Ratings/Users/FilterBlock" )
		{
		}

		private readonly EZData.Property<string> _privateTypeTextProperty = new EZData.Property<string>();
		public EZData.Property<string> TypeTextProperty
		{
			get
			{
				return _privateTypeTextProperty;
			}
		}
		public string TypeText
		{
			get
			{
				return TypeTextProperty.GetValue();
			}
			set
			{
				TypeTextProperty.SetValue( value );
			}
		}

		private readonly EZData.Property<string> _privatePeriodTextProperty = new EZData.Property<string>();
		public EZData.Property<string> PeriodTextProperty
		{
			get
			{
				return _privatePeriodTextProperty;
			}
		}
		public string PeriodText
		{
			get
			{
				return PeriodTextProperty.GetValue();
			}
			set
			{
				PeriodTextProperty.SetValue( value );
			}
		}

		private readonly EZData.Property<bool> _privateIsPeriodEnabledProperty = new EZData.Property<bool>();
		public EZData.Property<bool> IsPeriodEnabledProperty
		{
			get
			{
				return _privateIsPeriodEnabledProperty;
			}
		}
		public bool IsPeriodEnabled
		{
			get
			{
				return IsPeriodEnabledProperty.GetValue();
			}
			set
			{
				IsPeriodEnabledProperty.SetValue( value );
			}
		}

		public void TypeClick()
		{
			// The lambda reads _period when the choice is made, not when the dialog opens.
			PanelManager.ShowRatingTypeDialog( _type, ( Braredex.Vikings.Server.API.RatingType type ) => { SetFilter( type, _period ); } );
		}

		public void PeriodClick()
		{
			PanelManager.ShowRatingPeriodDialog( _period, ( Braredex.Vikings.Server.API.RatingPeriodType period ) => { SetFilter( _type, period ); } );
		}

		public void SetFilter( Braredex.Vikings.Server.API.RatingType type, Braredex.Vikings.Server.API.RatingPeriodType period )
		{
			_type = type;
			_period = period;
			// Power always ends up with Week. For example, Power with any other period is raised
			// as Power and Week.
			if( _type == Braredex.Vikings.Server.API.RatingType.Power )
				_period = Braredex.Vikings.Server.API.RatingPeriodType.Week;

			IsPeriodEnabled = ( _type != Braredex.Vikings.Server.API.RatingType.Power );
			TypeText = LanguageHelper.GetRatingType( _type );
			PeriodText = LanguageHelper.GetRatingPeriod( _period );
			// Raised on every call, including unchanged values. UsersRatingContent skips pairs
			// equal to its own.
			FireChanged();
		}

		private void FireChanged()
		{
			if( Changed != null )
				Changed( _type, _period );
		}

		private Braredex.Vikings.Server.API.RatingType _type;
		private Braredex.Vikings.Server.API.RatingPeriodType _period;
	}
}
