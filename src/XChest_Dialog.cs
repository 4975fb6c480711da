/// <summary>
/// Returns the five captions of the chest dialog, each fetched from Language.listId by a fixed key
/// and cast to string on every read.
/// </summary>
public class XChest_Dialog
{
	public string Congratulations
	{
		get
		{
			return (string)Language.listId["id1163"];
		}
	}

	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id1814"];
		}
	}

	public string ChestCanBeOpenedIn
	{
		get
		{
			return (string)Language.listId["id1815"];
		}
	}

	public string YouFoundHiddenGift
	{
		get
		{
			return (string)Language.listId["id1164"];
		}
	}

	public string Reward
	{
		get
		{
			return (string)Language.listId["id1816"];
		}
	}
}
