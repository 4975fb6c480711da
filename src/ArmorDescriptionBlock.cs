/*
 * The description of one of the player's own armor items (PanelData.ArmorData): as for another
 * player's item, and whether the hero's level is enough to wear it.
 */
using JetBrains.Annotations;

[UsedImplicitly]
public class ArmorDescriptionBlock : EnemyArmorDescriptionBlock
{
    protected override void UpdateControls()
    {
        base.UpdateControls();
        var hero = CoreBase.Game.User.CurrentCity.Hero;
        SuitableHeroLevel = hero != null && hero.Level >= CoreBase.Game.Dictionary.Armors[Data.ArmorData.Id].MinHeroLevel;
    }
}
