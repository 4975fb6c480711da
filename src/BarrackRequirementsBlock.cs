/// <summary>
/// Requirement list for a barrack unit, laid out under the prefab's Table child and refreshed via
/// UnitsUpdated.
/// </summary>
public class BarrackRequirementsBlock : RequirementBlock
{
	public BarrackRequirementsBlock()
	{
	}

	public override UnityEngine.Transform ContentTransform
	{
		get
		{
			return base.Instance.transform.Find("Table");
		}
	}

	protected override void UpdateControls()
	{
		base.UpdateControls();
		this.UnitsUpdated();
	}
}
