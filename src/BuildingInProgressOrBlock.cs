/// <summary>
/// Holds the localized YouCan text that sits between the single running job block and the hire
/// offer; the constructor sets Description once, and it is exposed as a bindable property.
/// </summary>
public class BuildingInProgressOrBlock : DynamicControl
{
	public BuildingInProgressOrBlock() : base("BuildingsStorePanel/OrBlock")
	{
		Description = Language.Message.YouCan;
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
}
