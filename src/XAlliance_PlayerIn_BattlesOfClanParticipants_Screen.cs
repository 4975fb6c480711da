/// <summary>
/// Returns five text entries, each looked up by its fixed key in the shared Language.listId table
/// on every read. The class holds no state, so nothing is cached.
/// </summary>
public class XAlliance_PlayerIn_BattlesOfClanParticipants_Screen
{
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id2098"];
		}
	}
	public string AttackHasBeenUnsuccessful
	{
		get
		{
			return (string)Language.listId["id2100"];
		}
	}
	public string DefenceOfCityHasBeenSuccessful
	{
		get
		{
			return (string)Language.listId["id2101"];
		}
	}
	public string DefenceOfCityHasBeenUnsuccessful
	{
		get
		{
			return (string)Language.listId["id2102"];
		}
	}
	public string AttackHasBeenSuccessful
	{
		get
		{
			return (string)Language.listId["id2099"];
		}
	}
}
