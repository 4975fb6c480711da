/// <summary>
/// A 566 by 615 dialog frame holding a BuildingIsInProgressWithSecondBuilderContent resolved
/// through IoCSetup, added after the base controls.
/// </summary>
public class BuildingIsInProgressWithSecondBuilder : FixedSizeDynamicContent
{
	public BuildingIsInProgressWithSecondBuilder() : base("EnemyPlayerPanel/Modal/DialogBack", new Point(566, 615))
	{
	}

    protected override void CreateControls()
    {
        base.CreateControls();
        AddChild(IoCSetup.Resolve<BuildingIsInProgressWithSecondBuilderContent>(), -1);
    }
}
