/// <summary>
/// A 566 by 500 dialog frame holding one BuildingIsInProcessContent, added after the base controls.
/// </summary>
public class BuildingIsInProcessContainer : FixedSizeDynamicContent
{
	public BuildingIsInProcessContainer() : base("EnemyPlayerPanel/Modal/DialogBack", new Point(566, 500))
	{
	}

    protected override void CreateControls()
    {
        base.CreateControls();
        AddChild(new BuildingIsInProcessContent(), -1);
    }
}
