/*
 * Drives the two attack buttons of a world monster location. On creation it reads the current
 * city's hero and fills the hit-count, energy-cost and march-time texts. It locks both buttons
 * outside the player's own kingdom, and it subscribes to CompetitionsManager.Changed so the bonus
 * icons follow competition changes. The energy texts are refreshed every frame because the hero's
 * SpellPower can change while the dialog is open. Each attack handler first checks SpellPower
 * against the cost; it then either opens NotEnoughPowerPanel or calls SendAttackMonster and closes
 * every panel. Clean undoes the subscription and the hint created in CreateControls.
 */
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using EZData;

public class WorldMonsterLocationAttackButtonsBlock : DialogControl
{
	private CompetitionMonsterData _competitionMonsterData;
	/// <summary>
	/// Hero of the current city. It stays null until CreateControls assigns it, and the energy
	/// costs, hit counts, march time and phantom id all read from it.
	/// </summary>
	private Data.HeroData _heroData;
	/// <summary>
	/// Hint popup over the bonus icons. CreateControls creates it on the block's Instance and Clean
	/// releases it. Hint ID 1 is the simple energy icon and ID 2 is the multi energy icon.
	/// </summary>
	private HintControl _hint;
	// генерируем event и свойство
	private readonly Property<string> _privateTimeCaptionProperty = new Property<string>();
	private readonly Property<string> _privateTimeTextProperty = new Property<string>();
	private readonly Property<string> _privateHitSimpleCountProperty = new Property<string>();
	private readonly Property<string> _privateHitMultiCountProperty = new Property<string>();
	private readonly Property<string> _privateHitSimpleEnergyProperty = new Property<string>();
	private readonly Property<string> _privateHitMultiEnergyProperty = new Property<string>();
	private readonly Property<string> _privateSImpleAttackButtonTextProperty = new Property<string>();
	private readonly Property<string> _privateMultiAttackButtonButtonTextProperty = new Property<string>();
	/// <summary>
	/// CreateControls sets LockButtons and LockMultiButton to true when the location is not in the
	/// player's kingdom. Nothing in this class sets them back.
	/// </summary>
	private readonly Property<bool> _privateLockButtonsProperty = new Property<bool>();
	private readonly Property<bool> _privateLockMultiButtonProperty = new Property<bool>();
	/// <summary>
	/// UpdateCompetitionBonus sets SimpleEnergyBonus and MultiEnergyBonus to true while the
	/// MONSTERS_POWER_BONUS value is positive.
	/// </summary>
	private readonly Property<bool> _privateSimpleEnergyBonusProperty = new Property<bool>();
	private readonly Property<bool> _privateMultiEnergyBonusProperty = new Property<bool>();

	public WorldMonsterLocationAttackButtonsBlock() : base("World/Monsters/WorldMonsterLocationAttackButtonsBlock")
	{
	}

	public Property<string> TimeCaptionProperty
	{
		get { return _privateTimeCaptionProperty; }
	}

	public string TimeCaption
	{
		get { return TimeCaptionProperty.GetValue(); }
		set { TimeCaptionProperty.SetValue(value); }
	}

	public Property<string> TimeTextProperty
	{
		get { return _privateTimeTextProperty; }
	}

	public string TimeText
	{
		get { return TimeTextProperty.GetValue(); }
		set { TimeTextProperty.SetValue(value); }
	}

	public Property<string> HitSimpleCountProperty
	{
		get { return _privateHitSimpleCountProperty; }
	}

	public string HitSimpleCount
	{
		get { return HitSimpleCountProperty.GetValue(); }
		set { HitSimpleCountProperty.SetValue(value); }
	}

	public Property<string> HitMultiCountProperty
	{
		get { return _privateHitMultiCountProperty; }
	}

	public string HitMultiCount
	{
		get { return HitMultiCountProperty.GetValue(); }
		set { HitMultiCountProperty.SetValue(value); }
	}

	public Property<string> HitSimpleEnergyProperty
	{
		get { return _privateHitSimpleEnergyProperty; }
	}

	public string HitSimpleEnergy
	{
		get { return HitSimpleEnergyProperty.GetValue(); }
		set { HitSimpleEnergyProperty.SetValue(value); }
	}

