/*
 * Keeps the client in step with server pushes about cities, and sends requests to rename or move a
 * city. Most handlers read a few fields from the pushed SocketEventData and forward them as typed
 * event arguments, building the payload only when the event has subscribers. The skin handler
 * works differently. It first changes the current city's BoostSkin on the shared
 * CoreBase.Game.User state and only then raises UpdateBoostSkin, so subscribers read the value
 * already changed. Every request names the city as cid, and any money flag is sent as 1 or 0 under
 * m.
 */
using Data;

namespace Server
{
    public class CityPlugin : BasePlugin
    {
		#region Types

        public event Parameter2Handler<int, string> CityNameChanged;
        public event Parameter2Handler<int, int> CitySkinChanged;
        public event Parameter2Handler<int, Point> CityPositionChanged;
        public event ParameterHandler<CityResourceEventData> CityResourceChanged;
        public event ParameterHandler<CityResourceAnimatedEventData> CityResourceAnimatedChanged;
        public event Parameter2Handler<int, bool> GoldAnimationChanged;
        /// <summary>
        /// Uses the PopulationHandler delegate declared at the end of the class, which pairs a city
        /// id with a PopulationData.
        /// </summary>
        public event CityPlugin.PopulationHandler PopulationChanged;
	    /// <summary>
	    /// Carries no arguments; subscribers read the result from the current city's BoostSkin,
	    /// which the handler has already set or cleared.
	    /// </summary>
	    public event EmptyHandler UpdateBoostSkin;
        /// <summary>
        /// Raised with a CityPhantomData on cty.phn and with null on cty.phd, so subscribers must
        /// treat null as removal.
        /// </summary>
        public event ParameterHandler<CityPhantomData> CityPhantomChanged;

		#endregion
		#region Constants

        public const string CITY_NAME_UPDATE = "cty.nam";
        public const string CITY_POSITION_UPDATE = "cty.cod";
        public const string CITY_RESOURCE_UPDATE = "rss.upd";
        public const string CITY_RESOURCE_ANIMATED_CHANGE = "rss.chn";
        public const string CITY_GOLD_ANIMATED_CHANGE = "mny.chn";
        public const string CITY_MANA_UPDATE = "mna.upd";
        public const string POPULATION_UPDATE = "pop.upd";
        public const string CITY_SKIN_UPDATE = "cty.csi";
        public const string CITY_BUILDERS_ADD = "blr.add";
        public const string CITY_BUILDERS_UPDATE = "blr.upd";

        /// <summary>
        /// Request codes. REPLACE_CITY holds the same string as SUCCESS_CITY_RELOCATE, so both
        /// names produce the same request.
        /// </summary>
        public const string SUCCESS_CITY_RENAME = "act.ctr";
        public const string SUCCESS_CITY_BUY = "act.cta";
        public const string SUCCESS_CITY_RELOCATE = "act.ctp";
        public const string SUCCESS_PORTAL_USE = "act.pru";
        public const string SUCCESS_PORTAL_SPEED_UP = "act.prs";
        public const string BUILDING_BUY_BUILDER = "act.blq";
        public const string REPLACE_CITY = "act.ctp";
        public const string REPLACE_KINGDOM_CITY = "act.ctk";
        public const string REPLACE_KINGDOM_CITY_BATTLE = "act.ckb";
        public const string RETURN_KINGDOM_CITY_BATTLE = "act.ckr";
        public const string CITY_PHANTOM_ADD = "cty.phn";
        public const string CITY_PHANTOM_REMOVE = "cty.phd";
        public const string ADD_CITY_SKIN = "skn.add";
        public const string UPDATE_CITY_SKIN = "skn.upd";
		#endregion
		#region Constructors

		public CityPlugin( ServerController server )
        {            
            server.AddServerEventListener(CITY_NAME_UPDATE, CityNameUpdateHandler);
            server.AddServerEventListener(CITY_SKIN_UPDATE, CitySkinUpdateHandler);
            server.AddServerEventListener(CITY_POSITION_UPDATE, CityPositionUpdateHandler);
            server.AddServerEventListener(CITY_RESOURCE_UPDATE, CityResourceUpdateHandler);
            server.AddServerEventListener(CITY_RESOURCE_ANIMATED_CHANGE, CityResourceAnimatedChangeHandler);
            server.AddServerEventListener(CITY_GOLD_ANIMATED_CHANGE, CityGoldAnimatedChangeHandler);
            server.AddServerEventListener(POPULATION_UPDATE, PopulationUpdateHandler);

            // The add and update skin pushes both go to one handler, which decides from the
            // payload whether to refresh the current skin or replace it.
            server.AddServerEventListener(ADD_CITY_SKIN, UpdateCitySkinHandler);
            server.AddServerEventListener(UPDATE_CITY_SKIN, UpdateCitySkinHandler);

            server.AddServerEventListener(CITY_PHANTOM_ADD, CityPhantomAddHandlerHandler);
            server.AddServerEventListener(CITY_PHANTOM_REMOVE, CityPhantomRemoveHandler);
        }

		#endregion
		#region Methods

        public void Rename(int cityId, string name, bool money)
        {
            SendAndWait(RequestBuilder.Build(SUCCESS_CITY_RENAME).AddParam("cid", cityId).AddParam("n", name).AddParam("m", money ? 1 : 0));
        }

