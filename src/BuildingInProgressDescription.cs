/// <summary>
/// Fixed description for the busy-builders panel: once the base controls are created, Description
/// is set to the localized message about processes already running, and it is exposed as a bindable
/// property.
/// </summary>
public class BuildingInProgressDescription : DynamicControl
{
    public BuildingInProgressDescription() : base("BuildingsStorePanel/Description")
	{
	}

    #region Properties

    public EZData.Property<string> DescriptionProperty
    {
        get { return _privateDescriptionProperty; }
    }
    private readonly EZData.Property<string> _privateDescriptionProperty = new EZData.Property<string>();
    
    public string Description
    {
        get { return DescriptionProperty.GetValue(); }
        set { DescriptionProperty.SetValue(value); }
    }

    #endregion

	protected override void CreateControls()
    {
        base.CreateControls();
        Description = Language.Message.AtThisMomentThereAreAlreadyRunningProcessesYouCanPerformAnotherActionForGoldOrSpeedUpCurrentProcess;
    }
}
