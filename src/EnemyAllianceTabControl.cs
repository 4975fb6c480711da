/*
 * Info tab for another clan. The info block for the clan passed at construction sits inside a
 * scroll, preceded by spacing of 16, and the bottom control is added after the scroll and outside
 * it.
 */
using Data;
using EZData;
using UnityEngine;

public class EnemyAllianceTabControl : DynamicControl
{
	private readonly AllianceData _allianceData;

	public EnemyAllianceTabControl(AllianceData allianceData) : base("EmptyControlWithBackground")
	{
		this._allianceData = allianceData;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		base.IsFlexibleHeight = base.IsFlexibleWidth = true;
		this.TopBorder();
		this.AddTopSpacing();
		Scroll scroll = base.AddChild<Scroll>();
		scroll.AddChild(new EnemyAllianceInfoBlockControl(this._allianceData), -1);
		base.AddChild(new EnemyAllianceBottomControl(this._allianceData), -1);
	}

	protected virtual void TopBorder()
	{
	}

	protected virtual void AddTopSpacing()
	{
		base.AddChild(new VBorderSpacingControl(0x10), -1);
	}
}