	public Property<string> HitMultiEnergyProperty
	{
		get { return _privateHitMultiEnergyProperty; }
	}

	public string HitMultiEnergy
	{
		get { return HitMultiEnergyProperty.GetValue(); }
		set { HitMultiEnergyProperty.SetValue(value); }
	}

	public Property<string> SImpleAttackButtonTextProperty
	{
		get { return _privateSImpleAttackButtonTextProperty; }
	}

	public string SImpleAttackButtonText
	{
		get { return SImpleAttackButtonTextProperty.GetValue(); }
		set { SImpleAttackButtonTextProperty.SetValue(value); }
	}

	public Property<string> MultiAttackButtonButtonTextProperty
	{
		get { return _privateMultiAttackButtonButtonTextProperty; }
	}

	public string MultiAttackButtonButtonText
	{
		get { return MultiAttackButtonButtonTextProperty.GetValue(); }
		set { MultiAttackButtonButtonTextProperty.SetValue(value); }
	}

	public Property<bool> LockButtonsProperty
	{
		get { return _privateLockButtonsProperty; }
	}

	public bool LockButtons
	{
		get { return LockButtonsProperty.GetValue(); }
		set { LockButtonsProperty.SetValue(value); }
	}

	public Property<bool> LockMultiButtonProperty
	{
		get { return _privateLockMultiButtonProperty; }
	}

	public bool LockMultiButton
	{
		get { return LockMultiButtonProperty.GetValue(); }
		set { LockMultiButtonProperty.SetValue(value); }
	}

	public Property<bool> SimpleEnergyBonusProperty
	{
		get { return _privateSimpleEnergyBonusProperty; }
	}

	public bool SimpleEnergyBonus
	{
		get { return SimpleEnergyBonusProperty.GetValue(); }
		set { SimpleEnergyBonusProperty.SetValue(value); }
	}

	public Property<bool> MultiEnergyBonusProperty
	{
		get { return _privateMultiEnergyBonusProperty; }
	}

	public bool MultiEnergyBonus
	{
		get { return MultiEnergyBonusProperty.GetValue(); }
		set { MultiEnergyBonusProperty.SetValue(value); }
	}
	// end of event and properties gen

	public void SimpleAttack()
	{
		// IsEnoughPower opens its own panel on failure, so returning here only skips the attack
		// request.
		if (!IsEnoughPower())
		{
			return;
		}
		// Sends a single-hit attack (flag false) from the current city to this location. It passes
		// the hero's phantom id when FantomAvailable is true and 0 otherwise, then closes every
		// panel.
		CoreBase.Server.March.SendAttackMonster(CoreBase.Game.User.CurrentCityId, Data.WorldLocationPoint, false, _heroData.FantomAvailable() ? _heroData.FantomId : 0);
		PanelManager.CloseAll();
	}

	public void MultiAttack()
	{
		// Follows the same flow as SimpleAttack, but it checks the multi-hit cost (SingleHitEnergy
		// times HitsCount) and sends the attack with the multi flag set.
		if (!IsEnoughPower(true))
			return;
		CoreBase.Server.March.SendAttackMonster(CoreBase.Game.User.CurrentCityId, Data.WorldLocationPoint, true, _heroData.FantomAvailable() ? _heroData.FantomId : 0);
		PanelManager.CloseAll();
	}

	public bool FantomActivated { get; set; }

	public override void Clean()
	{
		// The handler must be unsubscribed before _hint is nulled, otherwise a later Changed event
		// would run UpdateCompetitionBonus against a null hint.
		base.Clean();
		CoreBase.Game.CompetitionsManager.Changed -= CompetitionsChangedHandler;
		_hint.Clean();
		_hint = null;
	}


