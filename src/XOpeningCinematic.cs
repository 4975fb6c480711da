/// <summary>
/// Returns the text lines for a sequence, each looked up in Language.listId by a fixed key and cast
/// to string anew on every access.
/// </summary>
public class XOpeningCinematic
{
	/// <summary>
	/// The N0 to N3 prefixes exist only in the names. The class exposes no ordering, and its
	/// properties are not even declared in that numeric order.
	/// </summary>
	public string N1_AboutAStrangerISpeakToYouNotAsAConquerorButAsASavior
	{
		get
		{
			return (string)Language.listId["id6387"];
		}
	}

	public string N0_Scene_Part1
	{
		get
		{
			return (string)Language.listId["id7699"];
		}
	}

	public string N0_Scene
	{
		get
		{
			return (string)Language.listId["id7561"];
		}
	}

	public string N0_Scene_Part2
	{
		get
		{
			return (string)Language.listId["id7700"];
		}
	}

	public string N2_ThankGodsYouHaveGivenUsSalvation
	{
		get
		{
			return (string)Language.listId["id6388"];
		}
	}

	public string Victory
	{
		get
		{
			return (string)Language.listId["id7721"];
		}
	}

	public string N3_SomeTimeLater
	{
		get
		{
			return (string)Language.listId["id6389"];
		}
	}

	public string N0_Scene_Part3
	{
		get
		{
			return (string)Language.listId["id7701"];
		}
	}
}
