/*
 * Abstract data-bound UI block that shows an army's hero and its units. Subclasses supply the
 * hero, army data, unit list and owner through the abstract properties. CreateControls fills the
 * hero section through UpdateHero, builds the unit grid through UpdateUnits and sets the title
 * texts, while each public Property pair exposes one bindable value to the prefab. A click opens
 * either the player's own warrior palace, or for another user requests that user's statistics from
 * EnemyManager and opens the enemy player panel on its Hero tab when they arrive. The handler
 * subscription made for that request is removed when the statistic arrives or when Clean runs.
 */
using System.Collections.Generic;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;

public abstract class ArmyBaseBlock : DynamicControl
{
	/// <summary>
	/// A unit type paired with how many of it the army holds; UpdateUnits skips entries whose Count
	/// is zero or below.
	/// </summary>
	public class UnitData
	{
		public UnitId Id;

		public int Count;
	}

	private readonly Property<int> _privateHeroBlockHeightProperty = new Property<int>();

	private readonly Property<bool> _privateHeroVisibleProperty = new Property<bool>();

	private readonly Property<bool> _privatemarchWithHeroProperty = new Property<bool>();

	private readonly Property<string> _privateNoHeroTextProperty = new Property<string>();

	private readonly Property<string> _privateHeroNameProperty = new Property<string>();

	private readonly Property<int> _privateHeroLevelProperty = new Property<int>();

	private readonly Property<UnityEngine.Texture2D> _privateHeroImageProperty = new Property<UnityEngine.Texture2D>();

	private readonly Property<string> _privateUnitCountProperty = new Property<string>();

	private readonly Property<string> _privateArmyTitleTextProperty = new Property<string>();

	private readonly Property<string> _privateArmyCountTextProperty = new Property<string>();

	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

	private readonly Property<bool> _privateFantomVisibleProperty = new Property<bool>();

	private readonly Property<bool> _privateHeroIconVisibleProperty = new Property<bool>();

	/// <summary>
	/// Passed to every ArmyUnit built by UpdateUnits to choose how counts are shown; it stays at
	/// Default unless a subclass sets it before the grid is built.
	/// </summary>
	protected ArmyUnit.UnitCounterType _counterType;

	/// <summary>
	/// Resolved again on every read of PreferableSize, so this field only holds the last lookup.
	/// </summary>
	private IArmyBaseBlockHelper _helper;

	/// <summary>
	/// When false, the hero is hidden and GetNoHeroText gives the watch-tower hint instead of the
	/// missing-hero text.
	/// </summary>
	protected abstract bool CanShowHero { get; }

	protected abstract Data.HeroData Hero { get; }

	protected abstract Data.BaseData ArmyData { get; }

	protected abstract int FantomId { get; }

	protected abstract int UnitsCount { get; }

	protected abstract List<UnitData> Units { get; }

	protected abstract bool IsMyMarch { get; }

	protected abstract int UserId { get; }

	public Property<int> HeroBlockHeightProperty
	{
		get
		{
			return _privateHeroBlockHeightProperty;
		}
	}

	/// <summary>
	/// Bound height of the hero section; this class only writes it through the HeroVisible and
	/// HeroBlockVisible setters.
	/// </summary>
	public int HeroBlockHeight
	{
		get
		{
			return HeroBlockHeightProperty.GetValue();
		}
		set
		{
			HeroBlockHeightProperty.SetValue(value);
		}
	}

	public Property<bool> HeroVisibleProperty
	{
		get
		{
			return _privateHeroVisibleProperty;
		}
	}

	public bool HeroVisible
	{
		get
		{
			return HeroVisibleProperty.GetValue();
		}
		set
		{
			HeroVisibleProperty.SetValue(value);
			// 266 when a hero is shown, 151 otherwise; HeroBlockVisible uses the same pair, so
			// both setters must change together.
			HeroBlockHeight = (value ? 266 : 151);
		}
	}

	public Property<bool> marchWithHeroProperty
	{
		get
		{
			return _privatemarchWithHeroProperty;
		}
	}

	/// <summary>
	/// Backed by marchWithHeroProperty; toggles the whole hero section, not just the hero itself.
	/// </summary>
	public bool HeroBlockVisible
	{
		get
		{
			return marchWithHeroProperty.GetValue();
		}
		set
		{
			marchWithHeroProperty.SetValue(value);
			// A hidden block collapses to 0, a shown one takes 266 or 151 from the current
			// HeroVisible, which is why UpdateHero sets HeroVisible first.
			HeroBlockHeight = ((!value) ? 0 : (HeroVisible ? 266 : 151));
		}
	}

	public Property<string> NoHeroTextProperty
	{
		get
		{
			return _privateNoHeroTextProperty;
		}
	}

