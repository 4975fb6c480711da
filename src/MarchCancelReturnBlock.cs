/*
 * A block that aborts resource collection and sends the troop home. It is visible only while the
 * march direction is OutgoingReturn or OutgoingReturning, and this is checked again on each march
 * change. Every visibility change makes the parent panel update, so the dialog resizes.
 */
using Data;
using Braredex.Vikings.Server.API;
using EZData;

public class MarchCancelReturnBlock : MarchControl
{
	private readonly EZData.Property<string> _privateActionDescriptionProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateButtonLabelProperty = new EZData.Property<string>();

	public MarchCancelReturnBlock(MarchBaseData march) : base(march, "MarchCancel/ReturnBlock")
	{
	}

	public void Click()
	{
		// A march that is already returning is ignored, although the block stays visible in that
		// state.
		if (base.MarchBase.Direction == MarchDirection.OutgoingReturning)
		{
			return;
		}
		// The return request is sent and the panel closes right away, without waiting for the
		// server's answer.
		CoreBase.Server.March.Return(this.Data.CityId, MarchBase.TimerKey);
		PanelManager.Back();
	}

	public EZData.Property<string> ActionDescriptionProperty
	{
		get
		{
			return this._privateActionDescriptionProperty;
		}
	}

	public string ActionDescription
	{
		get
		{
			return this.ActionDescriptionProperty.GetValue();
		}
		set
		{
			this.ActionDescriptionProperty.SetValue(value);
		}
	}

	public EZData.Property<string> ButtonLabelProperty
	{
		get
		{
			return this._privateButtonLabelProperty;
		}
	}

	public string ButtonLabel
	{
		get
		{
			return this.ButtonLabelProperty.GetValue();
		}
		set
		{
			this.ButtonLabelProperty.SetValue(value);
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		this.UpdateData();
		this.ActionDescription = Language.Message.AbortCollectingResourcesAndReturnTroopToCity;
		this.ButtonLabel = Language.Common.Return;
	}

	protected override void MarchChanged(UpdateTypes type, int cityId, string key)
	{
		this.UpdateData();
	}

	private void UpdateData()
	{
		if (this.Data == null)
		{
			return;
		}
		this.Visible = (base.MarchBase.Direction == MarchDirection.OutgoingReturn || base.MarchBase.Direction == MarchDirection.OutgoingReturning);
	}

	protected override void VisibleChanged()
	{
		base.VisibleChanged();
		// The parent panel is recalculated so the dialog resizes when this block appears or
		// disappears.
		base.ParentPanel.Update();
	}
}
