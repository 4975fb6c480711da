/*
 * The warning at the top of an armor's details while it is worn by a hero who is out of the town:
 * the item can't be changed until the hero is back.
 */
public class ArmorEquipedWarningBlock : WarningControl
{
    protected override void CreateControls()
    {
        base.CreateControls();
        WarningCaption = Language.Forge_Dialog.EquippedOnTheHeroWhoIsOutOfTheTown;
    }
}
