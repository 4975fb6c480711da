/*
 * The top block of the march-cancel dialog. It shows the march timer, an action sentence that
 * depends on the march direction and a fixed confirmation question. It closes the dialog through
 * PanelManager.Back when the march is removed, or updated into the IncomingSupport or Returning
 * direction.
 */
using Data;
using Braredex.Vikings.Server.API;
using EZData;

public class MarchCancelStatusBlock : MarchInfoBase
{
	private readonly EZData.Property<string> _privateActionDescriptionProperty = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateQuestionDescriptionProperty = new EZData.Property<string>();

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

	public EZData.Property<string> QuestionDescriptionProperty
	{
		get
		{
			return this._privateQuestionDescriptionProperty;
		}
	}

	public string QuestionDescription
	{
		get
		{
			return this.QuestionDescriptionProperty.GetValue();
		}
		set
		{
			this.QuestionDescriptionProperty.SetValue(value);
		}
	}

	public MarchCancelStatusBlock(MarchBaseData march) : base(march, "MarchCancel/StatusBlock")
	{
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// The timer is set up first, and then the description through the base UpdateData.
		this.UpdateTime();
		this.UpdateData();
	}

	protected override void MarchChanged(UpdateTypes type, int cityId, string key)
	{
		// A removal closes the dialog whatever the direction. An update closes it only for
		// IncomingSupport or Returning, and any other change just refreshes the text.
		if (type == UpdateTypes.Remove || (type == UpdateTypes.Update && (base.MarchBase.Direction == MarchDirection.IncomingSupport || base.MarchBase.Direction == MarchDirection.Returning)))
		{
			PanelManager.Back();
			return;
		}
		this.UpdateData();
	}

	protected override void UpdateDescription()
	{
		switch (base.MarchBase.Direction)
		{
		// A direction without a case leaves ActionDescription at its previous value. The question
		// is set in every case.
		case MarchDirection.OutgoingSupport:
			this.ActionDescription = Language.CommandCenter_Dialog.TroopWillReachTargetOfMarchWhithin;
			break;
		case MarchDirection.OutgoingReturn:
		case MarchDirection.OutgoingReturning:
			this.ActionDescription = Language.Message.TillEndOfCollectingResourcesLeft;
			break;
		case MarchDirection.IncomingSupport:
			this.ActionDescription = Language.CommandCenter_Dialog.TroopWillReachTargetOfMarchWhithin;
			break;
		}
		this.QuestionDescription = Language.CommandCenter_Dialog.YouSureYouWantToReturnWarriorsBackToCity;
	}
}
