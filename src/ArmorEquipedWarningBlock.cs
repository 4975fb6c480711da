/*
 * The warning over a piece of armor worn by a hero who is out of the town.
 */
public class ArmorEquipedWarningBlock : WarningControl
{
    public ArmorEquipedWarningBlock()
    {
        WarningCaption = Language.Forge_Dialog.EquippedOnTheHeroWhoIsOutOfTheTown;
    }
}
