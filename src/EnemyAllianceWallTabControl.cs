/*
 * Wall tab for another clan, filled with wall content that is resolved from the IoC container
 * using the clan data given at construction. TopBorder is an empty hook for subclasses.
 */
using Data;
using EZData;
using UnityEngine;

public class EnemyAllianceWallTabControl : DynamicControl
{
	private readonly AllianceData _allianceData;

	public EnemyAllianceWallTabControl(AllianceData allianceData) : base("EmptyControlWithBackground")
	{
		this._allianceData = allianceData;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		base.IsFlexibleHeight = base.IsFlexibleWidth = true;
		this.TopBorder();
		base.AddChild(IoCSetup.Resolve<AllianceWallPanelContent>(new object[] { this._allianceData }), -1);
	}

	protected virtual void TopBorder()
	{
	}
}
