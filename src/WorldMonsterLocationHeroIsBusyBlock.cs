using EZData;

/// <summary>Shown in an invader lair's dialog when the hero (and the phantom) is away on a march.</summary>
public class WorldMonsterLocationHeroIsBusyBlock : DialogControl
{
    private readonly Property<string> _privateTextProperty = new Property<string>();

    public WorldMonsterLocationHeroIsBusyBlock() : base("World/Monsters/WorldMonsterLocationHeroIsBusyBlock")
    {
    }

    public Property<string> TextProperty
    {
        get { return _privateTextProperty; }
    }

    public string Text
    {
        get { return TextProperty.GetValue(); }
        set { TextProperty.SetValue(value); }
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Text = Language.InvadersReport_Dialog.HeroInMarch;
    }
}
