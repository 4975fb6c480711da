/*
 * The hero's experience bar above the experience items: experience toward the next level, or the
 * maximum once the last level is reached; follows the hero's experience and level.
 */
using Data;
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroExpBarControl : HeroSpellPowerBarControl
{
    public HeroExpBarControl() : base("Hero/HeroExpBarControl")
    {
    }

    public override void Clean()
    {
        base.Clean();
        // These removals mirror the subscriptions made in CreateControls.
        CoreBase.Game.HeroManager.HeroXpChanged -= HeroXpChangedHandler;
        CoreBase.Game.HeroManager.HeroLevelChanged -= HeroLevelChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.Common.Experience;
        InfoText = string.Empty;
        // Both handlers simply recompute the whole bar.
        CoreBase.Game.HeroManager.HeroXpChanged += HeroXpChangedHandler;
        CoreBase.Game.HeroManager.HeroLevelChanged += HeroLevelChangedHandler;
    }

    protected override void UpdateData()
    {
        HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        DictionaryInfo.HeroLevel next;
        // The next level's entry holds the experience it needs; for example, 250 of 1000 gives a
        // bar at 0.25 and the text 250/1000.
        if (CoreBase.Game.Dictionary.HeroLevels.TryGetValue(hero.Level + 1, out next))
        {
            ScrollValue = hero.Xp / (float)next.Xp;
            ProgressValue = string.Format("{0}/{1}", Helper.FormatNumberWithSeparator(hero.Xp), Helper.FormatNumberWithSeparator(next.Xp));
        }
        else
        {
            // When the dictionary has no next level, the hero is at the last level, so the bar is
            // full and shows the maximum text.
            ScrollValue = 1f;
            ProgressValue = Language.Common.Maximum;
        }
    }

    private void HeroXpChangedHandler()
    {
        UpdateData();
    }

    /// <summary>
    /// The level passed in is ignored, because UpdateData reads the level from the hero.
    /// </summary>
    private void HeroLevelChangedHandler(int level)
    {
        UpdateData();
    }
}
