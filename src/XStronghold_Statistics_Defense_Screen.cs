/// <summary>
/// Exposes twelve read-only labels for the defense statistics screen. Each one is looked up again
/// in Language.listId on every access and cast to string, so it follows whatever table is loaded
/// when it is read. The total, successful, unsuccessful and ratio labels come in three groups:
/// overall, the player's city and resource locations.
/// </summary>
public class XStronghold_Statistics_Defense_Screen
{
    public string SuccessfulDefenses => (string)Language.listId["id2720"];

    public string UnsuccessfulDefensesCityOfPlayer => (string)Language.listId["id2738"];

    public string TotalDefensesOfResourceLocations => (string)Language.listId["id2740"];

    public string SuccessfulDefensesCityOfPlayer => (string)Language.listId["id2737"];

    public string TotalDefenses => (string)Language.listId["id2719"];

    public string SuccessfulDefensesOfResourceLocations => (string)Language.listId["id2723"];

    public string TotalDefensesCityOfPlayer => (string)Language.listId["id2736"];

    public string UnsuccessfulDefensesOfResourceLocations => (string)Language.listId["id2724"];

    public string RatioOfSuccessfulUnsuccessfulDefensesOfResourceLocations => (string)Language.listId["id2725"];

    public string RatioOfSuccessfulUnsuccessfulDefensesCityOfPlayer => (string)Language.listId["id2739"];

    public string RatioOfSuccessfulUnsuccessfulDefenses => (string)Language.listId["id2722"];

    public string UnsuccessfulDefenses => (string)Language.listId["id2721"];
}
