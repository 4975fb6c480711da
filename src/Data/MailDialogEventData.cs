/*
 * Collects dialog previews from an event's "prv" array into DialogMailData entries, in array
 * order. Without that array the list stays empty.
 */
using System.Collections.Generic;

namespace Data
{
    using SimpleJson;

    public class MailDialogEventData
    {
        public readonly List<DialogMailData> List = new List<DialogMailData>();

        public MailDialogEventData(JSONNode data)
        {
            var arr = data.ContainsKey("prv") ? data["prv"].AsArray : null;
            if (arr == null)
            {
                return;
            }
            foreach (JSONNode res in arr)
            {
                List.Add(new DialogMailData(res));
            }
        }
    }
}
