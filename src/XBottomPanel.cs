/*
 * Exposes seven read-only string properties, each returning the Language.listId entry under one
 * fixed key; the constructor does nothing and no value is cached, so every read repeats the
 * lookup.
 */
using UnityEngine;

public class XBottomPanel {

	public XBottomPanel() {
	}

	
	public string Menu {
		get {
			return Language.listId["id1075"];
		}
	}

	public string Mail {
		get {
			return Language.listId["id1045"];
		}
	}

	public string Items {
		get {
			return Language.listId["id1044"];
		}
	}

	public string ForcesTraining {
		get {
			return Language.listId["id1046"];
		}
	}

	public string City {
		get {
			return Language.listId["id1073"];
		}
	}

	public string Map {
		get {
			return Language.listId["id1054"];
		}
	}

	public string Alliance {
		get {
			return Language.listId["id1047"];
		}
	}
}