	protected override void CreateControls()
	{
		base.CreateControls();
		var locationData = Data.WorldLocation;
		// The hint has to exist before UpdateCompetitionBonus runs at the end of this method,
		// because that call registers or unregisters its targets.
		_hint = new HintControl(Instance, 50);
		_competitionMonsterData = CoreBase.Game.CompetitionsManager.GetMonsterInformation(locationData.Data.MonsterId,locationData.Data.MonsterTimeId);
		_heroData = CoreBase.Game.User.CurrentCity.Hero;
		// The simple button always shows 1 hit. The multi button shows HitsCount, which is never
		// below 2.
		HitSimpleCount = string.Format(Language.InvadersReport_Dialog.Hits, 1);
		HitMultiCount = string.Format(Language.InvadersReport_Dialog.Hits, HitsCount);
		FillEnergyText();
		TimeCaption = Language.InvadersReport_Dialog.MarchTime;
		SImpleAttackButtonText = Language.InvadersReport_Dialog.CommonAttack;
		MultiAttackButtonButtonText = Language.InvadersReport_Dialog.IncreaseAttack;
		TimeText = GetMarchTime();
		// Outside the player's kingdom both buttons are locked, but the texts above are still
		// filled.
		if (!locationData.IsMyKingdom)
		{
			LockButtons = true;
			LockMultiButton = true;
		}
		// Subscribed here and removed in Clean. The direct call below sets the first bonus state
		// instead of waiting for a change.
		CoreBase.Game.CompetitionsManager.Changed += CompetitionsChangedHandler;

		UpdateCompetitionBonus();
	}

	protected override void FrameUpdate()
	{
		// Costs are recomputed every frame, so the highlight tag switches as soon as SpellPower
		// crosses a cost.
		FillEnergyText();
	}

	protected virtual void FillEnergyText()
	{
		// Each cost is wrapped in the first colour tag when SpellPower is below it and in the
		// second otherwise, then closed by [-]. For example, SpellPower 150 with SingleHitEnergy
		// 100 puts the simple cost in the second tag, while the multi cost of 200 (HitsCount 2)
		// gets the first.
		HitSimpleEnergy = string.Format((_heroData.SpellPower < SingleHitEnergy ? "[8D0802]" : "[FFE49C]") + "{0}[-]", Helper.FormatNumberWithSeparator(SingleHitEnergy, 0, ",", false));
		HitMultiEnergy = string.Format((_heroData.SpellPower < MultyHitEnergy ? "[8D0802]" : "[FFE49C]") + "{0}[-]", Helper.FormatNumberWithSeparator(MultyHitEnergy, 0, ",", false));
	}

	private string GetMarchTime()
	{
		// Computes march time from the dialog's city to the monster point, using the
		// WORLD_MONSTER_ATTACK_TIME_OF_MOVEMENT common value and the hero. The result is rendered
		// as text with a space separator.
		return Helper.SecondsToString(DataHelper.CalculateMarchTime(Data.CityId, Data.WorldLocationPoint,
			CoreBase.Game.Dictionary.Commons[CommonConstants.WORLD_MONSTER_ATTACK_TIME_OF_MOVEMENT].Value,
			MarchType.WORLD_MONSTER, _heroData), " ");
	}

