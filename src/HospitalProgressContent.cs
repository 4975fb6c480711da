/*
 * Wraps the under-progress block and controls its visibility: SetVisibility(true) hides it and
 * SetVisibility(false) shows it, while UpdateVisibility raises ChangeVisibility for whichever
 * control subscribes to it.
 */
using UnityEngine;

public class HospitalProgressContent : DynamicControl
{
    protected HospitalUnderProgressBlock _hospitalUnderProgressBlock;

    public EmptyHandler ChangeVisibility;

    public HospitalProgressContent()
        : base("EmptyControl") { }

    protected override void CreateControls()
    {
        base.CreateControls();

        _hospitalUnderProgressBlock = IoCSetup.Resolve<HospitalUnderProgressBlock>();
        AddChild(_hospitalUnderProgressBlock);
	}

	public void UpdateVisibility()
	{
		if (ChangeVisibility != null)
		{
			ChangeVisibility();
		}
	}

    public virtual void SetVisibility(bool value)
    {
		_hospitalUnderProgressBlock.Visible = !value;
    }
}
