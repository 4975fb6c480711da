/*
 * Closes the current panel when the alliance is removed. It subscribes to the server's
 * AllianceRemoved event on creation and drops the subscription in Clean or once the handler has
 * fired.
 */
using Braredex.Vikings.Server.API;

public class AllianceChangeInfoControl : DynamicControl
{
	public AllianceChangeInfoControl(string prefabName = null) : base(prefabName)
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Alliance.AllianceRemoved -= new EmptyHandler(this.AllianceRemovedHandler);
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		CoreBase.Server.Alliance.AllianceRemoved += new EmptyHandler(this.AllianceRemovedHandler);
	}

	private void AllianceRemovedHandler()
	{
		CoreBase.Server.Alliance.AllianceRemoved -= new EmptyHandler(this.AllianceRemovedHandler);
		PanelManager.Back();
	}
}
