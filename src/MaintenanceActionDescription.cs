/// <summary>
/// Description block that uses the action prefab and adds 47 units of height padding.
/// </summary>
public class MaintenanceActionDescription : MaintenanceDescription
{
	public MaintenanceActionDescription(string text) : base(text, "Maintenance/ActionDescription")
	{
		this._textPadding = 47;
	}
}