	public string NoHeroText
	{
		get
		{
			return NoHeroTextProperty.GetValue();
		}
		set
		{
			NoHeroTextProperty.SetValue(value);
		}
	}

	public Property<string> HeroNameProperty
	{
		get
		{
			return _privateHeroNameProperty;
		}
	}

	public string HeroName
	{
		get
		{
			return HeroNameProperty.GetValue();
		}
		set
		{
			HeroNameProperty.SetValue(value);
		}
	}

	public Property<int> HeroLevelProperty
	{
		get
		{
			return _privateHeroLevelProperty;
		}
	}

	public int HeroLevel
	{
		get
		{
			return HeroLevelProperty.GetValue();
		}
		set
		{
			HeroLevelProperty.SetValue(value);
		}
	}

	public Property<UnityEngine.Texture2D> HeroImageProperty
	{
		get
		{
			return _privateHeroImageProperty;
		}
	}

	public UnityEngine.Texture2D HeroImage
	{
		get
		{
			return HeroImageProperty.GetValue();
		}
		set
		{
			HeroImageProperty.SetValue(value);
		}
	}

	public Property<string> UnitCountProperty
	{
		get
		{
			return _privateUnitCountProperty;
		}
	}

	public string UnitCount
	{
		get
		{
			return UnitCountProperty.GetValue();
		}
		set
		{
			UnitCountProperty.SetValue(value);
		}
	}

	public Property<string> ArmyTitleTextProperty
	{
		get
		{
			return _privateArmyTitleTextProperty;
		}
	}

	public string ArmyTitleText
	{
		get
		{
			return ArmyTitleTextProperty.GetValue();
		}
		set
		{
			ArmyTitleTextProperty.SetValue(value);
		}
	}

	public Property<string> ArmyCountTextProperty
	{
		get
		{
			return _privateArmyCountTextProperty;
		}
	}

	public string ArmyCountText
	{
		get
		{
			return ArmyCountTextProperty.GetValue();
		}
		set
		{
			ArmyCountTextProperty.SetValue(value);
		}
	}

	public Property<bool> ClickEffectEnableProperty
	{
		get
		{
			return _privateClickEffectEnableProperty;
		}
	}

	public bool ClickEffectEnable
	{
		get
		{
			return ClickEffectEnableProperty.GetValue();
		}
		set
		{
			ClickEffectEnableProperty.SetValue(value);
		}
	}

	public Property<bool> FantomVisibleProperty
	{
		get
		{
			return _privateFantomVisibleProperty;
		}
	}

	public bool FantomVisible
	{
		get
		{
			return FantomVisibleProperty.GetValue();
		}
		set
		{
			FantomVisibleProperty.SetValue(value);
		}
	}

	public Property<bool> HeroIconVisibleProperty
	{
		get
		{
			return _privateHeroIconVisibleProperty;
		}
	}

	public bool HeroIconVisible
	{
		get
		{
			return HeroIconVisibleProperty.GetValue();
		}
		set
		{
			HeroIconVisibleProperty.SetValue(value);
		}
	}

	/// <summary>
	/// A null or empty prefab name falls back to the shared "Common/ArmyBaseBlock" prefab.
	/// </summary>
	protected ArmyBaseBlock(string prefab = "")
		: base(string.IsNullOrEmpty(prefab) ? "Common/ArmyBaseBlock" : prefab)
	{
	}

	public void PressStart()
	{
		ClickEffectEnable = true;
	}

	public void PressEnd()
	{
		ClickEffectEnable = false;
	}

	public void Click()
	{
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		if (IsMyMarch)
		{
			ShowMyHero();
		}
		else
		{
			ShowUserHero(UserId);
		}
	}

	/// <summary>
	/// Unit rows added with AddChild end up under the instance's "units/content" transform.
	/// </summary>
	public override UnityEngine.Transform ContentTransform
	{
		get
		{
			return Instance.transform.Find("units/content");
		}
	}

	public override Point PreferableSize
	{
		get
		{
			// When no helper is registered the base size is used; otherwise the helper measures
			// this block.
			_helper = IoCSetup.Resolve<IArmyBaseBlockHelper>();
			if (_helper == null)
			{
				return base.PreferableSize;
			}
			return _helper.GetPreferableSize(this);
		}
	}

