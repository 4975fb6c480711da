/*
 * One row of the received-requests list, built from a single help request. CreateControls turns
 * the request into a user name, a localized message, a helper count and a progress value.
 * HelpClick answers just that request through the server API.
 */
using EZData;
using Braredex.Vikings.Server.API;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;

public class AllianceHelpListItem : DynamicControl
{
	private readonly Data.AllianceHelpRequestData _request;

	#region Properties

	private readonly Property<string> _privateUserNameProperty = new Property<string>();
	public Property<string> UserNameProperty
	{
		get { return _privateUserNameProperty; }
	}

	public string UserName
	{
		get { return UserNameProperty.GetValue(); }
		set { UserNameProperty.SetValue(value); }
	}

	private readonly Property<string> _privateMessageProperty = new Property<string>();
	public Property<string> MessageProperty
	{
		get { return _privateMessageProperty; }
	}

	public string Message
	{
		get { return MessageProperty.GetValue(); }
		set { MessageProperty.SetValue(value); }
	}

	private readonly Property<string> _privateHelpBtnLabelProperty = new Property<string>();
	public Property<string> HelpBtnLabelProperty
	{
		get { return _privateHelpBtnLabelProperty; }
	}

	public string HelpBtnLabel
	{
		get { return HelpBtnLabelProperty.GetValue(); }
		set { HelpBtnLabelProperty.SetValue(value); }
	}

	private readonly Property<string> _privateTimeTextProperty = new Property<string>();
	public Property<string> TimeTextProperty
	{
		get { return _privateTimeTextProperty; }
	}

	public string TimeText
	{
		get { return TimeTextProperty.GetValue(); }
		set { TimeTextProperty.SetValue(value); }
	}

	private readonly Property<float> _privateScrollValueProperty = new Property<float>();
	public Property<float> ScrollValueProperty
	{
		get { return _privateScrollValueProperty; }
	}

	public float ScrollValue
	{
		get { return ScrollValueProperty.GetValue(); }
		set { ScrollValueProperty.SetValue(value); }
	}

	#endregion Properties

	public AllianceHelpListItem(Data.AllianceHelpRequestData request)
		: base("AlliancePanel/AllianceHelpItemControl")
	{
		_request = request;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		UserName = DataHelper.GetUserName(_request.User);
		var msg = string.Empty;
		// Request types other than Building and Research leave the message empty.
		switch (_request.Type)
		{
			case Dictionary.HelpType.Building:
				// A level above 1 uses the upgrade wording with the building's name and target
				// level; level 1 or below uses the construction wording instead.
				if (_request.Level > 1)
				{
					msg = string.Format(Language.Alliance_PlayerIn_HelpClan_Screen.HelpMeFasterUpgradeNNToNLevel,
						Language.Alliance_PlayerIn_HelpClan_Screen.Building,
						Language.Buildings.Name[_request.BuildingId].Value,
						_request.Level);
				}
				else
				{
					msg = string.Format(Language.Alliance_PlayerIn_HelpClan_Screen.HelpMeConstructBuildingOfLevel,
						Language.Buildings.Name[_request.BuildingId].Value,
						_request.Level);
				}
				break;
			case Dictionary.HelpType.Research:
				// Research always uses the upgrade wording, with the research name looked up by
				// the numeric value of ResearchType.
				msg = string.Format(Language.Alliance_PlayerIn_HelpClan_Screen.HelpMeFasterUpgradeNNToNLevel,
					Language.Alliance_PlayerIn_HelpClan_Screen.Knowledge,
					Language.Researches.Name[(int)_request.ResearchType].Value,
					_request.Level);
				break;
		}
		Message = msg;
		TimeText = string.Format("{0}/{1}", _request.HelpersCount, _request.MaxHelpers);
		// The fraction is computed in floating point, e.g. 3 helpers of 5 gives TimeText 3/5 and
		// ScrollValue 0.6.
		ScrollValue = (float)_request.HelpersCount / _request.MaxHelpers;
		HelpBtnLabel = Language.Common.Help;
	}

	public void HelpClick()
	{
		SoundManager.Instance.PlaySoundByName("tap_help");
		// Sends a one-element list, the same call the help-all button makes with every pending id.
		CoreBase.Server.Alliance.HelpRequestComplete(new System.Collections.Generic.List<string> { _request.RequestId });
	}
}
