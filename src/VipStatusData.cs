/*
 * Wraps a VIP status payload as a timer with id, points and status. VipStatusEventData reads the
 * "vps" object and leaves VipStatusData null when AsObject yields null.
 */
using Server;

public class VipStatusData : Data.TimerData
{
    public VipStatusData(SimpleJson.JSONNode data, System.DateTime receiveTime)
        : base(data, receiveTime) {}

    public int Id
    {
        get { return GetCachedInt("id"); }
    }

    public int Points
    {
        get { return GetCachedInt("p"); }
    }

    public VipStatusType Status
    {
        get { return (VipStatusType) GetCachedInt("sid"); }
    }
}

public class VipStatusEventData
{
    public readonly VipStatusData VipStatusData;

    public VipStatusEventData(SocketEventData data)
    {
        var dataObject = data.Data["vps"].AsObject;
        if (dataObject != null)
            VipStatusData = new VipStatusData(dataObject, data.ReceiveTime);
    }
}
