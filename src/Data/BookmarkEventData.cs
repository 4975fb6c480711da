/*
 * Builds one BookmarkData per element of the "bkm" array, leaving the list empty when that array
 * is missing.
 */
using Server;
using SimpleJson;
using System.Collections.Generic;

namespace Data
{
    public class BookmarkEventData
    {
        public readonly List<BookmarkData> List = new List<BookmarkData>();

        public BookmarkEventData(SocketEventData data)
        {
            var bookmarkArray = data.GetArray("bkm");
            if (bookmarkArray == null) return;

            foreach (JSONNode jsonNode in bookmarkArray)
                List.Add(new BookmarkData(jsonNode));
        }
    }
}
