/*
 * Wraps a saved map bookmark. Kingdom id, key, type and map point are copied into public fields on
 * construction and again after every Update, while name, description, monster and user are read
 * from the JSON on demand.
 */
using System;
using SimpleJson;

namespace Data
{
    public class BookmarkData : BaseData
    {
        public int KingdomId = 0;
        public int Key = 0;        
        public int Type = 0;
        /// <summary>
        /// Keeps its default when the bookmark has no user or the user has no location.
        /// </summary>
        public Point Point = new Point();
                
        public BookmarkData(JSONNode data) : base(data) {            
            this.InitBookmark();
        }

        public String Name { get { return this.GetCachedString("n"); } }

        public String Description { get { return this.GetCachedString("m"); } }

        public Int32 MonsterId { get { return this.GetCachedInt("mn"); } }

        public String LocationPreviewUrl { get { return GetCachedString("lpr"); } }

        public Int32 MonsterTimeId { get { return this.GetCachedInt("eid"); } }

        public UserData User { get { return this.GetCached<UserData>("usr"); } }

        void InitBookmark()
        {
            KingdomId = this.GetCachedInt("kid");
            Key = this.GetCachedInt("bkk");
            Type = this.GetCachedInt("bt");

            var user = this.User;
            if (user == null) return;

            var loc = user.Location;
            if (loc == null) return;

            this.Point = loc.Point;
        }

        /// <summary>
        /// The public fields are copies, so they must be refreshed after the merge or they would
        /// keep the old values.
        /// </summary>
        public override void Update(BaseData data)
        {
            base.Update(data);
            this.InitBookmark();
        }
    }
}
