/// <summary>
/// Returns three text entries by fixed key from Language.listId, read afresh on each property
/// access.
/// </summary>
public class XHelp_Dialog
{
	public string Buildings
	{
		get
		{
			return (string)Language.listId["id2844"];
		}
	}
	public string Forces
	{
		get
		{
			return (string)Language.listId["id2845"];
		}
	}
	public string CityOfPlayer
	{
		get
		{
			return (string)Language.listId["id2843"];
		}
	}
}
