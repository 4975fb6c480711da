/*
 * One saved hero set in the Sets tab: its name, the skill points it holds and whether it is the
 * active one; a tap opens the set's details (HeroSetInfoPanel with its setId).
 */
using EZData;

public class HeroSetBlock : DynamicControl
{
    /// <summary>
    /// The saved set this block shows; its SetId goes to the info panel and is compared with the
    /// hero's selected set.
    /// </summary>
    private readonly HeroSetData _set;

    /// <summary>
    /// Each value sits in an EZData Property with a plain property in front of it, so bound views
    /// follow any change.
    /// </summary>
    private readonly Property<string> _privateNameProperty = new Property<string>();
    private readonly Property<int> _privatePrimaryPointsCountProperty = new Property<int>();
    private readonly Property<int> _privateMonsterPointsCountProperty = new Property<int>();
    private readonly Property<bool> _privateIsActiveProperty = new Property<bool>();

    public HeroSetBlock(HeroSetData set) : base("Hero/HeroSets/HeroSetBlock")
    {
        _set = set;
    }

    public Property<string> NameProperty
    {
        get { return _privateNameProperty; }
    }

    public string Name
    {
        get { return NameProperty.GetValue(); }
        set { NameProperty.SetValue(value); }
    }

    public Property<int> PrimaryPointsCountProperty
    {
        get { return _privatePrimaryPointsCountProperty; }
    }

    public int PrimaryPointsCount
    {
        get { return PrimaryPointsCountProperty.GetValue(); }
        set { PrimaryPointsCountProperty.SetValue(value); }
    }

    public Property<int> MonsterPointsCountProperty
    {
        get { return _privateMonsterPointsCountProperty; }
    }

    public int MonsterPointsCount
    {
        get { return MonsterPointsCountProperty.GetValue(); }
        set { MonsterPointsCountProperty.SetValue(value); }
    }

    public Property<bool> IsActiveProperty
    {
        get { return _privateIsActiveProperty; }
    }

    public bool IsActive
    {
        get { return IsActiveProperty.GetValue(); }
        set { IsActiveProperty.SetValue(value); }
    }

    /// <summary>
    /// Plays the click sound, then opens HeroSetInfoPanel with this set's id under the "setId" key,
    /// which is the key the set panels read.
    /// </summary>
    public void OpenSetClick()
    {
        SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
        PanelData data = new PanelData();
        data.Set("setId", _set.SetId);
        PanelManager.Instance.OpenPanel(typeof(HeroSetInfoPanel), data);
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        // These values are copied once, when the controls are built. Nothing shown here updates
        // them later, so a renamed set or a change of active set shows only after the block is
        // built again.
        Name = _set.Name;
        // The block shows the set's free points, the primary ones and the monster ones, and does
        // not show any points already spent.
        PrimaryPointsCount = _set.FreePoints;
        MonsterPointsCount = _set.FreeMonsterPoints;
        // Only the set whose id equals the hero's SelectedSetId is marked as active.
        IsActive = CoreBase.Game.User.CurrentCity.Hero.SelectedSetId == _set.SetId;
    }
}
