/*
 * Returns text from the shared Language.listId table for twenty-two string properties, each bound
 * to one fixed key and looked up again on every read. UnitTypes works differently: on first read
 * it gathers seven entries into a JSONArray and stores it in a field. From then on it returns that
 * same instance, so its contents reflect the table only as it stood at that first read.
 */
using SimpleJson;

public class XUnits_Dialog {

	/// <summary>
	/// Null until UnitTypes is first read; after that it keeps the built array for the life of the
	/// instance.
	/// </summary>
	private JSONArray _UnitTypes;

	public XUnits_Dialog() {
	}

	
	public string WinName_TrainSpeedUp {
		get {
			return Language.listId["id1063"];
		}
	}
	public string UnitsTrainingInProgress {
		get { 
			return Language.listId["id1064"]; 
		}
	}
	public string ImpossibleAction {
		get {
			return Language.listId["id1996"];
		}
	}
	public string RequirementsForTrainingWarrior {
		get {
			return Language.listId["id3300"];
		}
	}
	public string CantTrainByDonateNotEnoughMoney {
		get {
			return Language.listId["id1997"];
		}
	}
	public string Health {
		get {
			return Language.listId["id909"];
		}
	}
	public string TrainCost {
		get {
			return Language.listId["id900"];
		}
	}
	public string Maintenance {
		get {
			return Language.listId["id913"];
		}
	}
	public string UnitType {
		get {
			return Language.listId["id904"];
		}
	}
	public string SaveOnResourcesAndTime {
		get {
			return Language.listId["id903"];
		}
	}
	public string YouCanDismissTroopsOfYourForcesLocatedInCityToReduceCostOfFoodSpentOnUpkeepOfYourArmy {
		get {
			return Language.listId["id1820"];
		}
	}
	public string Characteristics {
		get {
			return Language.listId["id907"];
		}
	}
	public string Attack {
		get {
			return Language.listId["id908"];
		}
	}
	public string Speed {
		get {
			return Language.listId["id911"];
		}
	}
	public string TrainForResources {
		get {
			return Language.listId["id902"];
		}
	}
	public string Defence {
		get {
			return Language.listId["id910"];
		}
	}
	public string WeekAgainst {
		get {
			return Language.listId["id906"];
		}
	}
	public string FoodPerHour {
		get {
			return Language.listId["id4993"];
		}
	}
	public string Speed_KmPerHour {
		get {
			return Language.listId["id1929"];
		}
	}
	public string StrongAgainst {
		get {
			return Language.listId["id905"];
		}
	}
	public string Capacity {
		get {
			return Language.listId["id912"];
		}
	}
	public string DismissTroop {
		get {
			return Language.listId["id1819"];
		}
	}
	/// <summary>
	/// Positions follow the Add order below, so index 0 is the entry for id856 and index 6 the
	/// entry for id1023. Callers share the one cached array, so any changes they make persist for
	/// later reads.
	/// </summary>
	public JSONArray UnitTypes {
		get {
			if(_UnitTypes != null) {
				return _UnitTypes;
			}
			
			_UnitTypes = new JSONArray();
			
			_UnitTypes.Add(Language.listId["id856"]);
			_UnitTypes.Add(Language.listId["id1018"]);
			_UnitTypes.Add(Language.listId["id1019"]);
			_UnitTypes.Add(Language.listId["id1020"]);
			_UnitTypes.Add(Language.listId["id1021"]);
			_UnitTypes.Add(Language.listId["id1022"]);
			_UnitTypes.Add(Language.listId["id1023"]);
			
			return _UnitTypes;
		}
	}
}
