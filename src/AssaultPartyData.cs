/*
 * Wraps one party within an assault as timed data: its user, hero, units, direction and timestamps
 * come from the JSON, while the owning assault id is passed in by the caller. Time and TotalTime
 * use the same keys as AssaultData, and UnitCount totals the survivors of every unit.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using UnityEngine;

/// <summary>
/// Data for assaults
/// </summary>
public class AssaultPartyData : TimerData
{
    private Int32 _totalTime;
    private Int32 _finishTime;
    private Int32 _createTime;
    private Int32 _currentTime;
    private String _aid;
    /// <summary>
    /// The aid argument is stored as given and is not read from the JSON.
    /// </summary>
    public AssaultPartyData(JSONNode data, DateTime receiveTime, String aid) : base(data, receiveTime) {
        this._aid = aid;
    }

    public Int32 Index { get; private set; }

    public String Id { get { return this.GetCachedString("mid"); } }

    public string AssauiltId { get { return _aid; } }

    public UserData User { get { return this.GetCached<UserData>("usr"); } }

    public ArrayData<UnitData> Units { get { return this.GetCached<ArrayData<UnitData>>("unt"); } }

    public  List<UnitData> UnitList { get { return this.Units.List; } }

    public HeroData Hero { get { return this.GetCached<HeroData>("her"); } }

    public Int32 ChangeStatusTimeUnx { get { return this.GetCachedInt("fts"); } }

    public Int32 CreateTimeUnx { get { return this.GetCachedInt("cts"); } }

    public MarchDirection MarchDirection { get { return (MarchDirection)this.GetCachedInt("did"); } }

    public override float Time
    {
        get { return ChangeStatusTimeUnx - GetCachedInt("cus"); }
    }

    public override float TotalTime
    {
        get
        {
            return ChangeStatusTimeUnx - this.CreateTimeUnx;
        }
    }

    public int UnitCount
    {
        get
        {
            var count = 0;
            // Adds Survived, not Count, for each unit, so units with 5 and 3 survivors give 8.
            // Requires the "unt" key, since Units is null without it.
            this.UnitList.ForEach(u => { count += u.Survived; });
            return count;
        }
    }
}