	private bool IsEnoughPower(bool multiHit = false)
	{
		// A single hit needs SingleHitEnergy ≤ SpellPower, and a multi hit needs SingleHitEnergy ×
		// HitsCount ≤ SpellPower. For example, SpellPower 350 with cost 100 passes both checks,
		// because HitsCount 3 costs 300.
		if ((multiHit == false || (multiHit && HitsCount >= 1)) &&
			SingleHitEnergy * (multiHit ? HitsCount : 1) <= _heroData.SpellPower)
			return true;

		// On failure the click sound plays and NotEnoughPowerPanel opens with this location and
		// the multiHit flag.
		SoundManager.Instance.PlaySoundByName("click_base", "");
		var data = new PanelData();
		data.Set("locationData", Data.WorldLocation);
		data.Set("multiHit", multiHit);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<NotEnoughPowerPanel>(), data);
		return false;
	}

	private bool IsEnoughMaxPower(bool multiHit = false)
	{
		// The check is against SpellPowerMax, doubling the single-hit cost when multiHit is set.
		// On failure it opens NotStudiedResearchPanel for the dialog's city.
		if (SingleHitEnergy * (multiHit ? 2 : 1) <= _heroData.SpellPowerMax)
			return true;

		SoundManager.Instance.PlaySoundByName("click_base", "");

		PanelManager.Instance.OpenPanel(typeof(NotStudiedResearchPanel), new PanelData() { CityId = Data.CityId });

		return false;
	}

	public void SimpleEnergyBonusClick()
	{
		// Both click handlers pass the cost without the competition bonus to ShowEnergyHint, which
		// shows it beside the bonus value.
		ShowEnergyHint(SingleHitEnergyWithoutCompetitionBonus);
	}
	public void MultiEnergyBonusClick()
	{
		ShowEnergyHint(MultyHitEnergyWithoutCompetitionBonus);
	}

	private int HitsCount
	{
		// Counts the hits SpellPower can pay for at SingleHitEnergy each, using integer division,
		// with a floor of 2. A zero cost gives 0 before the floor and so becomes 2. For example,
		// 350/100 gives 3, while 150/100 gives 1 and becomes 2.
		get { return System.Math.Max((SingleHitEnergy == 0 ? 0 : _heroData.SpellPower / SingleHitEnergy), 2); }
	}

	private int SingleHitEnergy
	{
		get { return DataHelper.GetHeroPowerPerHit(Data.WorldLocation); }
	}

	private int SingleHitEnergyWithoutCompetitionBonus
	{
		get { return DataHelper.GetHeroPowerPerHitWithoutCompetiotionBonus(Data.WorldLocation); }
	}

	private int MultyHitEnergy
	{
		// The multi-hit cost grows with HitsCount and so with SpellPower. The variant below
		// applies the same count to the cost without the competition bonus.
		get { return HitsCount * SingleHitEnergy; }
	}
	private int MultyHitEnergyWithoutCompetitionBonus
	{
		get { return HitsCount * SingleHitEnergyWithoutCompetitionBonus; }
	}

    private void CompetitionsChangedHandler()
    {
        UpdateCompetitionBonus();
    }

    private void UpdateCompetitionBonus()
    {
        // Both flags read the same MONSTERS_POWER_BONUS value, and a positive value turns a flag
        // on.
        int bonus = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.MONSTERS_POWER_BONUS);
        MultiEnergyBonus = bonus > 0;
        int bonus2 = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.MONSTERS_POWER_BONUS);
        SimpleEnergyBonus = bonus2 > 0;

        // Child objects are found by name under Instance on every call. Hint IDs 1 and 2 let each
        // icon be registered or unregistered independently.
        var simpleText = Instance.transform.Find("EnergySimple").gameObject;
        var multiText = Instance.transform.Find("EnergyMilti").gameObject;
        var simpleIcon = Instance.transform.Find("SimpleBonusIcon").gameObject;
        var multiIcon = Instance.transform.Find("MultiBonusIcon").gameObject;
        if (SimpleEnergyBonus)
        {
            _hint.RegisterTarget(simpleIcon, simpleText, this, SimpleEnergyBonusClick, hintSizeOffset:  5f, hintID:1);
        }
        else
        {
            _hint.UnregisterTarget(1);
        }
        if (MultiEnergyBonus)
        {
            _hint.RegisterTarget(multiIcon, multiText, this, MultiEnergyBonusClick, hintSizeOffset: 5f, hintID: 2);
        }
        else
        {
            _hint.UnregisterTarget(2);
        }
    }

    private void ShowEnergyHint(int valueWithoutCompetitionBonus)
    {
        int bonus = CoreBase.Game.CompetitionsManager.GetCurrentAndEqualBonusesValue(BonusType.MONSTERS_POWER_BONUS);
        var data = new PanelData();
        // Builds the hint text as the base cost in the first tag, then the bonus in the second
        // after " - ". For example, base 100 with bonus 20 reads as [FFE49C]100[-][FEDF03] - 20[-]
        // before number formatting. The bonus is formatted with the last flag set to true.
        data.Set("text", string.Format("{0}{1}[-]{2} - {3}[-]", "[FFE49C]", Helper.FormatNumberWithSeparator(valueWithoutCompetitionBonus, 0, ",", false), "[FEDF03]", Helper.FormatNumberWithSeparator(bonus, 0, ",", true)));
        _hint.SetData(data);
    }
}
