/*
 * A server task that inherits its countdown from TimerData. The task class comes from the
 * enclosing event, not the task node. Id, type, status, text id and presents are read from the
 * node.
 */
using System;
using Braredex.Vikings.Server.API.Dictionary;

public class TaskData : Data.TimerData
{
    private readonly TaskClass _class;


    public TaskData(SimpleJson.JSONNode data, TaskClass classId, DateTime receiveTime)
        : base(data, receiveTime)
    {
        _class = classId;
    }

    public string Id
    {
        get { return GetCachedString("tid"); }
    }

    public TaskClass Class
    {
        get { return _class; }
    }

    public TaskType Type
    {
        get { return (TaskType) GetCachedInt("tt"); }
    }

    public TaskStatus Status
    {
        get { return (TaskStatus) GetCachedInt("sid"); }
    }

    public int TextId
    {
        get { return GetCachedInt("tx"); }
    }

    public Data.ArrayData<Data.PresentData> Presents
    {
        get { return GetCached<Data.ArrayData<Data.PresentData>>("prs"); }
    }
}
