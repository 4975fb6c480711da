/// <summary>
/// Serves a stronghold dialog's text as string properties, each getter returning the entry stored
/// in the shared Language.listId table under one fixed key. The class has no fields, so every read
/// does a fresh lookup and any instance returns the same text. A key the table lacks surfaces only
/// when that property is read. Several names recur in other classes, such as Power and Buildings,
/// yet read different keys here.
/// </summary>
public class XStronghold_Dialog
{
	/// <summary>
	/// Only returns text. No name length is checked here, and the same holds for
	/// EnterNewNameOfCityUpTo20Symbols and MaxLengthOfCityName20symbols.
	/// </summary>
	public string EnterNewNameUpTo20Symbols
	{
		get
		{
			return (string)Language.listId["id3142"];
		}
	}
	public string WithHelpOfItemNYouAtAnyTimeCanChangeNameOfYourCity
	{
		get
		{
			return (string)Language.listId["id3149"];
		}
	}
	public string Economic
	{
		get
		{
			return (string)Language.listId["id12479"];
		}
	}
	public string Common
	{
		get
		{
			return (string)Language.listId["id2685"];
		}
	}
	/// <summary>
	/// Connected_Win_Name and the three Connected_Win_Name_ getters read four separate keys, so
	/// each can be edited without touching the others.
	/// </summary>
	public string Connected_Win_Name_ChangeIcon
	{
		get
		{
			return (string)Language.listId["id3145"];
		}
	}
	public string ProductionOfResources
	{
		get
		{
			return (string)Language.listId["id2438"];
		}
	}
	public string Lazaret
	{
		get
		{
			return (string)Language.listId["id7715"];
		}
	}
	public string Connected_Win_Name_ChangeName
	{
		get
		{
			return (string)Language.listId["id3144"];
		}
	}
	public string Reinforcements
	{
		get
		{
			return (string)Language.listId["id2818"];
		}
	}
	public string Buildings
	{
		get
		{
			return (string)Language.listId["id2512"];
		}
	}
	public string WithHelpOfItemNYouAtAnyMomentCanChangeYourName
	{
		get
		{
			return (string)Language.listId["id3143"];
		}
	}
	public string Connected_Win_Name_ChangeCityName
	{
		get
		{
			return (string)Language.listId["id3147"];
		}
	}
	public string Defense
	{
		get
		{
			return (string)Language.listId["id2686"];
		}
	}
	/// <summary>
	/// Tab_Info, Tab_Profile and Tab_Statistics read consecutive keys id2421, id2422 and id2423,
	/// though they appear apart in this class.
	/// </summary>
	public string Tab_Info
	{
		get
		{
			return (string)Language.listId["id2421"];
		}
	}
	public string LevelOfHero
	{
		get
		{
			return (string)Language.listId["id5884"];
		}
	}
	public string Miscellaneous
	{
		get
		{
			return (string)Language.listId["id2897"];
		}
	}
	public string Bonuses
	{
		get
		{
			return (string)Language.listId["id2439"];
		}
	}
	public string Power
	{
		get
		{
			return (string)Language.listId["id2424"];
		}
	}
	public string AttentionForItemNoviceRelocation
	{
		get
		{
			return (string)Language.listId["id8166"];
		}
	}
	/// <summary>
	/// Name and NameOfCity read separate keys, so changing one does not change the other.
	/// </summary>
	public string Name
	{
		get
		{
			return (string)Language.listId["id3153"];
		}
	}
	public string EnterNewNameOfCityUpTo20Symbols
	{
		get
		{
			return (string)Language.listId["id3148"];
		}
	}
	public string NumberPerHour
	{
		get
		{
			return (string)Language.listId["id2577"];
		}
	}
	public string Espionage
	{
		get
		{
			return (string)Language.listId["id2514"];
		}
	}
	public string Hero
	{
		get
		{
			return (string)Language.listId["id2433"];
		}
	}
	public string LevelOfStronghold
	{
		get
		{
			return (string)Language.listId["id2432"];
		}
	}
	public string Tab_Statistics
	{
		get
		{
			return (string)Language.listId["id2423"];
		}
	}
	public string PlayerHas
	{
		get
		{
			return (string)Language.listId["id2511"];
		}
	}
	public string AtThisMomentYouArentInClan
	{
		get
		{
			return (string)Language.listId["id3150"];
		}
	}
	public string Alliance
	{
		get
		{
			return (string)Language.listId["id2434"];
		}
	}
	public string Connected_Win_Name
	{
		get
		{
			return (string)Language.listId["id2508"];
		}
	}
	public string HelpWithResources
	{
		get
		{
			return (string)Language.listId["id2687"];
		}
	}
	public string City
	{
		get
		{
			return (string)Language.listId["id2430"];
		}
	}
	public string AttackForStatistics
	{
		// AttackForStatistics reads a key far from the other statistics-related getters, so search
		// by name, not by key range, when editing.
		get
		{
			return (string)Language.listId["id11667"];
		}
	}
	public string MaxLengthOfCityName20symbols
	{
		get
		{
			return (string)Language.listId["id2510"];
		}
	}
	public string Military
	{
		get
		{
			return (string)Language.listId["id2684"];
		}
	}
	public string NameOfCity
	{
		get
		{
			return (string)Language.listId["id2509"];
		}
	}
	public string DaysInGame
	{
		get
		{
			return (string)Language.listId["id2425"];
		}
	}
	/// <summary>
	/// The three WithHelpOfItemN getters read separate keys and return the text unchanged,
	/// substituting nothing.
	/// </summary>
	public string WithHelpOfItemNYouAtAnyMomentCanChangeYourIcon
	{
		get
		{
			return (string)Language.listId["id3146"];
		}
	}
	public string NameOnFacebook
	{
		get
		{
			return (string)Language.listId["id3154"];
		}
	}
	public string Coordinates
	{
		get
		{
			return (string)Language.listId["id2431"];
		}
	}
	/// <summary>
	/// Like every getter here, this one only returns text, and selecting a tab is not done in this
	/// class.
	/// </summary>
	public string Tab_Profile
	{
		get
		{
			return (string)Language.listId["id2422"];
		}
	}
	public string Researches
	{
		get
		{
			return (string)Language.listId["id2513"];
		}
	}
	public string Resources
	{
		get
		{
			return (string)Language.listId["id2898"];
		}
	}
}
