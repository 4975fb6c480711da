/// <summary>
/// Exposes ten read-only string properties, each returning the Language.listId entry under one
/// fixed key, with a fresh lookup on every read and no state held by the instance.
/// </summary>
public class XStorage_Dialog {
	public XStorage_Dialog() {
	}
	
	public string ForcesInTheCity {
		get {
			return Language.listId["id1167"];
		}
	}
	public string NotEnoughPlace {
		get {
			return Language.listId["id1180"];
		}
	}
	public string ChooseUnitTypeAndAmountToTransferOrJustDragIt {
		get {
			return Language.listId["id1176"];
		}
	}
	/// <summary>
	/// Property names and keys are paired only in these getters, so renaming a property leaves the
	/// key it reads unchanged.
	/// </summary>
	public string Tab_Info {
		get {
			return Language.listId["id1165"];
		}
	}
	public string StorageCapacity {
		get {
			return Language.listId["id1169"];
		}
	}
	public string ForcesInStorage {
		get {
			return Language.listId["id1168"];
		}
	}
	public string ReturnAll {
		get {
			return Language.listId["id1175"];
		}
	}
	public string HideInStorage {
		get {
			return Language.listId["id1177"];
		}
	}
	public string Tab_Storage {
		get {
			return Language.listId["id1166"];
		}
	}
	public string Storage {
		get {
			return Language.listId["id1178"];
		}
	}
}
