/// <summary>
/// Returns labels as strings, each looked up in Language.listId under a fixed key on every read.
/// Quests uses id222, a key well outside the id2572–id2576 range shared by the other five.
/// </summary>
public class XStronghold_Statistics_Power_Screen
{
	public string Quests
	{
		get
		{
			return (string)Language.listId["id222"];
		}
	}

	public string TotalPower
	{
		get
		{
			return (string)Language.listId["id2572"];
		}
	}

	public string Buildings
	{
		get
		{
			return (string)Language.listId["id2575"];
		}
	}

	public string Researches
	{
		get
		{
			return (string)Language.listId["id2573"];
		}
	}

	public string Hero
	{
		get
		{
			return (string)Language.listId["id2576"];
		}
	}

	public string Forces
	{
		get
		{
			return (string)Language.listId["id2574"];
		}
	}
}
