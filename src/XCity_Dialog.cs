	
	
	/// <summary>
	/// Supplies texts for the city dialog, each property casting one entry of the static
	/// Language.listId table to string on every read, with no caching or state in the instance.
	/// </summary>
	public class XCity_Dialog
	{

		public XCity_Dialog()
		{
		}

		public string GoldAccount
		{
			get { return (string) Language.listId["id1079"]; }
		}

		public string Training
		{
			get { return (string) Language.listId["id2018"]; }
		}

		public string Construction
		{
			get { return (string) Language.listId["id2019"]; }
		}

		public string RecoveringWarriors
		{
			get { return (string) Language.listId["id3136"]; }
		}

		public string FusingGems
		{
			get { return (string) Language.listId["id8257"]; }
		}

		public string MarchIsPerformed
		{
			get { return (string) Language.listId["id2372"]; }
		}

		/// <summary>
		/// Training and TrainingWarriors read separate keys, so neither text wraps or reuses the
		/// other.
		/// </summary>
		public string TrainingWarriors
		{
			get { return (string) Language.listId["id3138"]; }
		}

		public string UpgradingBuilding
		{
			get { return (string) Language.listId["id3133"]; }
		}

		public string UpgradingResearch
		{
			get { return (string) Language.listId["id3137"]; }
		}

		public string TroopReturns
		{
			get { return (string) Language.listId["id2371"]; }
		}

		public string ConstructingBuilding
		{
			get { return (string) Language.listId["id3132"]; }
		}

		public string DemolishingBuilding
		{
			get { return (string) Language.listId["id3134"]; }
		}

		public string OnslaughtStartsIn
		{
			get { return (string) Language.listId["id6292"]; }
		}

		public string CreatingItem
		{
			get { return (string) Language.listId["id3135"]; }
		}

		/// <summary>
		/// Not interchangeable with XCommon.Power, which reads a different key.
		/// </summary>
		public string Power
		{
			get { return (string) Language.listId["id1081"]; }
		}

		/// <summary>
		/// Distinct from UpgradingBuilding and UpgradingResearch, which have keys of their own.
		/// </summary>
		public string Improvement
		{
			get { return (string) Language.listId["id2337"]; }
		}
	}
