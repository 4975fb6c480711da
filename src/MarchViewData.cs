/*
 * Holds the data one MarchView draws: its endpoints, type, direction, owner and timing. The two
 * time properties are computed from StartTime, EndTime and the current local clock.
 */
using System;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class MarchViewData
{
    public bool HasHero;

    public string IntKey = "0";

    public string StringKey;

    public float TotalTime
    {
        get
        {
            // Both times default to the moment of creation, so this is 0 until they are set.
            return (float)(EndTime - StartTime).TotalSeconds;
        }
    }

    public bool IsMyMarch;
    public int KingdomId;
    public LocationType StartPointType;
    public LocationType EndPointType;
    public float RemainingTime
    {
        get
        {
            // This goes negative once EndTime has passed.
            return (float)(EndTime - DateTime.Now).TotalSeconds;
        }
    }

    public DateTime StartTime = DateTime.Now;
    public DateTime EndTime = DateTime.Now;

    public Point StartPoint;
    public Point EndPoint;
    public MarchDirection Direction;
    public MarchType Type;

    public UserData Sender;
}