	/// <summary>
	/// Base controls are created before the hero and unit data are filled in.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();
		UpdateHero();
		UpdateUnits();
		ArmyTitleText = Language.Embassy_Dialog.MembersOfReinforcement;
		ArmyCountText = Language.Embassy_Dialog.ForcesInReinforcements;
	}

	/// <summary>
	/// True when the block's owner is the signed-in user; combined with IsMyMarch it decides
	/// whether fantom state is revealed.
	/// </summary>
	protected bool IsMyWonderReinforce
	{
		get
		{
			return CoreBase.Game.User.Id == UserId;
		}
	}

	protected void UpdateHero()
	{
		// HeroBlockVisible is always true here, so the height ends up 266 with a shown hero and
		// 151 without.
		HeroVisible = CanShowHero && Hero != null;
		HeroBlockVisible = true;
		NoHeroText = GetNoHeroText();
		if (Hero != null)
		{
			// Fantom and icon flags change only for the user's own army with the EliteHero boost;
			// otherwise they keep earlier values. Example: FantomId 5 gives FantomVisible true and
			// HeroIconVisible false, FantomId 0 shows the icon.
			if ((IsMyMarch || IsMyWonderReinforce) && CoreBase.Game.User.Boosts.ContainsKey(BoostType.EliteHero))
			{
				FantomVisible = FantomId > 0;
				HeroIconVisible = !FantomVisible;
			}
			HeroName = Hero.Name;
			HeroLevel = Hero.Level;
			SetImage(HeroImageProperty, DataHelper.GetHeroSkinIcon(Hero));
		}
	}

	protected virtual string GetNoHeroText()
	{
		return (!CanShowHero) ? Language.CommandCenter_MarchMoreDetailed_Screen.ImproveBuildingWatchTowerToGetInformationAboutPresenceOfHeroInTroopOfEnemyThatIsAttackingYou : Language.CommandCenter_ForcesInLocations_Screen.HeroIsMissing;
	}

	/// <summary>
	/// Rebuilds the unit grid from scratch in rows of four, with a 1x10 spacer between rows.
	/// Example: six units with positive counts give a row of four, a spacer, then a row of two.
	/// </summary>
	protected virtual void UpdateUnits()
	{
		// Layout updates stay locked until the grid and count text are done.
		LockUpdate(true);
		CleanChilds();
		DynamicControl layoutControl = null;
		foreach (UnitData unit in Units)
		{
			if (unit.Count <= 0)
			{
				continue;
			}
			bool showDetails = false;
			// With no army data every unit is skipped, leaving an empty grid while UnitCount is
			// still set.
			if (ArmyData == null)
			{
				continue;
			}
			// March and reinforcement data enable unit details; the foreign-march check runs last,
			// so it wins if the object also matches an earlier type.
			if (ArmyData is Data.MarchData)
			{
				showDetails = true;
			}
			if (ArmyData is Data.ReinforceData)
			{
				showDetails = true;
			}
			if (ArmyData is Data.ForeignMarchData)
			{
				showDetails = false;
			}
			// A new row starts when none exists yet or the current one already holds four tiles.
			if (layoutControl == null || layoutControl.ChildCount == 4)
			{
				if (layoutControl != null)
				{
					AddChild(new SpacingControl(1, 10));
				}
				layoutControl = new HorizontalLayout(HorizontalAnchor.Center, "LayoutControl");
				AddChild(layoutControl);
			}
			// Each tile is resolved through IoC and marked as the user's own unit.
			layoutControl.AddChild(IoCSetup.Resolve<ArmyUnit>(unit, _counterType, true, showDetails));
		}
		// The total comes from UnitsCount, not from summing Units, formatted with a comma
		// separator.
		UnitCount = Helper.FormatNumberWithSeparator(UnitsCount, 0, ",");
		LockUpdate(false);
	}

	/// <summary>
	/// Drops a statistic subscription still pending from ShowUserHero so no panel opens after the
	/// block is cleaned.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
	}

	/// <summary>
	/// Opens the first warrior palace in the current city, or an alert with a Back button when none
	/// is built.
	/// </summary>
	private void ShowMyHero()
	{
		SoundManager.Instance.PlaySoundByName("click_base", false, string.Empty);
		List<Data.BuildingData> buildingsByType = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.PalaceWarrior, CoreBase.Game.User.CurrentCityId);
		if (buildingsByType.Count == 0)
		{
			PanelManager.OpenAlertDialog(Language.Message.Attention, string.Format(Language.BuildingInfo.BuildingNIsntConstructedYet, Language.Buildings.Name[16]), PanelManager.Back, Language.Common.Back);
			return;
		}
		Data.BuildingData building = buildingsByType[0];
		PanelManager.OpenBuildingPanel(building);
	}

	private void ShowUserHero(int userId)
	{
		// Removing before adding keeps a single subscription even after repeated clicks.
		CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
		CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
		CoreBase.Game.EnemyManager.RequestStatistic(userId);
	}

	private void EnemyManager_StatisticReceived(Data.UserStatistic v)
	{
		// One-shot handler: unsubscribing first stops later statistic events from reopening the
		// panel.
		CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
		PanelData panelData = new PanelData();
		panelData.Set("user", v);
		panelData.Set("activeTab", EnemyPlayerPanel.EnemyPlayerPanelTab.Hero);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), panelData);
	}
}
