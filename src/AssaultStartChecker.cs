/*
 * Tracks which alliance parties have arrived for one assault and decides whether the assault may
 * be started early. The constructor attaches handlers to assault and alliance events and then asks
 * the server to open the assault. Each handler filters by assault id, folds the change into a
 * per-user party table and calls Update. Update recounts the arrived units, the shortfall and
 * CanStart, then invokes the owner's callback. Dispose detaches the handlers, and after a delete
 * notification all recounting is skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class AssaultStartChecker : IDisposable
{    
    private bool _disposed;
    private EmptyHandler _onChanged;
    /// <summary>
    /// Keyed by user id. An entry can hold only Reached with no PartyData when the arrival event
    /// comes before the party data.
    /// </summary>
    private readonly Dictionary<int, InternalAssaultPartyData> _partiesDic = new Dictionary<int, InternalAssaultPartyData>();
    
    public AssaultStartChecker(AssaultData assaultData, EmptyHandler onChange)
    {
        if (assaultData == null)
        {
            throw new ArgumentNullException("assaultData");
        }
        if (onChange == null)
        {
            throw new ArgumentNullException("onChange"); 
        }
        AssaultData = assaultData;
        _onChanged = onChange;
        // Handlers are attached before AssaultOpen is sent, so events raised after the request
        // already have a handler. Nothing is computed until the first event calls Update.
        CoreBase.Game.AssaultManager.AssaultUpdate       += AssaultUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyAdd     += AssaultPartyAddHandler;
        CoreBase.Game.AssaultManager.AssaultPartyUpdate  += AssaultPartyUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyReached += AssaultPartyReachedHandler;
        CoreBase.Game.AssaultManager.AssaultDelete       += AssaultDeleteHandler;
        CoreBase.Game.AllianceManager.AllianceChanged    += AllianceChangedHandler;
        CoreBase.Server.Assault.AssaultOpen(assaultData.Id);
    }

    public AssaultData AssaultData { get; private set; }
	public bool AssaultDeleted { get; private set; }
    public bool IsAttackStarted { get; private set; }
    public bool CanStart { get; private set; }
    public int CurrentUnitsInCity { get; private set; }
    public int NeedUtintsToStart { get; private set; }

    /// <summary>
    /// Falls back to Dispose so the manager events are detached even if the owner never disposes.
    /// The _disposed flag makes a second call return at once.
    /// </summary>
    ~AssaultStartChecker()
    {
        Dispose();   
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }
        _onChanged = null;
        CoreBase.Game.AssaultManager.AssaultUpdate       -= AssaultUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyAdd     -= AssaultPartyAddHandler;
        CoreBase.Game.AssaultManager.AssaultPartyUpdate  -= AssaultPartyUpdateHandler;
        CoreBase.Game.AssaultManager.AssaultPartyReached -= AssaultPartyReachedHandler;
        CoreBase.Game.AssaultManager.AssaultDelete       -= AssaultDeleteHandler;
        CoreBase.Game.AllianceManager.AllianceChanged    -= AllianceChangedHandler;
        _partiesDic.Clear();
        _disposed = true;
    }

    public void Start()
    {
        // CanStart is whatever the last Update computed. The request names the user's current
        // city.
        if (!CanStart)
        {
            return;
        }
        CoreBase.Server.Assault.StartAssault(AssaultData.Id, CoreBase.Game.User.CurrentCityId);
    }

    private void AssaultUpdateHandler(AssaultData assaultData)
    {
        if (assaultData.Id != AssaultData.Id)
        {
            return;
        }
        // The held AssaultData is updated in place. Parties of users listed in RemoveUsersId are
        // dropped by user id, so their units leave the total.
        AssaultData.Update(assaultData);
        if (_partiesDic != null && assaultData.RemoveUsersId != null)
        {
            for (int i = 0; i < assaultData.RemoveUsersId.Count; i++)
            {
                _partiesDic.Remove(assaultData.RemoveUsersId[i]);        
            }
        }
        Update();
    }
    
    private void AssaultPartyAddHandler(List<AssaultPartyData> partysList)
    {
        foreach (var data in partysList)
        {
            if (data.AssauiltId != AssaultData.Id)
            {
                continue;
            }
            if (_partiesDic.ContainsKey(data.User.Id))
            {
                _partiesDic[data.User.Id].PartyData = data;
            }
            else
            {
                // A new entry counts as reached when it is the creator's party or its march
                // direction is Go. An existing entry, such as one made by an early arrival, keeps
                // its Reached flag and only gets the data.
                _partiesDic[data.User.Id] = new InternalAssaultPartyData
                {
                    PartyData = data, Reached = data.User.Id == AssaultData.UserCreator.Id ||
                                                data.MarchDirection == MarchDirection.Go
                };
            }
        }
        
        Update();
    }

    private void AssaultPartyUpdateHandler(AssaultPartyData partyData)
    {
        if (_partiesDic == null || partyData.AssauiltId != AssaultData.Id)
        {
            return;
        }
        // Parties are matched by party id, not user id, hence the linear scan. An update for a
        // party not in the table changes nothing but still triggers a recount.
        foreach (var info in _partiesDic.Values)
        {
            if (info.PartyData == null || info.PartyData.Id != partyData.Id)
            {
                continue;                   
            }
            info.PartyData.Update(partyData);
            break;
        }
        Update();
    }

    private void AssaultPartyReachedHandler(string assaultId, int userId)
    {
        if (assaultId != AssaultData.Id)
        {
            return;
        }
        if (_partiesDic.ContainsKey(userId))
        {
            _partiesDic[userId].Reached = true;
        }
        else
        {
            // Placeholder for an arrival that came before its party data. It adds no units until
            // AssaultPartyAddHandler fills PartyData.
            _partiesDic[userId] = new InternalAssaultPartyData {Reached = true};
        }
        Update();
    }
    
    private void AssaultDeleteHandler(string id)
    {
        if (AssaultData.Id != id)
        {
            return;
        }
        Delete();
    }

    private void AllianceChangedHandler(UpdateTypes type)
    {
        // Only leaving the alliance matters here: with no alliance, Update forces CanStart to
        // false.
        if (type == UpdateTypes.Remove)
        {
            Update();
        }
    }
    
    public void Update()
    {
		if (AssaultDeleted)
		{
			return;
		}
		IsAttackStarted = AssaultData.Status == AssaultStatus.AttackStarted;
        if (IsAttackStarted || CoreBase.Game.User.Alliance == null || _partiesDic == null)
        {
            NeedUtintsToStart = 0;
            CanStart = false;
        }
        else
        {
            CurrentUnitsInCity = 0;
            foreach (var party in _partiesDic.Values)
            {
                if (!party.Reached || party.PartyData == null)
                {
                    continue;
                }
                CurrentUnitsInCity += party.PartyData.UnitCount;
            }
            // Example: MaxUnits 1000 and a common value of 0.6 give 600. With 450 arrived units
            // the shortfall is 150 and CanStart is false; with 700 it is -100 and CanStart is
            // true. The cast drops any fraction.
            float needUnitsToStart = AssaultData.MaxUnits * AsaultStartInstantlyMinPercent;
            NeedUtintsToStart = (int)(needUnitsToStart - CurrentUnitsInCity);
            CanStart = NeedUtintsToStart <= 0;//начать можно, если собралось достаточно солдат
        }
        if (_onChanged != null)
        {
            _onChanged();
        }
    }

    private void Delete()
    {
        // The owner is notified once. After that Update returns early, so every property keeps its
        // last value.
        if (AssaultDeleted)
        {
            return;
        }
		AssaultDeleted = true;
        if (_onChanged != null)
        {
            _onChanged();
        }
    }

    private static float AsaultStartInstantlyMinPercent
    {
        get { return DataHelper.Dictionary.Commons[CommonConstants.AsaultStartInstantlyMinPercent].Value; }
    }
    
    private class InternalAssaultPartyData
    {
        public bool Reached;
        public AssaultPartyData PartyData;
    }
}
