/*
 * Wraps one assault record from the server as timed data, exposing its creator, target, unit and
 * march counters, status and timestamps as typed properties read from short JSON keys. The
 * constructor copies the user ids under "rid" into a list once, while every other property is read
 * from the JSON on each access through the BaseData helpers.
 */
using System;
using System.Collections.Generic;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using UnityEngine;

public class AssaultData : TimerData
{
    List<int> _removeUsersID;
    public AssaultData(JSONNode data, DateTime receiveTime) : base(data, receiveTime) {
        this._removeUsersID = new List<int> ();
        // Each element of "rid" is an object whose "uid" is collected in array order.
        foreach (JSONNode item in _data["rid"].AsArray) {
            _removeUsersID.Add(item["uid"].AsInt);
        }
    
    }

    /// <summary>
    /// Uses "asid" when that key is present and falls back to "aid".
    /// </summary>
    public String Id { get { return this.GetCachedString(_data.ContainsKey("asid") ? "asid" : "aid"); } }

    public String Key { get { return this.GetCachedString("mkk"); } }

    public UserData UserCreator { get { return this.GetCached<UserData>("crt"); } }

    public UserData UserDestination { get { return this.GetCached<UserData>("dst"); } }

    public Int32 MaxUnits { get { return this.GetCachedInt("mu"); } }

    public Int32 CurrentUnits { get { return this.GetCachedInt("cu"); } }

    public Int32 MaxMarches { get { return this.GetCachedInt("mm"); } }

    public Int32 CurrentMarches { get { return this.GetCachedInt("cm"); } }

    public Int32 TimeId { get { return this.GetCachedInt("tid"); } }

    public AssaultStatus Status { get { return (AssaultStatus)this.GetCachedInt("sid"); } }

    public String ChangeStatusTimeAbs { get { return this.GetCachedString("ft"); } }

    public String CreateTimeAbs { get { return this.GetCachedString("ct"); } }

    public Int32 ChangeStatusTimeUnx { get { return this.GetCachedInt("fts"); } }

    public Int32 CreateTimeUnx { get { return this.GetCachedInt("cts"); } }

    public  List<int> RemoveUsersId { get { return _removeUsersID; } }

    public override float Time
    {
        // Remaining time is the status change time minus "cus"; for example fts 1000 and cus 940
        // give 60.
        get { return ChangeStatusTimeUnx - GetCachedInt("cus"); }
    }

    public override float TotalTime
    {
        get
        {
            // Full span from creation to status change, e.g. fts 1000 and cts 900 give 100.
            return ChangeStatusTimeUnx - this.CreateTimeUnx;
        }
    }
}
