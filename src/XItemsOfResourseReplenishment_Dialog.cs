/// <summary>
/// Returns window titles and labels as strings, each read from Language.listId under a fixed key
/// and cast on every access, with nothing cached.
/// </summary>
public class XItemsOfResourseReplenishment_Dialog
{
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id2221"];
		}
	}

	public string PlayerHas
	{
		get
		{
			return (string)Language.listId["id2222"];
		}
	}

	public string Win_Name_Materials
	{
		get
		{
			return (string)Language.listId["id7456"];
		}
	}

	public string NecessaryResources
	{
		get
		{
			return (string)Language.listId["id2223"];
		}
	}

	public string Win_Name_Hero_Energy
	{
		get
		{
			return (string)Language.listId["id7881"];
		}
	}
}
