/*
 * Draws the VIP level track from 1 to 15 with the user's position, the points still needed and two
 * buttons. CreateControls sets the fixed texts and the fifteen tick labels. UpdateBlock then reads
 * the user's level and points and the level table from the game dictionary to fill the captions,
 * the points text, the slider values and the active markers. The points button opens the item
 * panel for buying VIP points, and the bonus button opens the bonus info panel. The Init methods
 * are virtual, so a subclass can restyle captions and markers while UpdateBlock keeps the level
 * math.
 */
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public class VipLevelsBlock : DynamicControl
{
	/// <summary>
	/// Highest VIP level on the track; at this level the captions switch to their max-level form.
	/// </summary>
	private const int MAX_LEVEL = 15;

	/// <summary>
	/// Fraction of the slider per level: 15 levels have 14 gaps, so level 1 sits at 0 and level 15
	/// at 1.
	/// </summary>
	private const float SLIDER_STEP = 1f / 14f;

	private readonly Property<string> _privateCaptionTextProperty = new Property<string>();

	/// <summary>
	/// Tick labels for levels 1 to 15, filled with their own numbers in CreateControls.
	/// </summary>
	private readonly Property<string> _privateLevelDay1TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay2TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay3TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay4TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay5TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay6TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay7TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay8TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay9TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay10TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay11TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay12TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay13TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay14TextProperty = new Property<string>();

	private readonly Property<string> _privateLevelDay15TextProperty = new Property<string>();

	/// <summary>
	/// The current level caption and the text on how many points the next level needs; both carry
	/// colour tags.
	/// </summary>
	private readonly Property<string> _privateCurrentLevelCaptionTextProperty = new Property<string>();

	private readonly Property<string> _privateCurrentLevelValueTextProperty = new Property<string>();

	private readonly Property<string> _privateNextLevelDescriptionTextProperty = new Property<string>();

	private readonly Property<string> _privateNextLevelPointsValueTextProperty = new Property<string>();

	private readonly Property<string> _privateCurrentLevelTextProperty = new Property<string>();

	private readonly Property<string> _privateNextLevelTextProperty = new Property<string>();

	/// <summary>
	/// Points as text, owned over needed below the cap. ThumbText is the user's level shown on the
	/// slider thumb.
	/// </summary>
	private readonly Property<string> _privatePointsValueTextProperty = new Property<string>();

	private readonly Property<string> _privateThumbTextProperty = new Property<string>();

	private readonly Property<string> _privateGetPointsButtonTextProperty = new Property<string>();

	private readonly Property<string> _privateBonusButtonTextProperty = new Property<string>();

	/// <summary>
	/// Filled length of the track from 0 to 1, including the partial step toward the next level.
	/// </summary>
	private readonly Property<float> _privateForegroundValueProperty = new Property<float>();

	/// <summary>
	/// Thumb position, placed on the user's current level tick.
	/// </summary>
	private readonly Property<float> _privateThumbValueProperty = new Property<float>();

	/// <summary>
	/// These markers are lit only when the level number they stand for is the user's level and VIP
	/// is active.
	/// </summary>
	private readonly Property<bool> _privateCurrentIsActiveProperty = new Property<bool>();

	private readonly Property<bool> _privateNextIsActiveProperty = new Property<bool>();

	/// <summary>
	/// Progress toward the next level, as returned by DataHelper.GetPositionOnCurrentVipSlider.
	/// </summary>
	private readonly Property<float> _privatePointsValueProperty = new Property<float>();

	private readonly Property<float> _privateStepsValueProperty = new Property<float>();

	private readonly Property<bool> _privateIsActiveProperty = new Property<bool>();

	/// <summary>
	/// True only at level 15.
	/// </summary>
	private readonly Property<bool> _privateIsMaxLevelProperty = new Property<bool>();

	/// <summary>
	/// Each backing Property is exposed for binding, with a plain value accessor beside it; every
	/// pair below follows this pattern.
	/// </summary>
	public Property<string> CaptionTextProperty
	{
		get
		{
			return _privateCaptionTextProperty;
		}
	}

	public string CaptionText
	{
		get
		{
			return CaptionTextProperty.GetValue();
		}
		set
		{
			CaptionTextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay1TextProperty
	{
		get
		{
			return _privateLevelDay1TextProperty;
		}
	}

	public string LevelDay1Text
	{
		get
		{
			return LevelDay1TextProperty.GetValue();
		}
		set
		{
			LevelDay1TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay2TextProperty
	{
		get
		{
			return _privateLevelDay2TextProperty;
		}
	}

	public string LevelDay2Text
	{
		get
		{
			return LevelDay2TextProperty.GetValue();
		}
		set
		{
			LevelDay2TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay3TextProperty
	{
		get
		{
			return _privateLevelDay3TextProperty;
		}
	}

	public string LevelDay3Text
	{
		get
		{
			return LevelDay3TextProperty.GetValue();
		}
		set
		{
			LevelDay3TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay4TextProperty
	{
		get
		{
			return _privateLevelDay4TextProperty;
		}
	}

	public string LevelDay4Text
	{
		get
		{
			return LevelDay4TextProperty.GetValue();
		}
		set
		{
			LevelDay4TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay5TextProperty
	{
		get
		{
			return _privateLevelDay5TextProperty;
		}
	}

	public string LevelDay5Text
	{
		get
		{
			return LevelDay5TextProperty.GetValue();
		}
		set
		{
			LevelDay5TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay6TextProperty
	{
		get
		{
			return _privateLevelDay6TextProperty;
		}
	}

	public string LevelDay6Text
	{
		get
		{
			return LevelDay6TextProperty.GetValue();
		}
		set
		{
			LevelDay6TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay7TextProperty
	{
		get
		{
			return _privateLevelDay7TextProperty;
		}
	}

	public string LevelDay7Text
	{
		get
		{
			return LevelDay7TextProperty.GetValue();
		}
		set
		{
			LevelDay7TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay8TextProperty
	{
		get
		{
			return _privateLevelDay8TextProperty;
		}
	}

	public string LevelDay8Text
	{
		get
		{
			return LevelDay8TextProperty.GetValue();
		}
		set
		{
			LevelDay8TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay9TextProperty
	{
		get
		{
			return _privateLevelDay9TextProperty;
		}
	}

	public string LevelDay9Text
	{
		get
		{
			return LevelDay9TextProperty.GetValue();
		}
		set
		{
			LevelDay9TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay10TextProperty
	{
		get
		{
			return _privateLevelDay10TextProperty;
		}
	}

	public string LevelDay10Text
	{
		get
		{
			return LevelDay10TextProperty.GetValue();
		}
		set
		{
			LevelDay10TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay11TextProperty
	{
		get
		{
			return _privateLevelDay11TextProperty;
		}
	}

	public string LevelDay11Text
	{
		get
		{
			return LevelDay11TextProperty.GetValue();
		}
		set
		{
			LevelDay11TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay12TextProperty
	{
		get
		{
			return _privateLevelDay12TextProperty;
		}
	}

	public string LevelDay12Text
	{
		get
		{
			return LevelDay12TextProperty.GetValue();
		}
		set
		{
			LevelDay12TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay13TextProperty
	{
		get
		{
			return _privateLevelDay13TextProperty;
		}
	}

	public string LevelDay13Text
	{
		get
		{
			return LevelDay13TextProperty.GetValue();
		}
		set
		{
			LevelDay13TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay14TextProperty
	{
		get
		{
			return _privateLevelDay14TextProperty;
		}
	}

	public string LevelDay14Text
	{
		get
		{
			return LevelDay14TextProperty.GetValue();
		}
		set
		{
			LevelDay14TextProperty.SetValue(value);
		}
	}

	public Property<string> LevelDay15TextProperty
	{
		get
		{
			return _privateLevelDay15TextProperty;
		}
	}

	public string LevelDay15Text
	{
		get
		{
			return LevelDay15TextProperty.GetValue();
		}
		set
		{
			LevelDay15TextProperty.SetValue(value);
		}
	}

	public Property<string> CurrentLevelCaptionTextProperty
	{
		get
		{
			return _privateCurrentLevelCaptionTextProperty;
		}
	}

	public string CurrentLevelCaptionText
	{
		get
		{
			return CurrentLevelCaptionTextProperty.GetValue();
		}
		set
		{
			CurrentLevelCaptionTextProperty.SetValue(value);
		}
	}

	public Property<string> CurrentLevelValueTextProperty
	{
		get
		{
			return _privateCurrentLevelValueTextProperty;
		}
	}

	public string CurrentLevelValueText
	{
		get
		{
			return CurrentLevelValueTextProperty.GetValue();
		}
		set
		{
			CurrentLevelValueTextProperty.SetValue(value);
		}
	}

	public Property<string> NextLevelDescriptionTextProperty
	{
		get
		{
			return _privateNextLevelDescriptionTextProperty;
		}
	}

	public string NextLevelDescriptionText
	{
		get
		{
			return NextLevelDescriptionTextProperty.GetValue();
		}
		set
		{
			NextLevelDescriptionTextProperty.SetValue(value);
		}
	}

	public Property<string> NextLevelPointsValueTextProperty
	{
		get
		{
			return _privateNextLevelPointsValueTextProperty;
		}
	}

	public string NextLevelPointsValueText
	{
		get
		{
			return NextLevelPointsValueTextProperty.GetValue();
		}
		set
		{
			NextLevelPointsValueTextProperty.SetValue(value);
		}
	}

	public Property<string> CurrentLevelTextProperty
	{
		get
		{
			return _privateCurrentLevelTextProperty;
		}
	}

	public string CurrentLevelText
	{
		get
		{
			return CurrentLevelTextProperty.GetValue();
		}
		set
		{
			CurrentLevelTextProperty.SetValue(value);
		}
	}

	public Property<string> NextLevelTextProperty
	{
		get
		{
			return _privateNextLevelTextProperty;
		}
	}

	public string NextLevelText
	{
		get
		{
			return NextLevelTextProperty.GetValue();
		}
		set
		{
			NextLevelTextProperty.SetValue(value);
		}
	}

	public Property<string> PointsValueTextProperty
	{
		get
		{
			return _privatePointsValueTextProperty;
		}
	}

	public string PointsValueText
	{
		get
		{
			return PointsValueTextProperty.GetValue();
		}
		set
		{
			PointsValueTextProperty.SetValue(value);
		}
	}

	public Property<string> ThumbTextProperty
	{
		get
		{
			return _privateThumbTextProperty;
		}
	}

	public string ThumbText
	{
		get
		{
			return ThumbTextProperty.GetValue();
		}
		set
		{
			ThumbTextProperty.SetValue(value);
		}
	}

	public Property<string> GetPointsButtonTextProperty
	{
		get
		{
			return _privateGetPointsButtonTextProperty;
		}
	}

	public string GetPointsButtonText
	{
		get
		{
			return GetPointsButtonTextProperty.GetValue();
		}
		set
		{
			GetPointsButtonTextProperty.SetValue(value);
		}
	}

	public Property<string> BonusButtonTextProperty
	{
		get
		{
			return _privateBonusButtonTextProperty;
		}
	}

	public string BonusButtonText
	{
		get
		{
			return BonusButtonTextProperty.GetValue();
		}
		set
		{
			BonusButtonTextProperty.SetValue(value);
		}
	}

	public Property<float> ForegroundValueProperty
	{
		get
		{
			return _privateForegroundValueProperty;
		}
	}

	public float ForegroundValue
	{
		get
		{
			return ForegroundValueProperty.GetValue();
		}
		set
		{
			ForegroundValueProperty.SetValue(value);
		}
	}

	public Property<float> ThumbValueProperty
	{
		get
		{
			return _privateThumbValueProperty;
		}
	}

	public float ThumbValue
	{
		get
		{
			return ThumbValueProperty.GetValue();
		}
		set
		{
			ThumbValueProperty.SetValue(value);
		}
	}

	public Property<bool> CurrentIsActiveProperty
	{
		get
		{
			return _privateCurrentIsActiveProperty;
		}
	}

	public bool CurrentIsActive
	{
		get
		{
			return CurrentIsActiveProperty.GetValue();
		}
		set
		{
			CurrentIsActiveProperty.SetValue(value);
		}
	}

	public Property<bool> NextIsActiveProperty
	{
		get
		{
			return _privateNextIsActiveProperty;
		}
	}

	public bool NextIsActive
	{
		get
		{
			return NextIsActiveProperty.GetValue();
		}
		set
		{
			NextIsActiveProperty.SetValue(value);
		}
	}

	public Property<float> PointsValueProperty
	{
		get
		{
			return _privatePointsValueProperty;
		}
	}

	public float PointsValue
	{
		get
		{
			return PointsValueProperty.GetValue();
		}
		set
		{
			PointsValueProperty.SetValue(value);
		}
	}

	public Property<float> StepsValueProperty
	{
		get
		{
			return _privateStepsValueProperty;
		}
	}

	public float StepsValue
	{
		get
		{
			return StepsValueProperty.GetValue();
		}
		set
		{
			StepsValueProperty.SetValue(value);
		}
	}

	public Property<bool> IsActiveProperty
	{
		get
		{
			return _privateIsActiveProperty;
		}
	}

	public bool IsActive
	{
		get
		{
			return IsActiveProperty.GetValue();
		}
		set
		{
			IsActiveProperty.SetValue(value);
		}
	}

	public Property<bool> IsMaxLevelProperty
	{
		get
		{
			return _privateIsMaxLevelProperty;
		}
	}

	public bool IsMaxLevel
	{
		get
		{
			return IsMaxLevelProperty.GetValue();
		}
		set
		{
			IsMaxLevelProperty.SetValue(value);
		}
	}

	public VipLevelsBlock()
		: base("BuyVipAccount/LevelsBlock")
	{
	}

	protected override void CreateControls()
	{
		// Fixed texts and tick labels are set once here; values that follow the user's state come
		// from UpdateBlock.
		base.CreateControls();
		CaptionText = Language.Vip_Dialog.VipLevels;
		GetPointsButtonText = Language.Common.GetPoints;
		BonusButtonText = Language.Vip_Bonuses_Screen.Win_Name;
		LevelDay1Text = "1";
		LevelDay2Text = "2";
		LevelDay3Text = "3";
		LevelDay4Text = "4";
		LevelDay5Text = "5";
		LevelDay6Text = "6";
		LevelDay7Text = "7";
		LevelDay8Text = "8";
		LevelDay9Text = "9";
		LevelDay10Text = "10";
		LevelDay11Text = "11";
		LevelDay12Text = "12";
		LevelDay13Text = "13";
		LevelDay14Text = "14";
		LevelDay15Text = "15";
		UpdateBlock();
	}

	/// <summary>
	/// Opens the VIP items panel set up to sell VIP points. The "itemType" key matches the one
	/// VipItemsContent reads from Data to choose its header and filter its list, and the city is
	/// the user's current one.
	/// </summary>
	public void OnPointsClick()
	{
		PanelData panelData = new PanelData();
		panelData.Set("itemType", ItemType.VipPoints);
		panelData.Set("itemGroup", ItemGroup.FireExtraBar);
		panelData.Set("captionName", Language.Vip_Dialog.Connected_Win_Name_PurchaseVipPoints);
		panelData.Set("cityId", CoreBase.Game.User.CurrentCityId);
		PanelManager.Instance.OpenPanel(typeof(VipItemsPanel), panelData);
		SoundManager.Instance.PlaySoundByName("click_base");
	}

	/// <summary>
	/// Opens the bonus info panel through the panel type resolved from IoC.
	/// </summary>
	public void OnBonusClick()
	{
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<VipAccountInfoPanel>());
		SoundManager.Instance.PlaySoundByName("click_base");
	}

	/// <summary>
	/// Recomputes everything that depends on the user's level and points. Call it again after those
	/// change, because nothing in this class subscribes to status events.
	/// </summary>
	public void UpdateBlock()
	{
		int id = CoreBase.Game.User.VipStatusData.Id;
		// The next level is id + 1, capped at 15: level 7 gives 8, and level 15 gives 15.
		int nextLevel = ((CoreBase.Game.User.VipStatusData.Id < MAX_LEVEL) ? (id + 1) : MAX_LEVEL);
		InitCurrentLevelCaptionText(id);
		if (id < MAX_LEVEL)
		{
			// Below the cap the text reads owned over needed for the next level, e.g. 750/1000
			// with separators.
			PointsValueText = string.Concat(Helper.FormatNumberWithSeparator(CoreBase.Game.User.VipPoints), "/", Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.VipLevels[nextLevel].Points));
			InitNextLevelDescriptionText(nextLevel, false);
		}
		else
		{
			// At the cap only level 15's requirement is shown, and the description switches to the
			// max-level message.
			PointsValueText = Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.VipLevels[MAX_LEVEL].Points);
			InitNextLevelDescriptionText(nextLevel, true);
		}
		IsMaxLevel = id == MAX_LEVEL;
		// Fraction toward the next level, worked out by DataHelper from the next level number.
		PointsValue = DataHelper.GetPositionOnCurrentVipSlider(nextLevel);
		// Track fill is the completed gaps plus the partial gap. At level 5 with PointsValue 0.5
		// this gives 4/14 + 0.5/14 = 4.5/14, about 0.32. At level 15 the first term alone is
		// already 1.
		ForegroundValue = SLIDER_STEP * (float)(id - 1) + SLIDER_STEP * PointsValue;
		// The thumb sits on the current tick: level 1 at 0, level 5 at 4/14, level 15 at 1.
		ThumbValue = SLIDER_STEP * (float)(id - 1);
		// This is the level shown left of the next level: the user's level below the cap and 14 at
		// the cap. So the pair reads 14 and 15 at the cap, while ThumbText still reads 15.
		int previousLevel = ((CoreBase.Game.User.VipStatusData.Id < MAX_LEVEL) ? CoreBase.Game.User.VipStatusData.Id : 14);
		CurrentLevelText = previousLevel.ToString();
		ThumbText = id.ToString();
		NextLevelText = nextLevel.ToString();
		// At the cap the left label is 14 while the user is at 15, so only the next marker can
		// light.
		InitCurrentIsActive(previousLevel);
		InitNextIsActive(nextLevel);
	}

	/// <summary>
	/// Lit when the given level equals the user's level and VIP is active. Below the cap
	/// UpdateBlock passes the user's own level, so this marker follows the active state.
	/// </summary>
	protected virtual void InitCurrentIsActive(int previousLevel)
	{
		CurrentIsActive = previousLevel == CoreBase.Game.User.VipStatusData.Id && CoreBase.Game.User.VipStatus == VipStatusType.Active;
	}

	/// <summary>
	/// Below the cap UpdateBlock passes id + 1, which cannot equal the user's level. So this marker
	/// lights only at level 15 with VIP active.
	/// </summary>
	protected virtual void InitNextIsActive(int nextLevel)
	{
		NextIsActive = nextLevel == CoreBase.Game.User.VipStatusData.Id && CoreBase.Game.User.VipStatus == VipStatusType.Active;
	}

	protected virtual void InitNextLevelDescriptionText(int nextLevel, bool isMaxLevel)
	{
		if (!isMaxLevel)
		{
			// The localized sentence has one placeholder, filled with the points still needed,
			// e.g. 1000 - 750 = 250. The [RRGGBB]...[-] tags are NGUI colour markup, one colour
			// for the sentence and another for the number.
			NextLevelDescriptionText = string.Format("[E4BB5A]" + Language.Vip_Dialog.YouNeedVipPointsToGetNextLevel + "[-]", "[FFE49C]" + Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.VipLevels[nextLevel].Points - CoreBase.Game.User.VipPoints) + "[-]");
		}
		else
		{
			NextLevelDescriptionText = "[FFE49C]" + Language.Vip_Dialog.ReachedMaxLevelOfVip + "[-]";
		}
	}

	protected virtual void InitCurrentLevelCaptionText(int currentLevel)
	{
		// The localized caption takes the level number as its placeholder, and the number is
		// coloured apart from the rest of the caption.
		CurrentLevelCaptionText = string.Format("[E4BB5A]" + Language.Vip_Dialog.CurrentVipLevel + "[-]", "[FFE49C]" + currentLevel + "[-]");
	}
}
