namespace Gui.Rating
{
	public class UsersFilterBlock : DynamicControl
	{
		public Parameter2Handler<Plarium.Vikings.Server.API.RatingType, Plarium.Vikings.Server.API.RatingPeriodType> Changed;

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
			PanelManager.ShowRatingTypeDialog( _type, ( Plarium.Vikings.Server.API.RatingType type ) => { SetFilter( type, _period ); } );
		}

		public void PeriodClick()
		{
			PanelManager.ShowRatingPeriodDialog( _period, ( Plarium.Vikings.Server.API.RatingPeriodType period ) => { SetFilter( _type, period ); } );
		}

		public void SetFilter( Plarium.Vikings.Server.API.RatingType type, Plarium.Vikings.Server.API.RatingPeriodType period )
		{
			_type = type;
			_period = period;
			if( _type == Plarium.Vikings.Server.API.RatingType.Power )
				_period = Plarium.Vikings.Server.API.RatingPeriodType.Week;

			IsPeriodEnabled = ( _type != Plarium.Vikings.Server.API.RatingType.Power );
			TypeText = LanguageHelper.GetRatingType( _type );
			PeriodText = LanguageHelper.GetRatingPeriod( _period );
			FireChanged();
		}

		private void FireChanged()
		{
			if( Changed != null )
				Changed( _type, _period );
		}

		private Plarium.Vikings.Server.API.RatingType _type;
		private Plarium.Vikings.Server.API.RatingPeriodType _period;
	}
}
