/*
 * Turns a mail counter event into per-group counters of total and unread mail. The event
 * constructor accepts either a wrapper with an "mlc" array, which gives one counter per element,
 * or a bare counter node, which gives a single counter. The raw node is kept so that GetData can
 * return it as JSON text.
 */
using System.Collections.Generic;
using Braredex.Vikings.Server.API;
using SimpleJson;

namespace Data
{
    public class MailCounterData : BaseData
    {
        public MailCounterData(JSONNode data)
            : base(data)
        {
        }

        public MailGroup Group
        {
            get { return (MailGroup)GetCachedInt("gid"); }
        }

        public int Count
        {
            get { return GetCachedInt("t"); }
        }

        public int Unread
        {
            get { return GetCachedInt("u"); }
        }
    }

    public class MailCounterEventData
    {
        protected readonly JSONNode _data;
        public readonly List<MailCounterData> List = new List<MailCounterData>();

        public MailCounterEventData(JSONNode data)
        {
            _data = data;
            // Without an "mlc" array, the whole node is treated as one counter.
            var arr = data.ContainsKey("mlc") ? data["mlc"].AsArray : null;
            if (arr == null)
            {
                List.Add(new MailCounterData(data));
            }
            else
            {
                foreach (JSONNode n in arr)
                {
                    List.Add(new MailCounterData(n));
                }
            }
        }

        public string GetData()
        {
            return _data.ToString();
        }
    }
}
