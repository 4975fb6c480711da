/*
 * Shows how long the stored competition has left, rewriting the text every frame. It also provides
 * a back button that returns to the previous panel.
 */
using UnityEngine;

public class KingdomsCompetitionWinnersTimeBlock : DynamicControl
{
	private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();

	private CompetitionData _competitionData;

	public EZData.Property<string> TimeTextProperty => _privateTimeTextProperty;

	public string TimeText
	{
		get
		{
			return TimeTextProperty.GetValue();
		}
		set
		{
			TimeTextProperty.SetValue(value);
		}
	}

	public KingdomsCompetitionWinnersTimeBlock()
		: base("Competitions/Kingdom/KingdomsCompetitionWinnersTimeBlock")
	{
	}

	public void BackClick()
	{
		PanelManager.Back();
	}

	public override Point PreferableSize
	{
		get
		{
			// The size is computed by the base size controller. Before that, the controller is
			// given the measured height of the "Warning" child as "messageHeight", so the result
			// can take the text's actual height into account.
			Transform myWarning = base.Instance.transform.Find("Warning");
			Bounds myBounds = NGUIMath.CalculateRelativeWidgetBounds(myWarning);
			int messageHeight = (int)myBounds.size.y;
			_preferableSizeController.SetParameter("messageHeight", messageHeight);
			return base.PreferableSize;
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		_competitionData = Data.Get<CompetitionData>("competition");
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		// Without competition data, TimeText is never set. Otherwise it is recomputed each frame
		// from RemainingTime.
		if (_competitionData != null)
		{
			TimeText = Helper.SecondsToString(_competitionData.RemainingTime);
		}
	}
}
