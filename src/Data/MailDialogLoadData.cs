/*
 * Loads one dialog's messages from "msg", together with the dialog key and message count. The
 * messages are kept sorted newest first.
 */
using System;
using System.Collections.Generic;

namespace Data
{
    using SimpleJson;

    public class MailDialogLoadData : BaseData
    {
        public readonly List<MailMessageData> List = new List<MailMessageData>();

        public MailDialogLoadData(JSONNode data)
            : base(data)
        {
            var arr = data.ContainsKey("msg") ? data["msg"].AsArray : null;
            if (arr == null)
            {
                return;
            }
            foreach (JSONNode res in arr)
            {
                List.Add(new MailMessageData(res));
            }
            // Comparing b to a sorts in descending order: messages at 10:00 and 11:00 end up with
            // 11:00 first. The sort runs only when "msg" held an array.
            List.Sort((a, b) => DateTime.Compare(b.Date, a.Date));
        }

        public string Key
        {
            get { return GetCachedString("mkk"); }
        }

        public int Count
        {
            get { return GetCachedInt("mc"); }
        }
    }
}
