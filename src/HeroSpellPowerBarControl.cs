/*
 * Shows the current hero's spell power as a fill value and a number label, plus a fixed title and
 * info text, all held in bindable EZData properties. CreateControls sets the texts, fills the
 * values once through UpdateData, then subscribes to HeroManager.HeroSpellPowerChanged so each
 * later change runs UpdateData again. Clean removes that subscription, so it must be paired with
 * CreateControls or the manager keeps calling into this control.
 */
using EZData;
using Data;

public class HeroSpellPowerBarControl : DynamicControl
{
  private readonly EZData.Property<string> _privateCaptionProperty = new EZData.Property<string>();
  private readonly EZData.Property<string> _privateProgressValueProperty = new EZData.Property<string>();
  private readonly EZData.Property<float>  _privateScrollValueProperty  = new EZData.Property<float>();
  private readonly EZData.Property<string> _privateTitleProperty        = new EZData.Property<string>();
  private readonly EZData.Property<string> _privateInfoTextProperty     = new EZData.Property<string>();

  /// <summary>
  /// The prefab path can be overridden by callers; the default loads the hero spell power bar
  /// prefab.
  /// </summary>
  public HeroSpellPowerBarControl(string prefabName = "Hero/HeroSpellPowerBarControl") : base(prefabName)
  {
  }

  public EZData.Property<string> CaptionProperty
  {
    get { return _privateCaptionProperty; }
  }

  public string Caption
  {
    get { return CaptionProperty.GetValue(); }
    set { CaptionProperty.SetValue(value); }
  }

  public EZData.Property<string> ProgressValueProperty
  {
    get { return _privateProgressValueProperty; }
  }

  public string ProgressValue
  {
    get { return ProgressValueProperty.GetValue(); }
    set { ProgressValueProperty.SetValue(value); }
  }

  public EZData.Property<float> ScrollValueProperty
  {
    get { return _privateScrollValueProperty; }
  }

  public float ScrollValue
  {
    get { return ScrollValueProperty.GetValue(); }
    set { ScrollValueProperty.SetValue(value); }
  }

  public EZData.Property<string> TitleProperty
  {
    get { return _privateTitleProperty; }
  }

  public string Title
  {
    get { return TitleProperty.GetValue(); }
    set { TitleProperty.SetValue(value); }
  }

  public EZData.Property<string> InfoTextProperty
  {
    get { return _privateInfoTextProperty; }
  }

  public string InfoText
  {
    get { return InfoTextProperty.GetValue(); }
    set { InfoTextProperty.SetValue(value); }
  }

  public override void Clean()
  {
    base.Clean();
    CoreBase.Game.HeroManager.HeroSpellPowerChanged -= HeroSpellPowerChanged;
  }

  protected override void CreateControls()
  {
    base.CreateControls();
    Title = Language.PalaceWarrior_Dialog.EnergyOfHero;
    InfoText = Language.Message.EnergyLevelIncreasedUnitsMeansArticlesTheEnergyHero;
    UpdateData();
    // Subscribing after the first UpdateData means the bar is filled before any change event can
    // arrive.
    CoreBase.Game.HeroManager.HeroSpellPowerChanged += HeroSpellPowerChanged;
  }

  protected virtual void UpdateData()
  {
    HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
    // The cast makes this a float division; without it 30/120 would be integer division and give 0
    // instead of 0.25. The ratio is not clamped, so SpellPower above SpellPowerMax gives a value
    // above 1.
    ScrollValue = (float) hero.SpellPower/hero.SpellPowerMax;
    // At or above the maximum only the current amount is shown; below it both are shown, so 750 of
    // 1500 gives the two formatted numbers joined as "750/1500" with separators applied.
    ProgressValue = hero.SpellPower >= hero.SpellPowerMax
      ? Helper.FormatNumberWithSeparator(hero.SpellPower, 0, ",", false)
      : string.Format("{0}/{1}", Helper.FormatNumberWithSeparator(hero.SpellPower, 0, ",", false),
        Helper.FormatNumberWithSeparator(hero.SpellPowerMax, 0, ",", false));
  }

  /// <summary>
  /// Event handler kept as a named method so Clean can unsubscribe the same delegate.
  /// </summary>
  private void HeroSpellPowerChanged()
  {
    UpdateData();
  }
}
