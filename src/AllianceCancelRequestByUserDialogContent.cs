/*
 * Confirmation content that asks the user to withdraw their own request to join a clan.
 * CreateControls reads the "request" entry from Data and fills the bound texts and the crest. The
 * Yes button cancels that request on the server and steps back, while the No button only steps
 * back.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;

public class AllianceCancelRequestByUserDialogContent : AllianceItemWithCrest
{
	/// <summary>
	/// Bindable backing values. Each public wrapper property of the same name reads and writes
	/// through one of these, so setting ShortMessage updates whatever is bound to
	/// ShortMessageProperty.
	/// </summary>
	private readonly Property<string> _privateShortMessageProperty = new Property<string>();

	private readonly Property<string> _privateAllianceNameProperty = new Property<string>();

	private readonly Property<string> _privateRemoveRequestButtonTextProperty = new Property<string>();

	private readonly Property<string> _privateCloseButtonTextProperty = new Property<string>();

	public string AllianceName
	{
		get
		{
			return this.AllianceNameProperty.GetValue();
		}
		set
		{
			this.AllianceNameProperty.SetValue(value);
		}
	}

	public Property<string> AllianceNameProperty
	{
		get
		{
			return this._privateAllianceNameProperty;
		}
	}

	public string CloseButtonText
	{
		get
		{
			return this.CloseButtonTextProperty.GetValue();
		}
		set
		{
			this.CloseButtonTextProperty.SetValue(value);
		}
	}

	public Property<string> CloseButtonTextProperty
	{
		get
		{
			return this._privateCloseButtonTextProperty;
		}
	}

	public string RemoveRequestButtonText
	{
		get
		{
			return this.RemoveRequestButtonTextProperty.GetValue();
		}
		set
		{
			this.RemoveRequestButtonTextProperty.SetValue(value);
		}
	}

	public Property<string> RemoveRequestButtonTextProperty
	{
		get
		{
			return this._privateRemoveRequestButtonTextProperty;
		}
	}

	public string ShortMessage
	{
		get
		{
			return this.ShortMessageProperty.GetValue();
		}
		set
		{
			this.ShortMessageProperty.SetValue(value);
		}
	}

	public Property<string> ShortMessageProperty
	{
		get
		{
			return this._privateShortMessageProperty;
		}
	}

	public AllianceCancelRequestByUserDialogContent() : base("AlliancePanel/AllianceCancelRequestByUserDialogContent")
	{
	}

	public void CloseButtonClick()
	{
		PanelManager.Back();
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		base.IsFlexibleHeight = base.IsFlexibleWidth = true;
		// Without a request nothing is filled in, so every text and the crest stay unset.
		AllianceRequestData allianceRequestDatum = this.Data.Get<AllianceRequestData>("request");
		if (allianceRequestDatum == null)
		{
			return;
		}
		// When the request carries no alliance of its own, the alliance of the request's user is
		// used instead.
		AllianceData allianceDatum = allianceRequestDatum.Alliance ?? allianceRequestDatum.User.Alliance;
		this.ShortMessage = Language.Message.YouSureYouWantToWithdrawRequestForEntryIntoClan;
		// For tag "ABC" and name "Wolves" this gives "[ABC] Wolves".
		this.AllianceName = string.Concat(new string[] { "[", allianceDatum.Tag, "] ", allianceDatum.Name });
		this.RemoveRequestButtonText = Language.Common.Yes;
		this.CloseButtonText = Language.Common.Noo;
		this.InitCrest(allianceDatum.Gerb);
	}

	public void RemoveRequestButtonClick()
	{
		AllianceRequestData allianceRequestDatum = this.Data.Get<AllianceRequestData>("request");
		// With no request the dialog stays open, because Back is only reached after a cancel has
		// been sent.
		if (allianceRequestDatum == null)
		{
			return;
		}
		CoreBase.Server.Alliance.CancelRequestToAlliance(allianceRequestDatum.Key);
		PanelManager.Back();
	}
}
