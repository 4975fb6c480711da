/*
 * Help requests from an array (hur, hrq) of requests, or of request ids (hur.del "ids"): an id alone
 * gives a request that holds only its RequestId.
 */
using System;
using System.Collections.Generic;
using SimpleJson;

namespace Data
{
    public class AllianceHelpRequestEventData
    {
        public readonly List<AllianceHelpRequestData> List = new List<AllianceHelpRequestData>();

        public AllianceHelpRequestEventData(JSONNode data, DateTime receiveTime)
        {
            if (data == null || data.AsArray == null)
                return;

            foreach (JSONNode node in data.AsArray)
            {
                JSONNode request = node;
                if (node.AsObject == null)
                {
                    request = new JSONClass();
                    request["hid"] = node.Value;
                }
                List.Add(new AllianceHelpRequestData(request, receiveTime));
            }
        }
    }
}
