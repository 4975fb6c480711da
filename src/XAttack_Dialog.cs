/// <summary>
/// Класс описывающий диалоговое окно Attack_Dialog
/// </summary>
public class XAttack_Dialog
{   
    /// <summary>
    /// (string) получение текста "Army led by a hero. Hero gets additional bonuses to characteristics" 
    /// </summary>
    public string ArmyLedByHeroReceivesAdditionalBonuses { get { return (string)Language.listId["id1303"]; } }
    /// <summary>
    /// (string) получение текста "Gold Capacity" 
    /// </summary>
    public string GoldCapacity { get { return (string)Language.listId["id7541"]; } }
    /// <summary>
    /// (string) получение текста "Capacity" 
    /// </summary>
    public string Capacity { get { return (string)Language.listId["id1305"]; } }
    /// <summary>
    /// (string) получение текста "Troop led by a hero gets additional bonuses to characteristics" 
    /// </summary>
    public string TroopLedByHeroGetsAdditionalBonusesToCharacteristics { get { return (string)Language.listId["id2742"]; } }
    /// <summary>
    /// (string) получение текста "You hero is on the march" 
    /// </summary>
    public string YourHeroIsOnTheMarch { get { return (string)Language.listId["id1306"]; } }
    /// <summary>
    /// (string) получение текста "You hero is on march and can't lead this troop." 
    /// </summary>
    public string YourHeroIsOnMarchAndCantLeadThisTroop { get { return (string)Language.listId["id2745"]; } }
    /// <summary>
    /// (string) получение текста "Amount" 
    /// </summary>
    public string Amount { get { return (string)Language.listId["id1304"]; } }
    /// <summary>
    /// (string) получение текста "March " 
    /// </summary>
    public string Win_Name { get { return (string)Language.listId["id1301"]; } }
    /// <summary>
    /// (string) получение текста "level" 
    /// </summary>
    public string Level { get { return (string)Language.listId["id1302"]; } }
    /// <summary>
    /// (string) получение текста "Spirit`s Favor item is activated." 
    /// </summary>
    public string FantomItemActivated { get { return (string)Language.listId["id8092"]; } }
    /// <summary>
    /// (string) получение текста "Troop" 
    /// </summary>
    public string Troop { get { return (string)Language.listId["id2743"]; } }
    /// <summary>
    /// (string) получение текста "Number" 
    /// </summary>
    public string Number { get { return (string)Language.listId["id2744"]; } }
    /// <summary>
    /// (string) получение текста "Espionage" 
    /// </summary>
    public string Win_Name_Espionage { get { return (string)Language.listId["id7538"]; } }
    /// <summary>
    /// (string) получение текста "The troop with the Hero or Spirit`s Favor item should be in the town in order to participate in the attack." 
    /// </summary>
    public string HeroOrFantomNotInTown { get { return (string)Language.listId["id8091"]; } }
    /// <summary>
    /// (string) получение текста "Formation of troop" 
    /// </summary>
    public string FormationOfTroop { get { return (string)Language.listId["id2317"]; } }
    /// <summary>
    /// (string) получение текста "Hero`s level" 
    /// </summary>
    public string LevelOfHero { get { return (string)Language.listId["id2741"]; } }
}
