/// <summary>
/// Exposes a bank dialog's text entries as plain string properties, each getter looking up one
/// fixed key in the shared Language.listId table. Nothing is cached and the class has no fields, so
/// each read sees the table's current contents and any instance returns the same values. A key
/// absent from the table shows up only when its property is read, not when the object is built.
/// </summary>
public class XBank_Dialog
{
	public string RefreshListForNewOffers
	{
		get
		{
			return (string)Language.listId["id8084"];
		}
	}
	public string BonusGold
	{
		get
		{
			return (string)Language.listId["id7837"];
		}
	}
	public string VipPoints
	{
		get
		{
			return (string)Language.listId["id223"];
		}
	}
	public string SpecialBonus
	{
		get
		{
			return (string)Language.listId["id5804"];
		}
	}
	public string YouAlsoGet
	{
		get
		{
			return (string)Language.listId["id12029"];
		}
	}
	public string Connected_Win_Name_LucrativeOffer
	{
		get
		{
			return (string)Language.listId["id5864"];
		}
	}
	public string OfferListCanRefreshOver
	{
		get
		{
			return (string)Language.listId["id8085"];
		}
	}
	public string ShowAllItems
	{
		get
		{
			return (string)Language.listId["id5805"];
		}
	}
	/// <summary>
	/// Reads its own key, not the one behind RefreshListForNewOffers, so the shared name prefix
	/// does not tie the two values together.
	/// </summary>
	public string RefreshListForNewOffers_Refresh
	{
		get
		{
			return (string)Language.listId["id12028"];
		}
	}
	public string BestOfferForWiseJarl
	{
		get
		{
			return (string)Language.listId["id3452"];
		}
	}
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id3449"];
		}
	}
	public string ConnectingToThePaymentServer
	{
		get
		{
			return (string)Language.listId["id11363"];
		}
	}
	public string ForYouOnlyJarlN
	{
		get
		{
			return (string)Language.listId["id5868"];
		}
	}
	public string ForFree
	{
		get
		{
			return (string)Language.listId["id3461"];
		}
	}
	public string Remained
	{
		get
		{
			return (string)Language.listId["id3451"];
		}
	}
	public string Connected_Win_Name_Items
	{
		get
		{
			return (string)Language.listId["id3455"];
		}
	}
	public string MoreInfoOnItemBonuses
	{
		get
		{
			return (string)Language.listId["id11437"];
		}
	}
	/// <summary>
	/// This key differs from the one behind XStronghold_Dialog.Power, so editing one leaves the
	/// other unchanged.
	/// </summary>
	public string Power
	{
		get
		{
			return (string)Language.listId["id224"];
		}
	}
	public string SpecialOffer
	{
		get
		{
			return (string)Language.listId["id3450"];
		}
	}
	public string OldPrice
	{
		get
		{
			return (string)Language.listId["id3456"];
		}
	}
	public string ThisOfferOnlyConsistsOfGold
	{
		get
		{
			return (string)Language.listId["id8161"];
		}
	}
}
