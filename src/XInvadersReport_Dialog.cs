/// <summary>
/// Serves an invaders report dialog's text as string properties, each getter returning the entry
/// stored under one fixed key in the shared Language.listId table. The class keeps no fields and no
/// cache, so every read performs a new lookup. A table reloaded between reads therefore gives the
/// new text, and a missing key surfaces only when its property is read. Property order here follows
/// no key order, so find a property by its name, not by its position.
/// </summary>
public class XInvadersReport_Dialog
{
	public string Invader
	{
		get
		{
			return (string)Language.listId["id12022"];
		}
	}
	public string InvadersDestroyed
	{
		get
		{
			return (string)Language.listId["id7874"];
		}
	}
	/// <summary>
	/// Reads a key separate from AttackInvadersCanOnlyClans and PlayerNotInClan, so the three clan
	/// messages can be changed independently.
	/// </summary>
	public string ForAttackInvadersPlayerMustJoinClan
	{
		get
		{
			return (string)Language.listId["id7916"];
		}
	}
	public string AccessMaterialInLair
	{
		get
		{
			return (string)Language.listId["id7889"];
		}
	}
	public string AttackConditions
	{
		get
		{
			return (string)Language.listId["id7904"];
		}
	}
	public string MarchTime
	{
		get
		{
			return (string)Language.listId["id7910"];
		}
	}
	public string CriticalHit
	{
		get
		{
			return (string)Language.listId["id7873"];
		}
	}
	public string LairTextDestroyedInvader
	{
		get
		{
			return (string)Language.listId["id7888"];
		}
	}
	public string ForAttackNeedKnowledge
	{
		get
		{
			return (string)Language.listId["id7909"];
		}
	}
	/// <summary>
	/// NotEnoughEnergy, NeedMoreEnergyForAttack and YourHerodidntHaveEnoughEnergyToAttackInvader
	/// each read their own key, so the energy messages do not fall back on one another.
	/// </summary>
	public string NotEnoughEnergy
	{
		get
		{
			return (string)Language.listId["id7877"];
		}
	}
	public string IncreaseAttack
	{
		get
		{
			return (string)Language.listId["id7914"];
		}
	}
	public string HeroFigthWithInvaders
	{
		get
		{
			return (string)Language.listId["id7979"];
		}
	}
	/// <summary>
	/// OnePunch, ThreePunch and CommonAttack read keys id7911, id7912 and id7913, which are spread
	/// across the class rather than grouped.
	/// </summary>
	public string OnePunch
	{
		get
		{
			return (string)Language.listId["id7911"];
		}
	}
	public string BonusForNextAttack
	{
		get
		{
			return (string)Language.listId["id7900"];
		}
	}
	public string ThreePunch
	{
		get
		{
			return (string)Language.listId["id7912"];
		}
	}
	public string MaterialFromInvaders
	{
		get
		{
			return (string)Language.listId["id8049"];
		}
	}
	public string AttackInvadersCanOnlyClans
	{
		get
		{
			return (string)Language.listId["id7893"];
		}
	}
	public string SpecialMaterials
	{
		get
		{
			return (string)Language.listId["id7896"];
		}
	}
	public string UnitNameAndLevel
	{
		get
		{
			return (string)Language.listId["id7891"];
		}
	}
	public string CannotAttackInvaders
	{
		get
		{
			return (string)Language.listId["id8044"];
		}
	}
	public string EnergyRestoreIn
	{
		get
		{
			return (string)Language.listId["id7880"];
		}
	}
	public string BuyEnergyInStore
	{
		get
		{
			return (string)Language.listId["id7879"];
		}
	}
	/// <summary>
	/// SerialAttack and SerialAttackIncreaseStats read unrelated keys, and the second does not
	/// build on the first's text.
	/// </summary>
	public string SerialAttack
	{
		get
		{
			return (string)Language.listId["id7899"];
		}
	}
	public string Life
	{
		get
		{
			return (string)Language.listId["id7868"];
		}
	}
	public string NeedMoreEnergyForAttack
	{
		get
		{
			return (string)Language.listId["id7878"];
		}
	}
	public string MaxEnergyRestore
	{
		get
		{
			return (string)Language.listId["id8222"];
		}
	}
	public string HeroInMarch
	{
		get
		{
			return (string)Language.listId["id7902"];
		}
	}
	public string PlayerNotInClan
	{
		get
		{
			return (string)Language.listId["id7915"];
		}
	}
	public string InvadersHit
	{
		get
		{
			return (string)Language.listId["id7871"];
		}
	}
	public string InvaderLair
	{
		get
		{
			return (string)Language.listId["id7887"];
		}
	}
	/// <summary>
	/// Return_Btn keeps its name as is. The getter only returns text and triggers no navigation.
	/// </summary>
	public string Return_Btn
	{
		get
		{
			return (string)Language.listId["id7886"];
		}
	}
	public string SerialAttackIncreaseStats
	{
		get
		{
			return (string)Language.listId["id7963"];
		}
	}
	/// <summary>
	/// KnowledgeUpgraded and KnowledgeNotUpgraded read separate keys, and choosing between them is
	/// left to the caller.
	/// </summary>
	public string KnowledgeUpgraded
	{
		get
		{
			return (string)Language.listId["id7906"];
		}
	}
	/// <summary>
	/// Reads a key unrelated to XStronghold_Dialog's LevelOfHero and LevelOfStronghold, so the
	/// level labels here change separately.
	/// </summary>
	public string Level
	{
		get
		{
			return (string)Language.listId["id7867"];
		}
	}
	public string TimeLimitText
	{
		get
		{
			return (string)Language.listId["id7884"];
		}
	}
	public string InvadersInfo
	{
		get
		{
			return (string)Language.listId["id7892"];
		}
	}
	public string HeroInTown
	{
		get
		{
			return (string)Language.listId["id7907"];
		}
	}
	public string InfoWindowText
	{
		get
		{
			return (string)Language.listId["id7883"];
		}
	}
	public string HeroNotEnoughSkillsToHitInvaders
	{
		get
		{
			return (string)Language.listId["id8080"];
		}
	}
	public string AttackingInvaderPlayerGetSpecialMaterial
	{
		get
		{
			return (string)Language.listId["id7895"];
		}
	}
	/// <summary>
	/// The property name is spelled Expirience, and any caller must use that exact spelling.
	/// </summary>
	public string Expirience
	{
		get
		{
			return (string)Language.listId["id7869"];
		}
	}
	public string YourHerodidntHaveEnoughEnergyToAttackInvader
	{
		get
		{
			return (string)Language.listId["id8162"];
		}
	}
	public string ClanPunchFinalGetReward
	{
		get
		{
			return (string)Language.listId["id7894"];
		}
	}
	public string InvadersAttackPlayer
	{
		get
		{
			return (string)Language.listId["id7897"];
		}
	}
	public string RestoreTime
	{
		get
		{
			return (string)Language.listId["id7898"];
		}
	}
	public string HeroAttackThisInvaders
	{
		get
		{
			return (string)Language.listId["id7903"];
		}
	}
	public string CommonHit
	{
		get
		{
			return (string)Language.listId["id7872"];
		}
	}
	/// <summary>
	/// Hits reads a key distinct from InvadersHit, CommonHit and CriticalHit.
	/// </summary>
	public string Hits
	{
		get
		{
			return (string)Language.listId["id7921"];
		}
	}
	/// <summary>
	/// Like the other getters, this one only returns text and checks no kingdom.
	/// </summary>
	public string HeroCannotAttackInvaderInAnotherKingdom
	{
		get
		{
			return (string)Language.listId["id8045"];
		}
	}
	public string JarlConsistInClan
	{
		get
		{
			return (string)Language.listId["id7905"];
		}
	}
	public string CanGetSpecialMaterial
	{
		get
		{
			return (string)Language.listId["id7917"];
		}
	}
	public string KnowledgeNotUpgraded
	{
		get
		{
			return (string)Language.listId["id7908"];
		}
	}
	public string DropMaterial
	{
		get
		{
			return (string)Language.listId["id7885"];
		}
	}
	public string InvadersCaption
	{
		get
		{
			return (string)Language.listId["id7882"];
		}
	}
	public string Energy
	{
		get
		{
			return (string)Language.listId["id7870"];
		}
	}
	public string CommonAttack
	{
		get
		{
			return (string)Language.listId["id7913"];
		}
	}
	/// <summary>
	/// LeftTime, TimeLimitText, RestoreTime and EnergyRestoreIn all return fixed text, and none
	/// computes or formats a time value.
	/// </summary>
	public string LeftTime
	{
		get
		{
			return (string)Language.listId["id7901"];
		}
	}
}
