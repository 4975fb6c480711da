/*
 * Returns the title and column texts of the clan membership request screen. Each property looks up
 * a fixed key in Language.listId on every read and casts the result to string.
 */
using UnityEngine;
using SimpleJson;

public class XAlliance_PlayerIn_ApplicationsForMembership_Screen
{
	public string Win_Name
	{
		get{ return (string)Language.listId["id2142"] ; }
	}
	public string Coordinates
	{
		get{ return (string)Language.listId["id2146"] ; }
	}
	public string Power
	{
		get{ return (string)Language.listId["id2145"] ; }
	}
	public string Sent
	{
		get{ return (string)Language.listId["id2147"] ; }
	}
}
