/// <summary>
/// Sets the location, then raises LocationChanged; unlike the base, Start leaves the location
/// untouched.
/// </summary>
public class GuiManagerMobile : GuiManager
{
	protected override void Start()
	{
	}

	public override void ChangeLocation(GUILocationType location)
	{
		GuiLocation = location;
		FireLocationChanged();
	}

	private void FireLocationChanged()
	{
		if (LocationChanged != null)
		{
			LocationChanged();
		}
	}
}