        /// <summary>
        /// Moves the city to map coordinates lx, ly, with the money flag as 1 or 0.
        /// </summary>
        public void ReplaceCity(int cityId, int x, int y, bool money)
        {
            SendAndWait(RequestBuilder.Build(CityPlugin.REPLACE_CITY).AddParam("cid", cityId).AddParam("lx", x).AddParam("ly", y).AddParam("m", money ? 1 : 0));
        }

        /// <summary>
        /// The same move, but into the kingdom given as kid, and with no money flag.
        /// </summary>
        public void ReplaceKingdomCity(int cityId, int x, int y, int kingdomId)
        {
            SendAndWait(RequestBuilder.Build(CityPlugin.REPLACE_KINGDOM_CITY).AddParam("cid", cityId).AddParam("lx", x).AddParam("ly", y).AddParam("kid", kingdomId));
        }

        /// <summary>
        /// Adds the timer id as eid to the kingdom move: (7, 10, 20, 3, 55, true) sends cid=7,
        /// lx=10, ly=20, kid=3, eid=55, m=1.
        /// </summary>
        public void ReplaceKingdomCityBattle(int cityId, int x, int y, int kingdomId, int timerId, bool money)
        {
            SendAndWait(RequestBuilder.Build(CityPlugin.REPLACE_KINGDOM_CITY_BATTLE).AddParam("cid", cityId).AddParam("lx", x).AddParam("ly", y).AddParam("kid", kingdomId).AddParam("eid", timerId).AddParam("m", money ? 1 : 0));
        }

        /// <summary>
        /// Sends no coordinates or kingdom, only the city, the timer id as eid and the money flag.
        /// </summary>
        public void ReturnKingdomCityBattle(int cityId, int timerId, bool money)
        {
            SendAndWait(RequestBuilder.Build(CityPlugin.RETURN_KINGDOM_CITY_BATTLE).AddParam("cid", cityId).AddParam("eid", timerId).AddParam("m", money ? 1 : 0));
        }

	    /// <summary>
	    /// If the city already has a boost skin and the push carries sid 0, the skn node is read as
	    /// a timer update to that skin. In every other case, including sid 0 with no skin yet, a
	    /// new CityBoostSkinData built from skn replaces the old one.
	    /// </summary>
	    private void UpdateCitySkinHandler(SocketEventData data)
	    {
            CityBoostSkinData boostSkinData = CoreBase.Game.User.CurrentCity.BoostSkin;
            int skinId = data.Data["skn"]["sid"].AsInt;

            if(boostSkinData != null && skinId == 0)
            {
                TimerData td = new TimerData(data.Data["skn"], data.ReceiveTime);
                CoreBase.Game.User.CurrentCity.BoostSkin.Update(td);

                // A remaining time below 1 after the update means the skin has run out, so it is
                // cleared to null rather than kept.
                if(td.RemainingTime < 1)
                    CoreBase.Game.User.CurrentCity.BoostSkin = null;
            }
            else
                CoreBase.Game.User.CurrentCity.BoostSkin = new CityBoostSkinData(data.Data["skn"], data.ReceiveTime);

	        if (this.UpdateBoostSkin != null)
	        {
	            this.UpdateBoostSkin();
	        }
	    }

        private void CityGoldAnimatedChangeHandler(SocketEventData data)
        {
            // v is read through GetInt, while a is read as a bool straight from the payload node.
            if (GoldAnimationChanged != null)
                this.GoldAnimationChanged(data.GetInt("v"), data.Data["a"].AsBool);
        }

        private void CityNameUpdateHandler(SocketEventData data)
        {
            if (CityNameChanged != null)
                this.CityNameChanged(data.GetInt("cid"), data.GetString("n"));
        }

        private void CitySkinUpdateHandler(SocketEventData data)
        {
            if (CitySkinChanged != null)
                this.CitySkinChanged(data.GetInt("cid"), data.GetInt("csi"));
        }

        private void CityPositionUpdateHandler(SocketEventData data)
        {
            // The Point is built from x, y and the kingdom id kid, so a position change carries
            // the kingdom along with the coordinates.
            if (this.CityPositionChanged != null)
                this.CityPositionChanged(data.GetInt("cid"), new Point(data.GetInt("x"), data.GetInt("y"), data.GetInt("kid")));
        }

        private void CityResourceUpdateHandler(SocketEventData data)
        {
            if (this.CityResourceChanged != null)
                this.CityResourceChanged(new CityResourceEventData(data));
        }

        private void CityResourceAnimatedChangeHandler(SocketEventData data)
        {
            if (this.CityResourceAnimatedChanged != null)
                this.CityResourceAnimatedChanged(new CityResourceAnimatedEventData(data));
        }

        private void PopulationUpdateHandler(SocketEventData data)
        {
            // Only the ppl sub-node goes to PopulationData; the city id comes from the top level
            // of the push.
            if (this.PopulationChanged != null)
                this.PopulationChanged(data.GetInt("cid"), new PopulationData(data.Data["ppl"]));
        }

        private void CityPhantomAddHandlerHandler(SocketEventData data)
        {
            if (this.CityPhantomChanged != null)
                this.CityPhantomChanged(new CityPhantomData(data.Data));
        }

        private void CityPhantomRemoveHandler(SocketEventData data)
        {
            if (this.CityPhantomChanged != null)
                this.CityPhantomChanged(null);
        }
		#endregion
		#region Sub types

        public delegate void PopulationHandler(int id, PopulationData data);
		
		#endregion
	}
}
