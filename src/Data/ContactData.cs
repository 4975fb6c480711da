/*
 * Wraps contact entries (user id, name, description and photo URL), each read lazily from its
 * JSON. The event class builds the list from the "cnt" array.
 */
using System.Collections.Generic;
using Server;
using SimpleJson;

namespace Data
{
    public class ContactData : Data.BaseData, IContactData
    {
        public ContactData(JSONNode data) : base(data)
        {
        }

        public int Id => GetCachedInt("uid");

        public string Name => GetCachedString("n");

        public string Description => GetCachedString("d");

        public string PhotoUrl => GetCachedString("ph");
    }

    public class ContactEventData
    {
        public readonly List<ContactData> List = new List<ContactData>();

        public ContactEventData(SocketEventData data)
        {
            JSONArray contactNodes = data.GetArray("cnt");
            // If there is no "cnt" array, the list is left empty.
            if (contactNodes == null)
                return;

            foreach (JSONNode node in contactNodes)
            {
                List.Add(new ContactData(node));
            }
        }
    }
}
