/*
 * The bar of the set-slot opening panel: the hero's set points against those the slot (PanelData
 * "setId") requires; follows the hero's set points.
 */
using Data;
using JetBrains.Annotations;

[UsedImplicitly]
public class HeroPointsForSetBarControl : HeroSpellPowerBarControl
{
    public HeroPointsForSetBarControl() : base("Hero/HeroSets/HeroPointsForSetBarControl")
    {
    }

    public override void Clean()
    {
        base.Clean();
        // Removes the handler added in CreateControls, so a cleaned bar no longer refreshes when
        // the hero's set points change.
        CoreBase.Game.HeroManager.HeroSetPointsChanged -= HeroSetPointsChangedHandler;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        Title = Language.SetHero.OpeningSlotCaption_Text;
        InfoText = string.Empty;
        // Each CreateControls subscribes again; the Clean before it has removed the earlier
        // subscription.
        CoreBase.Game.HeroManager.HeroSetPointsChanged += HeroSetPointsChangedHandler;
    }

    protected override void UpdateData()
    {
        HeroData hero = CoreBase.Game.User.CurrentCity.Hero;
        float required = CoreBase.Game.Dictionary.HeroSets[Data.Get<int>("setId")].RequeredPoints;
        // The bar fill is the share of required points reached, capped at 1: 150 of 200 gives
        // 0.75, and 250 of 200 gives 1. When the requirement is 0 or less, the bar is full and
        // nothing is divided.
        ScrollValue = required > 0 ? System.Math.Min(1f, hero.SetsPoints / required) : 1f;
        // Both numbers are written with no decimals and a comma between thousands, so 1500 of 2000
        // reads "1,500/2,000".
        ProgressValue = string.Format("{0}/{1}", Helper.FormatNumberWithSeparator(hero.SetsPoints, 0, ",", false),
            Helper.FormatNumberWithSeparator(required, 0, ",", false));
    }

    private void HeroSetPointsChangedHandler()
    {
        UpdateData();
    }
}
