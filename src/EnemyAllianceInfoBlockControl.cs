/*
 * Fills the info block of another alliance with captions and values read once from the
 * AllianceData given to the constructor. Every shown field is a Property<string> or Property<bool>
 * with a plain wrapper. CreateControls writes all of them, draws the crest and then calls Update.
 * The block has flexible height, and PreferableSize feeds the measured height of the description
 * widgets into the size controller before the base size is computed.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using UnityEngine;

public class EnemyAllianceInfoBlockControl : AllianceItemWithCrest
{
	/// <summary>
	/// This is the source of every shown value. It is read in CreateControls and in no other
	/// member.
	/// </summary>
	private readonly AllianceData _allianceData;

	/// <summary>
	/// Holds the alliance name, shown as "[TAG] Name" and built in CreateControls.
	/// </summary>
	private readonly Property<string> _privateAllianceNameProperty = new Property<string>();

	/// <summary>
	/// Leader row: the caption comes from localisation and the value from DataHelper.GetUserName on
	/// the alliance leader.
	/// </summary>
	private readonly Property<string> _privateLeaderCaptionProperty = new Property<string>();

	private readonly Property<string> _privateLeaderValueProperty = new Property<string>();

	/// <summary>
	/// Power row: the value is the alliance power passed to Helper.FormatNumberWithSeparator with a
	/// zero count and a "," separator argument.
	/// </summary>
	private readonly Property<string> _privatePowerCaptionProperty = new Property<string>();

	private readonly Property<string> _privatePowerValueProperty = new Property<string>();

	/// <summary>
	/// Rating row: the value is RatingPlace written as plain digits by ToString.
	/// </summary>
	private readonly Property<string> _privateRatingValueProperty = new Property<string>();

	private readonly Property<string> _privateRatingCaptionProperty = new Property<string>();

	/// <summary>
	/// Clan type row: the value is the localised Opened text for AllianceStatusType.Open and the
	/// Closed text for any other status.
	/// </summary>
	private readonly Property<string> _privateClanTypeCaptionProperty = new Property<string>();

	private readonly Property<string> _privateClanTypeValueProperty = new Property<string>();

	/// <summary>
	/// Language row: the name and the icon both come from LanguageInitializer for the alliance's
	/// Language value.
	/// </summary>
	private readonly Property<string> _privateLanguageValueProperty = new Property<string>();

	private readonly Property<string> _privateLanguageCaptionProperty = new Property<string>();

	/// <summary>
	/// Members row: only MembersCount is written into it; MaxMembers is not shown here.
	/// </summary>
	private readonly Property<string> _privateMembersValueProperty = new Property<string>();

	private readonly Property<string> _privateMembersCaptionProperty = new Property<string>();

	/// <summary>
	/// Holds the raw alliance description text. Its rendered height is what PreferableSize
	/// measures.
	/// </summary>
	private readonly Property<string> _privateDescriptionProperty = new Property<string>();

	private readonly Property<string> _privateLanguageIconProperty = new Property<string>();

	/// <summary>
	/// Set from whether the description has text; it is false for a null or empty description.
	/// </summary>
	private readonly Property<bool> _privateDescriptionVisibilityProperty = new Property<bool>();

	public Property<string> AllianceNameProperty
	{
		get
		{
			return _privateAllianceNameProperty;
		}
	}

	public string AllianceName
	{
		get
		{
			return AllianceNameProperty.GetValue();
		}
		set
		{
			AllianceNameProperty.SetValue(value);
		}
	}

	public Property<string> LeaderCaptionProperty
	{
		get
		{
			return _privateLeaderCaptionProperty;
		}
	}

	public string LeaderCaption
	{
		get
		{
			return LeaderCaptionProperty.GetValue();
		}
		set
		{
			LeaderCaptionProperty.SetValue(value);
		}
	}

	public Property<string> LeaderValueProperty
	{
		get
		{
			return _privateLeaderValueProperty;
		}
	}

	public string LeaderValue
	{
		get
		{
			return LeaderValueProperty.GetValue();
		}
		set
		{
			LeaderValueProperty.SetValue(value);
		}
	}

	public Property<string> PowerCaptionProperty
	{
		get
		{
			return _privatePowerCaptionProperty;
		}
	}

	public string PowerCaption
	{
		get
		{
			return PowerCaptionProperty.GetValue();
		}
		set
		{
			PowerCaptionProperty.SetValue(value);
		}
	}

	public Property<string> PowerValueProperty
	{
		get
		{
			return _privatePowerValueProperty;
		}
	}

	public string PowerValue
	{
		get
		{
			return PowerValueProperty.GetValue();
		}
		set
		{
			PowerValueProperty.SetValue(value);
		}
	}

	public Property<string> RatingValueProperty
	{
		get
		{
			return _privateRatingValueProperty;
		}
	}

	public string RatingValue
	{
		get
		{
			return RatingValueProperty.GetValue();
		}
		set
		{
			RatingValueProperty.SetValue(value);
		}
	}

	public Property<string> RatingCaptionProperty
	{
		get
		{
			return _privateRatingCaptionProperty;
		}
	}

	public string RatingCaption
	{
		get
		{
			return RatingCaptionProperty.GetValue();
		}
		set
		{
			RatingCaptionProperty.SetValue(value);
		}
	}

	public Property<string> ClanTypeCaptionProperty
	{
		get
		{
			return _privateClanTypeCaptionProperty;
		}
	}

	public string ClanTypeCaption
	{
		get
		{
			return ClanTypeCaptionProperty.GetValue();
		}
		set
		{
			ClanTypeCaptionProperty.SetValue(value);
		}
	}

	public Property<string> ClanTypeValueProperty
	{
		get
		{
			return _privateClanTypeValueProperty;
		}
	}

	public string ClanTypeValue
	{
		get
		{
			return ClanTypeValueProperty.GetValue();
		}
		set
		{
			ClanTypeValueProperty.SetValue(value);
		}
	}

	public Property<string> LanguageValueProperty
	{
		get
		{
			return _privateLanguageValueProperty;
		}
	}

	public string LanguageValue
	{
		get
		{
			return LanguageValueProperty.GetValue();
		}
		set
		{
			LanguageValueProperty.SetValue(value);
		}
	}

	public Property<string> LanguageCaptionProperty
	{
		get
		{
			return _privateLanguageCaptionProperty;
		}
	}

	public string LanguageCaption
	{
		get
		{
			return LanguageCaptionProperty.GetValue();
		}
		set
		{
			LanguageCaptionProperty.SetValue(value);
		}
	}

	public Property<string> MembersValueProperty
	{
		get
		{
			return _privateMembersValueProperty;
		}
	}

	public string MembersValue
	{
		get
		{
			return MembersValueProperty.GetValue();
		}
		set
		{
			MembersValueProperty.SetValue(value);
		}
	}

	public Property<string> MembersCaptionProperty
	{
		get
		{
			return _privateMembersCaptionProperty;
		}
	}

	public string MembersCaption
	{
		get
		{
			return MembersCaptionProperty.GetValue();
		}
		set
		{
			MembersCaptionProperty.SetValue(value);
		}
	}

	public Property<string> DescriptionProperty
	{
		get
		{
			return _privateDescriptionProperty;
		}
	}

	public string Description
	{
		get
		{
			return DescriptionProperty.GetValue();
		}
		set
		{
			DescriptionProperty.SetValue(value);
		}
	}

	public Property<string> LanguageIconProperty
	{
		get
		{
			return _privateLanguageIconProperty;
		}
	}

	public string LanguageIcon
	{
		get
		{
			return LanguageIconProperty.GetValue();
		}
		set
		{
			LanguageIconProperty.SetValue(value);
		}
	}

	public Property<bool> DescriptionVisibilityProperty
	{
		get
		{
			return _privateDescriptionVisibilityProperty;
		}
	}

	public bool DescriptionVisibility
	{
		get
		{
			return DescriptionVisibilityProperty.GetValue();
		}
		set
		{
			DescriptionVisibilityProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Measures the bounds of the widgets under MainBlockBack/Description relative to that
	/// transform. Their height, truncated to an int, is passed as messageHeight to the size
	/// controller before the base getter computes the size; a height of 57.8 gives 57. The instance
	/// must contain that child path for the measurement to run.
	/// </summary>
	public override Point PreferableSize
	{
		get
		{
			Transform transform = base.Instance.transform.Find("MainBlockBack/Description");
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
			int value = (int)bounds.size.y;
			_preferableSizeController.SetParameter("messageHeight", value);
			return base.PreferableSize;
		}
	}

	/// <summary>
	/// The constructor only stores the alliance data; nothing is read from it until CreateControls
	/// runs.
	/// </summary>
	public EnemyAllianceInfoBlockControl(AllianceData allianceData)
		: base("AlliancePanel/EnemyAllianceInfoBlockControl")
	{
		_allianceData = allianceData;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		IsFlexibleHeight = true;
		LeaderCaption = Language.AnotherAlliance_Information_Dialog.LeaderOfClan;
		PowerCaption = Language.AnotherAlliance_Information_Dialog.Power;
		RatingCaption = Language.AnotherAlliance_Information_Dialog.PositionInRating;
		MembersCaption = Language.AnotherAlliance_Information_Dialog.Participants;
		ClanTypeCaption = Language.AnotherAlliance_Information_Dialog.TypeOfClan;
		LanguageCaption = Language.AnotherAlliance_Information_Dialog.LanguageOfClan;
		// For tag ABC and name Wolves this reads "[ABC] Wolves".
		AllianceName = "[" + _allianceData.Tag + "] " + _allianceData.Name;
		LeaderValue = DataHelper.GetUserName(_allianceData.Leader);
		RatingValue = _allianceData.RatingPlace.ToString();
		PowerValue = Helper.FormatNumberWithSeparator(_allianceData.Power, 0, ",", false);
		MembersValue = _allianceData.MembersCount.ToString();
		ClanTypeValue = ((_allianceData.AllianceStatus == AllianceStatusType.Open) ? Language.Alliance_PlayerNotIn_Dialog.Opened : Language.Alliance_PlayerNotIn_Dialog.Closed);
		LanguageValue = LanguageInitializer.getLanguageName(_allianceData.Language);
		Description = _allianceData.Description;
		LanguageIcon = LanguageInitializer.getLanguageIcons(_allianceData.Language);
		// The crest comes from the alliance's Gerb value, through the InitCrest method inherited
		// from AllianceItemWithCrest.
		InitCrest(_allianceData.Gerb);
		DescriptionVisibility = !string.IsNullOrEmpty(_allianceData.Description);
		// Update is called once, after every property and the crest have been set.
		Update();
	}
}
