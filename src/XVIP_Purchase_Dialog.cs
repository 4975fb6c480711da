/*
 * Serves VIP purchase dialog text in two forms. String getters read one fixed key from
 * Language.listId on every access, while two JSONArray getters build a list once and reuse it.
 * DaysList holds five entries and VIP_Type four; both are captured from the table at first read
 * and shared by every caller afterward.
 */
using SimpleJson;

public class XVIP_Purchase_Dialog
{
	public string IncreaseOfDropChanceOfMaterials
	{
		get
		{
			return (string)Language.listId["id1954"];
		}
	}
	public string IncreaseOfProtectionOfForces
	{
		get
		{
			return (string)Language.listId["id1938"];
		}
	}
	public string ChooseNumberOfDaysForWhichYouWantToImproveYourAccount
	{
		get
		{
			return (string)Language.listId["id1945"];
		}
	}
	/// <summary>
	/// This getter and the silver variant below read unrelated keys, id1959 and id2013, so their
	/// texts are edited separately.
	/// </summary>
	public string YouCanImproveStatusUpToGoldenForRemainingTimeFor
	{
		get
		{
			return (string)Language.listId["id1959"];
		}
	}
	public string YouCanImproveStatusUpToSilverForRemainingTimeFor
	{
		get
		{
			return (string)Language.listId["id2013"];
		}
	}
	public string YouCanImproveAccountUsingVipPoints
	{
		get
		{
			return (string)Language.listId["id1931"];
		}
	}
	/// <summary>
	/// Returns text only, and no discount is computed here; the same is true of PriceWithDiscount.
	/// </summary>
	public string DiscountForTheNumberOfDays
	{
		get
		{
			return (string)Language.listId["id1951"];
		}
	}
	public string Win_Name
	{
		get
		{
			return (string)Language.listId["id1930"];
		}
	}
	public string ReductionOfFoodConsumptionByForces
	{
		get
		{
			return (string)Language.listId["id1943"];
		}
	}
	public string TimeLeft
	{
		get
		{
			return (string)Language.listId["id1957"];
		}
	}
	public string SpeedUpOfForcesMovementOnMarch
	{
		get
		{
			return (string)Language.listId["id1936"];
		}
	}
	public string ForcesAutomaticallyTransferAfterTrainingInStorage
	{
		get
		{
			return (string)Language.listId["id1934"];
		}
	}
	public string VipStatusIconDisplayInChat
	{
		get
		{
			return (string)Language.listId["id1932"];
		}
	}
	public string DisplayOfRestoreTimeOfWildLands
	{
		get
		{
			return (string)Language.listId["id1933"];
		}
	}
	public string IncreaseOfAttackPowerOfForces
	{
		get
		{
			return (string)Language.listId["id1937"];
		}
	}
	public string PriceWithDiscount
	{
		get
		{
			return (string)Language.listId["id1952"];
		}
	}
	public string ChooseGreaterNumberOfDaysAndGetADiscount
	{
		get
		{
			return (string)Language.listId["id1953"];
		}
	}
	public string YouCantActivateLowerClassAccount
	{
		get
		{
			return (string)Language.listId["id1956"];
		}
	}
	public string IncreaseOfProductionOfAllResources
	{
		get
		{
			return (string)Language.listId["id1935"];
		}
	}
	public string Purchase
	{
		get
		{
			return (string)Language.listId["id1944"];
		}
	}

	/// <summary>
	/// Null until DaysList is first read. It then becomes the single shared array and is never
	/// rebuilt.
	/// </summary>
	private JSONArray _DaysList;

	public JSONArray DaysList
	{
		get
		{
			if (_DaysList != null)
			{
				return _DaysList;
			}
			// Five entries are added in line order, index 0 reading id1946 through index 4 reading
			// id1950, so a caller's day choice must stay within 0 to 4.
			_DaysList = new JSONArray();
			_DaysList.Add(Language.listId["id1946"]);
			_DaysList.Add(Language.listId["id1947"]);
			_DaysList.Add(Language.listId["id1948"]);
			_DaysList.Add(Language.listId["id1949"]);
			_DaysList.Add(Language.listId["id1950"]);
			return _DaysList;
		}
	}
	private JSONArray _VIP_Type;

	public JSONArray VIP_Type
	{
		get
		{
			if (_VIP_Type != null)
			{
				return _VIP_Type;
			}

			// Four entries are added in line order, from id1939 at index 0 to id1942 at index 3,
			// and the values are added uncast.
			_VIP_Type = new JSONArray();
			_VIP_Type.Add(Language.listId["id1939"]);
			_VIP_Type.Add(Language.listId["id1940"]);
			_VIP_Type.Add(Language.listId["id1941"]);
			_VIP_Type.Add(Language.listId["id1942"]);
			return _VIP_Type;
		}
	}
}
