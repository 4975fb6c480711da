/*
 * Supplies the texts of the maintenance and forced-update windows by reading fixed keys from the
 * shared Language.listId table on every property access. There is no stored state, so each read
 * returns the table's current entry for its key, cast to string. The six TextOfTechnicalWorksPart
 * properties are separate keys, and a caller must fetch and join them itself. Nothing here
 * combines them or fixes their order.
 */
using UnityEngine;
using SimpleJson;

public class XMaintenanceAndForcedUpdate_Dialog
{
	public string TextOfTechnicalWorksPart2
	{
		get{ return (string)Language.listId["id6330"] ; }
	}
	public string GodsRemindedUsAboutThemByBringingChangesInLifeOfFreeManyJarlsAlreadyImbuedChangesAndUseGiftsOfGodsHurryRefreshGameAndEnjoyInnovations
	{
		get{ return (string)Language.listId["id4981"] ; }
	}
	public string UpdateOfGame
	{
		get{ return (string)Language.listId["id4979"] ; }
	}
	public string TechnicalWorks
	{
		get{ return (string)Language.listId["id6328"] ; }
	}
	/// <summary>
	/// Part1 maps to id6329 and each later part adds one to the key, so Part4 is id6332 and Part6
	/// is id6334. The properties are declared out of order, which has no effect.
	/// </summary>
	public string TextOfTechnicalWorksPart1
	{
		get{ return (string)Language.listId["id6329"] ; }
	}
	public string TextOfTechnicalWorksPart4
	{
		get{ return (string)Language.listId["id6332"] ; }
	}
	public string OccurredErrorWhileCommunicatingWithServerPleaseRestartApplication
	{
		// This key and RestartApplication (id5322) sit apart from the version-update texts id6335
		// to id6337.
		get{ return (string)Language.listId["id5323"] ; }
	}
	public string NewGameVersionIsAvailable
	{
		get{ return (string)Language.listId["id6335"] ; }
	}
	public string WantToUpdateApplicationToLatestVersionNow
	{
		get{ return (string)Language.listId["id6336"] ; }
	}
	public string MaintenanceOfServers
	{
		get{ return (string)Language.listId["id4976"] ; }
	}
	public string GameUpdateIsAvailable
	{
		get{ return (string)Language.listId["id4980"] ; }
	}
	public string RestartApplication
	{
		get{ return (string)Language.listId["id5322"] ; }
	}
	public string ToContinueYouNeedToUpdateApplicationToLatestVersion
	{
		get{ return (string)Language.listId["id6337"] ; }
	}
	public string TextOfTechnicalWorksPart5
	{
		get{ return (string)Language.listId["id6333"] ; }
	}
	public string TextOfTechnicalWorksPart3
	{
		get{ return (string)Language.listId["id6331"] ; }
	}
	public string ServersAreOnPlannedTechnicalWorksAfterWhichYouCanReturnToFascinatingWorldOfBattlesAndClanConfrontation
	{
		get{ return (string)Language.listId["id4977"] ; }
	}
	public string TextOfTechnicalWorksPart6
	{
		get{ return (string)Language.listId["id6334"] ; }
	}
	public string PleaseTryToEnterGameInAFewMinutes
	{
		get{ return (string)Language.listId["id4978"] ; }
	}
}
