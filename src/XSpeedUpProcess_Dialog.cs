	   
/// <summary>
/// Exposes fifteen read-only string properties, each returning the Language.listId entry stored
/// under one fixed key. Nothing is cached: every read repeats the lookup, so a property yields
/// whatever the table holds at that moment, and the instance carries no state of its own.
/// </summary>
public class XSpeedUpProcess_Dialog {
	public XSpeedUpProcess_Dialog() {
	}
	
	/// <summary>
	/// The text comes back exactly as stored; any values a caller wants placed inside it must be
	/// inserted after this returns.
	/// </summary>
	public string BoostFinishProcess {
		get {
			return Language.listId["id12482"];
		}
	}
	public string ResearchIsImprovedUpToLevel {
		get {
			return Language.listId["id2679"];
		}
	}
	public string HeroSkillIsImprovedUpToLevel {
		get {
			return Language.listId["id2680"];
		}
	}
	public string RecoveringWarriorInProgress {
		get {
			return Language.listId["id2676"];
		}
	}
	public string CreatingItemInProgress {
		get {
			return Language.listId["id2677"];
		}
	}
	public string CompletingTaskInProgress {
		get {
			return Language.listId["id2918"];
		}
	}
	public string BuildingIsImprovedUpToLevel {
		get {
			return Language.listId["id2678"];
		}
	}
	public string Win_Name {
		get {
			return Language.listId["id2218"];
		}
	}
	public string ConstructionOfBuildingInProgress {
		get {
			return Language.listId["id2674"];
		}
	}
	public string YourTroopCapturedLocation {
		get {
			return Language.listId["id2860"];
		}
	}
	public string ProgressOfPerformance {
		get {
			return Language.listId["id2220"];
		}
	}
	public string CollectingResourcesInProgress {
		get {
			return Language.listId["id2861"];
		}
	}
	public string PlayerHas {
		get {
			return Language.listId["id2219"];
		}
	}
	public string TrainingWarriorInProgress {
		get {
			return Language.listId["id2675"];
		}
	}
	public string ResearchesInProgress {
		get {
			return Language.listId["id11628"];
		}
	}
}
