/*
 * Shows the hero's level and experience progress toward the next level as a bar. CreateControls
 * sets the title and subscribes to the hero manager's XP and level change events, and Clean
 * removes both subscriptions. Both handlers call UpdateData, which reads the current hero and the
 * level dictionary to set the max-level flag, the level numbers, the bar fraction and the progress
 * text. When IsMaxLevel actually changes, its setter asks the parent panel to update, and
 * PreferableSize passes the flag to the size controller so the layout can react.
 */
using Data;

public class HeroStatisticExpBarControl : HeroSpellPowerBarControl
{
    private readonly EZData.Property<bool> _privateIsMaxLevelProperty = new EZData.Property<bool>();
    public HeroStatisticExpBarControl()
        : base("BuildingsPanel/Castle/StatisticItems/Hero/HeroStatisticExpBarControl")
    {

    }

    public EZData.Property<bool> IsMaxLevelProperty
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
            return this.IsMaxLevelProperty.GetValue();
        }
        set
        {
            // The early return skips both the write and the parent update when the value is
            // unchanged, so repeated refreshes at the same level do not re-layout the panel.
            if (value == IsMaxLevel)
                return;
            this.IsMaxLevelProperty.SetValue(value);
            // ParentPanel can be null, for example before the control is attached, so the update
            // is skipped in that case.
            if(ParentPanel!=null)
                ParentPanel.Update();
        }
    }

    private readonly EZData.Property<int> _privateCurrentLevelValueProperty = new EZData.Property<int>();

    public EZData.Property<int> CurrentLevelValueProperty
    {
        get
        {
            return _privateCurrentLevelValueProperty;
        }
    }

    public int CurrentLevelValue
    {
        get
        {
            return this.CurrentLevelValueProperty.GetValue();
        }
        set
        {
            this.CurrentLevelValueProperty.SetValue(value);
        }
    }

    private readonly EZData.Property<int> _privateNextLevelValueProperty = new EZData.Property<int>();

    public EZData.Property<int> NextLevelValueProperty
    {
        get
        {
            return _privateNextLevelValueProperty;
        }
    }

    public int NextLevelValue
    {
        get
        {
            return this.NextLevelValueProperty.GetValue();
        }
        set
        {
            this.NextLevelValueProperty.SetValue(value);
        }
    }

    public override Point PreferableSize
    {

        get
        {
            // The parameter is set before base.PreferableSize is read so the base size computation
            // sees the current max-level flag.
            _preferableSizeController.SetParameter("isMaxLevel",IsMaxLevel);
            return base.PreferableSize;
        }
    }

    public override void Clean()
    {
        base.Clean();
        // These removals match the subscriptions in CreateControls; without them the hero manager
        // would keep calling UpdateData on a cleaned control.
        CoreBase.Game.HeroManager.HeroXpChanged -= HeroXpChangedHandler;
        CoreBase.Game.HeroManager.HeroLevelChanged -= HeroLevelChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.Stronghold_Statistics_AnyResourse_Screen.Level;
        CoreBase.Game.HeroManager.HeroXpChanged += HeroXpChangedHandler;
        CoreBase.Game.HeroManager.HeroLevelChanged += HeroLevelChangedHandler;
    }

    protected override void UpdateData()
    {
        HeroData heroData = CoreBase.Game.User.CurrentCity.Hero;
        var heroLevels = CoreBase.Game.Dictionary.HeroLevels;
        // The hero is treated as max level once its level reaches the number of entries in
        // HeroLevels; with 30 entries, level 30 gives true.
        IsMaxLevel = heroData.Level >= heroLevels.Count;
        CurrentLevelValue = heroData.Level;
        NextLevelValue = heroData.Level+1;
        DictionaryInfo.HeroLevel next;
        // The next level's entry supplies the XP target. With 1500 XP and a target of 3000,
        // ScrollValue is 0.5, and the float cast keeps that division from truncating to 0. When no
        // entry exists, only the text is cleared and ScrollValue keeps its previous value.
        if (CoreBase.Game.Dictionary.HeroLevels.TryGetValue(heroData.Level+1,out next))
        {
            ScrollValue = heroData.Xp/(float)next.Xp;
            ProgressValue = string.Format("{0}/{1}", Helper.FormatNumberWithSeparator(heroData.Xp), Helper.FormatNumberWithSeparator(next.Xp));
        }
        else
            ProgressValue = string.Empty;
    }

    private void HeroXpChangedHandler()
    {
        UpdateData();
    }

    /// <summary>
    /// The level argument is not read; UpdateData re-reads everything from the hero data.
    /// </summary>
    private void HeroLevelChangedHandler(int level)
    {
        UpdateData();
    }
}
