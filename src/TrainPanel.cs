/// <summary>
/// Panel whose Open only sets Visible; Showed defers to the base.
/// </summary>
public class TrainPanel : PanelControl
{
	protected override void Showed()
	{
		base.Showed();
	}

	public void Open()
	{
		this.Visible = true;
	}
}
