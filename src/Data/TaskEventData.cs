/*
 * Turns a task event into TaskData objects. The class id "cid" is applied to every task in the
 * "tsc" array, and every task uses the event's receive time for its timer.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API.Dictionary;
using Server;

namespace Data
{
    public class TaskEventData
    {
        public readonly List<TaskData> Tasks = new List<TaskData>();


        public TaskEventData(SocketEventData data)
        {
            var classId = (TaskClass) data.GetInt("cid");

            var list = data.GetArray("tsc");
            if (list == null)
                return;

            foreach (SimpleJson.JSONNode node in list)
                Tasks.Add(new TaskData(node, classId, data.ReceiveTime));
        }
    }
}
