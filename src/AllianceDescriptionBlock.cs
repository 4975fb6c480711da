/*
 * Shows the current user's alliance description and hides itself when that text is empty. It
 * refreshes on each Update-type AllianceChanged event until Clean unsubscribes. Its preferred size
 * follows the measured height of the "Description" child.
 */
using EZData;
using UnityEngine;

public class AllianceDescriptionBlock : DynamicControl
{
	private int _messageHeight;

	private readonly Property<string> _privateDescriptionProperty = new Property<string>();

	public string Description
	{
		get
		{
			return this.DescriptionProperty.GetValue();
		}
		set
		{
			this.DescriptionProperty.SetValue(value);
		}
	}

	public Property<string> DescriptionProperty
	{
		get
		{
			return this._privateDescriptionProperty;
		}
	}

	public override Point PreferableSize
	{
		get
		{
			// Measures the rendered description widget and passes its height to the size
			// controller as "messageHeight" before the base size is computed, so a longer text
			// gives a taller block.
			Transform transforms = this.Instance.transform.Find("Description");
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transforms);
			this._messageHeight = (int)bounds.size.y;
			this._preferableSizeController.SetParameter("messageHeight", this._messageHeight);
			return base.PreferableSize;
		}
	}

	public AllianceDescriptionBlock() : base("AlliancePanel/AllianceDescriptionBlock")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.AllianceManager.AllianceChanged -= new ParameterHandler<UpdateTypes>(this.AllianceChanged);
	}

	private void AllianceChanged(UpdateTypes type)
	{
		if (type == UpdateTypes.Update)
		{
			this.UpdateView();
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		this.UpdateView();
		CoreBase.Game.AllianceManager.AllianceChanged += new ParameterHandler<UpdateTypes>(this.AllianceChanged);
	}

	private void UpdateView()
	{
		this.Description = CoreBase.Game.User.Alliance.Description;
		this.Visible = this.Description.Length != 0;
		this.Update();
		// The parent is updated as well so that its layout reflects the new height or visibility.
		this.Parent.Update();
	}
}
