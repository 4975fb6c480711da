/*
 * Renders one VIP level bonus as a row: a localized description plus either a formatted value or
 * an icon flag. The four bound properties are what the prefab reads. CreateControls fills them
 * once from the VipLevelBoostData given at construction, and UpdateTile can later switch the icon
 * on or off. A tile built without data cleans itself instead of showing a row.
 */
using EZData;

public class VipCharacteristicItemTile : DynamicControl
{
	private readonly Property<string> _privateDescriptionTextProperty = new Property<string>();

	private readonly Property<string> _privateValueTextProperty = new Property<string>();

	private readonly Property<bool> _privateIsIconProperty = new Property<bool>();

	private readonly Property<bool> _privateIsLastProperty = new Property<bool>();

	public Property<string> DescriptionTextProperty
	{
		get
		{
			return _privateDescriptionTextProperty;
		}
	}

	public string DescriptionText
	{
		get
		{
			return DescriptionTextProperty.GetValue();
		}
		set
		{
			DescriptionTextProperty.SetValue(value);
		}
	}

	public Property<string> ValueTextProperty
	{
		get
		{
			return _privateValueTextProperty;
		}
	}

	public string ValueText
	{
		get
		{
			return ValueTextProperty.GetValue();
		}
		set
		{
			ValueTextProperty.SetValue(value);
		}
	}

	public Property<bool> IsIconProperty
	{
		get
		{
			return _privateIsIconProperty;
		}
	}

	public bool IsIcon
	{
		get
		{
			return IsIconProperty.GetValue();
		}
		set
		{
			IsIconProperty.SetValue(value);
		}
	}

	public Property<bool> IsLastProperty
	{
		get
		{
			return _privateIsLastProperty;
		}
	}

	public bool IsLast
	{
		get
		{
			return IsLastProperty.GetValue();
		}
		set
		{
			IsLastProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Protected with a setter so VipDetailCharacteristicItemTile can supply the data after its own
	/// base call. CreateControls reads it, so it must be set before that runs.
	/// </summary>
	protected VipLevelBoostData VipLevelBoostData { get; set; }

	public VipCharacteristicItemTile(string prefab = "BuyVipAccount/CharacteristicItemTile", VipLevelBoostData data = null)
		: base(prefab)
	{
		VipLevelBoostData = data;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// With no data the tile is cleaned and all four properties keep their defaults.
		if (VipLevelBoostData == null)
		{
			Clean();
			return;
		}
		// The description list is indexed by the boost type's integer value, so the list's order
		// has to follow the enum.
		DescriptionText = (string)Language.Vip_Bonuses_Screen.BonusList[(int)VipLevelBoostData.BoostType];
		ValueText = string.Empty;
		switch (VipLevelBoostData.BoostType)
		{
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine1:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine2:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine3:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine4:
			// Shrine bonuses show only an icon, so ValueText stays empty for them.
			IsIcon = true;
			break;
		case Braredex.Vikings.Server.API.Dictionary.BoostType.RuneThieveryLimitModificator:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.ArenaMoraleModificator:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.PvpDefenceRatingModificator:
			ValueText = "+" + VipLevelBoostData.BoostValue;
			break;
		case Braredex.Vikings.Server.API.Dictionary.BoostType.PveBattlesAmountRefresh:
			// The value is divided as float seconds into minutes: 1800 shows as 30 and 90 as 1.5,
			// followed by the minute label.
			ValueText = VipLevelBoostData.BoostValue / 60f + " " + Language.Common.Timer_Minute;
			break;
		case Braredex.Vikings.Server.API.Dictionary.BoostType.HouseConnectionSpeedUp:
			// Connection speed-up is shown as a reduction, so the formatted percent gets a minus
			// sign instead of a plus.
			ValueText = string.Format("-{0}", Helper.FormatPercent(VipLevelBoostData.BoostValue + string.Empty));
			break;
		default:
			ValueText = string.Format("+{0}", Helper.FormatPercent(VipLevelBoostData.BoostValue + string.Empty));
			break;
		}
	}

	/// <summary>
	/// Needs VipLevelBoostData to be set. The flag only reaches the icon for shrine bonuses; any
	/// other type forces IsIcon off whatever value is passed.
	/// </summary>
	public void UpdateTile(bool value)
	{
		switch (VipLevelBoostData.BoostType)
		{
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine1:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine2:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine4:
		case Braredex.Vikings.Server.API.Dictionary.BoostType.GetSunShrine3:
			IsIcon = value;
			break;
		default:
			IsIcon = false;
			break;
		}
	}
}
