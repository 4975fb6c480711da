/// <summary>
/// Класс описывающий диалоговое окно Stronghold_Statistics_Espionage_Screen
/// </summary>
public class XStronghold_Statistics_Espionage_Screen
{
    /// <summary>
    /// (string) получение текста "The ratio of successful unsuccessful defenses against espionage".
    /// </summary>
    public string RatioOfSuccessfulUnsuccessfulDefensesAgainstEspionage { get { return (string)Language.listId["id2735"]; } }
    /// <summary>
    /// (string) получение текста "Total espionages".
    /// </summary>
    public string TotalEspionages { get { return (string)Language.listId["id2726"]; } }
    /// <summary>
    /// (string) получение текста "Successful defenses against enemy espionage".
    /// </summary>
    public string SuccessfulDefensesAgainstEnemyEspionage { get { return (string)Language.listId["id2733"]; } }
    /// <summary>
    /// (string) получение текста "Spies lost".
    /// </summary>
    public string SpiesLost { get { return (string)Language.listId["id2731"]; } }
    /// <summary>
    /// (string) получение текста "Unsuccessful defenses against enemy espionage".
    /// </summary>
    public string UnsuccessfulDefensesAgainstEnemyEspionage { get { return (string)Language.listId["id2734"]; } }
    /// <summary>
    /// (string) получение текста "Unsuccessful espionages".
    /// </summary>
    public string UnsuccessfulEspionages { get { return (string)Language.listId["id2728"]; } }
    /// <summary>
    /// (string) получение текста "The ratio of kills losses of spies".
    /// </summary>
    public string RatioOfKillsLossesOfSpies { get { return (string)Language.listId["id2732"]; } }
    /// <summary>
    /// (string) получение текста "Successful espionages".
    /// </summary>
    public string SuccessfulEspionages { get { return (string)Language.listId["id2727"]; } }
    /// <summary>
    /// (string) получение текста "The ratio of successful unsuccessful espionages".
    /// </summary>
    public string RatioOfSuccessfulUnsuccessfulEspionages { get { return (string)Language.listId["id2729"]; } }
    /// <summary>
    /// (string) получение текста "Spies of enemy killed".
    /// </summary>
    public string SpiesOfEnemyKilled { get { return (string)Language.listId["id2730"]; } }
}
