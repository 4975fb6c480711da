/*
 * The description of one of the player's own armor pieces: as for another player's piece, and
 * whether the hero's level is enough to wear it.
 */
public class ArmorDescriptionBlock : EnemyArmorDescriptionBlock
{
    public ArmorDescriptionBlock()
    {
    }

    protected override void UpdateControls()
    {
        base.UpdateControls();

        var hero = CoreBase.Game.User.CurrentCity.Hero;
        SuitableHeroLevel = hero != null && hero.Level >= CoreBase.Game.Dictionary.Armors[Data.ArmorData.Id].MinHeroLevel;
    }
}
