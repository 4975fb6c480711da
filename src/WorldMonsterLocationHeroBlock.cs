/*
 * Four bindable properties hold the hero's name, level, energy text and bar fraction.
 * CreateControls fills the name and level once from the current city's hero. It then fills the
 * energy and subscribes HeroSpellPowerChangedHandler to the hero manager, so later changes refresh
 * only the energy. Clean removes the subscription before the base cleanup.
 */
using EZData;

/// <summary>
/// The hero part of an invader lair's dialog: the hero's name and level and the energy (spell power)
/// that attacks spend, as a value of the maximum and a bar; it follows the energy as it changes.
/// </summary>
public class WorldMonsterLocationHeroBlock : DialogControl
{
    private readonly Property<string> _privateHeroNameProperty = new Property<string>();
    private readonly Property<string> _privateHeroLevelProperty = new Property<string>();
    private readonly Property<string> _privateEnergyTextProperty = new Property<string>();
    private readonly Property<float> _privateEnergyValueProperty = new Property<float>();

    public WorldMonsterLocationHeroBlock() : base("World/Monsters/WorldMonsterLocationHeroBlock")
    {
    }

    public Property<string> HeroNameProperty
    {
        get { return _privateHeroNameProperty; }
    }

    public string HeroName
    {
        get { return HeroNameProperty.GetValue(); }
        set { HeroNameProperty.SetValue(value); }
    }

    public Property<string> HeroLevelProperty
    {
        get { return _privateHeroLevelProperty; }
    }

    public string HeroLevel
    {
        get { return HeroLevelProperty.GetValue(); }
        set { HeroLevelProperty.SetValue(value); }
    }

    public Property<string> EnergyTextProperty
    {
        get { return _privateEnergyTextProperty; }
    }

    public string EnergyText
    {
        get { return EnergyTextProperty.GetValue(); }
        set { EnergyTextProperty.SetValue(value); }
    }

    public Property<float> EnergyValueProperty
    {
        get { return _privateEnergyValueProperty; }
    }

    public float EnergyValue
    {
        get { return EnergyValueProperty.GetValue(); }
        set { EnergyValueProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        var hero = CoreBase.Game.User.CurrentCity.Hero;
        HeroName = hero.Name;
        HeroLevel = string.Format(Language.Locations_Dialog.Level, hero.Level);
        // The handler is called directly first so the energy shows before any change event
        // arrives.
        HeroSpellPowerChangedHandler();
        // This subscription must be undone in Clean; otherwise the manager's event keeps a
        // reference to the cleaned-up block and goes on updating it.
        CoreBase.Game.HeroManager.HeroSpellPowerChanged += HeroSpellPowerChangedHandler;
    }

    public override void Clean()
    {
        CoreBase.Game.HeroManager.HeroSpellPowerChanged -= HeroSpellPowerChangedHandler;
        base.Clean();
    }

    private void HeroSpellPowerChangedHandler()
    {
        var hero = CoreBase.Game.User.CurrentCity.Hero;
        // The current and maximum values go through Helper.FormatNumberWithSeparator with the same
        // arguments and are joined as "current / maximum".
        EnergyText = string.Format("{0} / {1}", Helper.FormatNumberWithSeparator(hero.SpellPower, 0, ",", false),
            Helper.FormatNumberWithSeparator(hero.SpellPowerMax, 0, ",", false));
        // Fraction of the maximum for the bar, taken from the float spell power: 7500 with a
        // maximum of 10000 gives 0.75. A maximum of 0 or less gives 0 instead of dividing by zero.
        EnergyValue = hero.SpellPowerMax > 0 ? hero.SpellPowerFloat / hero.SpellPowerMax : 0f;
    }
}
