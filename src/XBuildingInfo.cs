	
	
	/// <summary>
	/// Exposes building-screen texts as read-only string properties, each fetching one entry from
	/// the static Language.listId table by a fixed "id" key and casting it to string. The instance
	/// holds no state and the empty constructor loads nothing. Every read looks the key up again
	/// and returns whatever the table holds at that moment, so the table must hold its entries
	/// before any property is read.
	/// </summary>
	public class XBuildingInfo
	{

		/// <summary>
		/// Nothing to set up, because each getter reads the static table directly, so any number of
		/// instances return identical texts.
		/// </summary>
		public XBuildingInfo()
		{
		}

		public string Building
		{
			get { return (string) Language.listId["id861"]; }
		}

		public string BuildingsImprovementInProgress
		{
			get { return (string) Language.listId["id1069"]; }
		}

		/// <summary>
		/// Paired with CostOfImprove, but the two read different keys, so the construction and
		/// upgrade cost captions can be worded independently.
		/// </summary>
		public string CostOfConstraction
		{
			get { return (string) Language.listId["id947"]; }
		}

		public string RequirementImprove
		{
			get { return (string) Language.listId["id855"]; }
		}

		public string BuildingRemoval
		{
			get { return (string) Language.listId["id1194"]; }
		}

		public string YouCantRemoveLastBarrack
		{
			get { return (string) Language.listId["id962"]; }
		}

		/// <summary>
		/// RewardImprove and RewardBuild are separate entries; swapping them changes only which
		/// text appears.
		/// </summary>
		public string RewardImprove
		{
			get { return (string) Language.listId["id858"]; }
		}

		public string BuildingNIsntConstructedYet
		{
			get { return (string) Language.listId["id3155"]; }
		}

		/// <summary>
		/// BuildForGold, BuildForResources, ImproveForGold and ImproveForResources each have their
		/// own key, and none is built from another.
		/// </summary>
		public string BuildForGold
		{
			get { return (string) Language.listId["id1082"]; }
		}

		public string ReachedMaxLevelOfBuilding
		{
			get { return (string) Language.listId["id2862"]; }
		}

		/// <summary>
		/// One of three in-progress captions (construction, improvement, removal), each a separate
		/// lookup.
		/// </summary>
		public string BuildingsConstructionInProgress
		{
			get { return (string) Language.listId["id1068"]; }
		}

		public string LevelOfBuilding
		{
			get { return (string) Language.listId["id862"]; }
		}

		public string YouSureToCancelBuildingsImprovement
		{
			get { return (string) Language.listId["id1071"]; }
		}

		public string UseTorchToDestroyBuildingImmediately
		{
			get { return (string) Language.listId["id1198"]; }
		}

		public string DisassembleBuildingForFreeTwiceFasterThanItWasBuilt
		{
			get { return (string) Language.listId["id1199"]; }
		}

		public string Disassemble
		{
			get { return (string) Language.listId["id1196"]; }
		}

		public string ProgressOfPerformance
		{
			get { return (string) Language.listId["id2342"]; }
		}

		public string ResearchLevel
		{
			get { return (string) Language.listId["id946"]; }
		}

		public string ImproveForResources
		{
			get { return (string) Language.listId["id949"]; }
		}

		public string PlayerHas
		{
			get { return (string) Language.listId["id1197"]; }
		}

		public string ImproveForGold
		{
			get { return (string) Language.listId["id1083"]; }
		}

		public string BuildingLevel
		{
			get { return (string) Language.listId["id859"]; }
		}

		public string BuildingsRemovalInProgress
		{
			get { return (string) Language.listId["id1070"]; }
		}

		public string BuildForResources
		{
			get { return (string) Language.listId["id948"]; }
		}

		public string YouCanRemoveBuilding
		{
			get { return (string) Language.listId["id860"]; }
		}

		public string CostOfImprove
		{
			get { return (string) Language.listId["id950"]; }
		}

		public string BuildingsAvailableForConstruction
		{
			get { return (string) Language.listId["id11890"]; }
		}

		/// <summary>
		/// Reads a different key from XCommon.Destroy, so the two properties may show different
		/// text despite the shared name.
		/// </summary>
		public string Destroy
		{
			get { return (string) Language.listId["id1195"]; }
		}

		public string YouHave
		{
			get { return (string) Language.listId["id6804"]; }
		}

		public string LevelNeedForUp
		{
			get { return (string) Language.listId["id11666"]; }
		}

		public string RewardBuild
		{
			get { return (string) Language.listId["id857"]; }
		}

		public string YouSureToCancelBuildingsRemoval
		{
			get { return (string) Language.listId["id1072"]; }
		}
	}
