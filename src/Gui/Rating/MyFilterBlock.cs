/*
 * Provides the period selector on the My tab. PeriodClick opens the period dialog with the current
 * period and passes SetFilter as the callback. SetFilter stores the period, updates the label and
 * raises Changed.
 */
namespace Gui.Rating
{
	public class MyFilterBlock : DynamicControl
	{
		public event ParameterHandler<Braredex.Vikings.Server.API.RatingPeriodType> Changed;

		public MyFilterBlock() : base( "Ratings/My/FilterBlock" ) { }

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

		public void PeriodClick()
		{
			PanelManager.ShowRatingPeriodDialog( _period, SetFilter );
		}

		public void SetFilter( Braredex.Vikings.Server.API.RatingPeriodType period )
		{
			_period = period;
			PeriodText = LanguageHelper.GetRatingPeriod( _period );
			// Changed is raised even when the period is unchanged, so listeners compare values
			// themselves, as MyRatingContent does.
			if( Changed != null )
				Changed( period );
		}

		private Braredex.Vikings.Server.API.RatingPeriodType _period;
	}
}
