/*
 * Relays assault events from the server layer to subscribers while keeping the current city's
 * assault dictionary in step. The constructor subscribes to each server assault event once. Each
 * handler updates local state where needed and then raises the matching public event; the
 * party-updated, party-reached, count and join handlers only pass the event on. Added assaults and
 * parties are also registered with the shared timer queue in BaseManager.
 */
using System.Collections.Generic;
using Data;

public class AssaultManager : BaseManager
{
	public event ParameterHandler<List<AssaultData>> AssaultAdd;
	public event ParameterHandler<List<AssaultPartyData>> AssaultPartyAdd;
	public event ParameterHandler<AssaultPartyData> AssaultPartyUpdate;
	public event ParameterHandler<AssaultData> AssaultUpdate;
	public event EmptyHandler AssaultCountUpdate;
	public event ParameterHandler<string> AssaultDelete;
	public event EmptyHandler AssaultJoinResponse;
	public event Parameter2Handler<string, int> AssaultPartyReached;

	public AssaultManager()
	{
		CoreBase.Server.Assault.AssaultAdd += AssaultAddHandler;
		CoreBase.Server.Assault.AssaultUpdate += AssaultUpdateHandler;
		CoreBase.Server.Assault.AssaultDelete += AssaultDeleteHandler;
		CoreBase.Server.Assault.AssaultPartyAdd += AssaultPartyAddHandler;
		CoreBase.Server.Assault.AssaultPartyUpdate += AssaultPartyUpdateHandler;
		CoreBase.Server.Assault.AssaultPartyReached += AssaultPartyReachedHandler;
		CoreBase.Server.Assault.AssaultCount += AssaultCountHandler;
		CoreBase.Server.Assault.AssaultJoinResponse += AssaultJoinResponseHandler;
	}

	private void AssaultJoinResponseHandler()
	{
		if (AssaultJoinResponse != null)
			AssaultJoinResponse();
	}

	public void RequestAssaultList()
	{
		CoreBase.Server.Assault.RequestAssaultList();
	}

	private void AssaultAddHandler(List<AssaultData> list)
	{
		// The city is looked up by the current city id, so added assaults always land in whichever
		// city is current when the event arrives.
		var city = GetCity(Game.User.CurrentCityId);
		for (int i = 0; i < list.Count; i++)
		{
			var data = list[i];
			AddTimer(data);
			// The indexer assignment overwrites an existing entry with the same Id instead of
			// throwing, so a repeated add replaces the stored record.
			city.Assault[data.Id] = data;
		}
		if (AssaultAdd != null)
			AssaultAdd(list);
	}

	private void AssaultUpdateHandler(AssaultData data)
	{
		var city = Game.User.CurrentCity;
		// Only known assaults are updated in place; an unknown id is still forwarded to
		// subscribers without being stored.
		if (city.Assault.ContainsKey(data.Id))
			city.Assault[data.Id].Update(data);
		if (AssaultUpdate != null)
			AssaultUpdate(data);
	}

	private void AssaultDeleteHandler(string assaultId)
	{
		// Subscribers are notified before the entry is removed, so during the event they can still
		// find the assault by its id.
		if (AssaultDelete != null)
			AssaultDelete(assaultId);
		Game.User.CurrentCity.Assault.Remove(assaultId);
	}

	private void AssaultPartyAddHandler(List<AssaultPartyData> list)
	{
		for (int i = 0; i < list.Count; i++)
		{
			var data = list[i];
			// Parties are only registered with the timer queue and passed to subscribers; they are
			// not stored in the city here.
			AddTimer(data);
		}
		if (AssaultPartyAdd != null)
			AssaultPartyAdd(list);
	}

	private void AssaultPartyUpdateHandler(AssaultPartyData v)
	{
		if (AssaultPartyUpdate != null)
			AssaultPartyUpdate(v);
	}

	private void AssaultPartyReachedHandler(string assaultId, int userId)
	{
		if (AssaultPartyReached != null)
			AssaultPartyReached(assaultId, userId);
	}

	private void AssaultCountHandler()
	{
		if (AssaultCountUpdate != null)
			AssaultCountUpdate();
	}
}
