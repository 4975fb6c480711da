/*
 * Connects the building feature to the server socket. The public methods build requests named by
 * "act." codes and pass them to SendAndWait. Pushes about buildings, the build queue and the
 * destroy queue come back as events. The constructor wires each push code to a private handler.
 * Each handler wraps the raw SocketEventData in a BuildingEventData and raises one event, with an
 * UpdateTypes value picked by the code's suffix: add, upd and del map to Add, Update and Remove.
 * No state is kept between calls, so every method works only from its arguments or the pushed
 * payload.
 */
using Braredex.Vikings.Server.API;
using Data;

namespace Server
{
    public class BuildingPlugin : BasePlugin
    {
		#region Types

        /// <summary>
        /// Raised for the bld.* pushes about buildings themselves; subscribers tell additions,
        /// updates and removals apart only by the UpdateTypes argument.
        /// </summary>
        public event UpdateHandler<BuildingEventData> Changed;
        /// <summary>
        /// Same three-way pattern, raised for the blq.* pushes.
        /// </summary>
        public event UpdateHandler<BuildingEventData> QueueChanged;
        /// <summary>
        /// Same three-way pattern, raised for the drq.* pushes.
        /// </summary>
        public event UpdateHandler<BuildingEventData> DestroyChanged;
        /// <summary>
        /// Raised only with UpdateTypes.Update, when the server pushes act.bds, the same code
        /// SpeedUp sends as its request name.
        /// </summary>
        public event UpdateHandler<BuildingEventData> SuccessSpeedUp;

		#endregion
		#region Constants

        /// <summary>
        /// Push codes the constructor subscribes to; within each group the three-letter suffix
        /// picks the UpdateTypes passed to the event.
        /// </summary>
        public const string BUILDING_ADD = "bld.add";
        public const string BUILDING_UPDATE = "bld.upd";
        public const string BUILDING_DELETE = "bld.del";

        public const string BUILDING_ADD_QUEUE = "blq.add";
        public const string BUILDING_UPDATE_QUEUE = "blq.upd";
        public const string BUILDING_DELETE_QUEUE = "blq.del";

        public const string BUILDING_DESTROY_ADD = "drq.add";
        public const string BUILDING_DESTROY_UPDATE = "drq.upd";
        public const string BUILDING_DESTROY_DELETE = "drq.del";

        /// <summary>
        /// Request codes for the destroy queue; finishing a destroy uses act.dcp
        /// (BUILDING_SUCCESS_COMPLETE_DELETE below), not one of these.
        /// </summary>
        public const string BUILDING_DESTROY_CANCEL = "act.dsc";
        public const string BUILDING_DESTROY_SPEED_UP = "act.dss";

        /// <summary>
        /// Request names used by the public methods; of these, only act.bds is also registered as
        /// an incoming push.
        /// </summary>
        public const string BUILDING_SUCCESS_ADD = "act.bda";
        public const string BUILDING_SUCCESS_UPGRADE = "act.bdu";
        public const string BUILDING_SUCCESS_DELETE = "act.bdd";
        public const string BUILDING_SUCCESS_MOVE = "act.bdm";
        public const string BUILDING_SUCCESS_SPEED_UP = "act.bds";
        public const string BUILDING_SUCCESS_CANCEL = "act.bdn";
        public const string BUILDING_SUCCESS_CHANGE = "act.bmr";
        public const string BUILDING_SUCCESS_COMPLETE = "act.bdc";
        public const string BUILDING_SUCCESS_COMPLETE_DELETE = "act.dcp";

		#endregion
		#region Constructors
		
        /// <summary>
        /// Listeners are registered here, so pushes reach this plugin's events only once it has
        /// been built with the server controller.
        /// </summary>
        public BuildingPlugin( ServerController server )
        {				            
            server.AddServerEventListener( BUILDING_ADD, BuildingAddHandler );
            server.AddServerEventListener( BUILDING_UPDATE, BuildingUpdateHandler );
            server.AddServerEventListener( BUILDING_DELETE, BuildingDeleteHandler );

            server.AddServerEventListener( BUILDING_ADD_QUEUE, BuildingAddQueueHandler );
            server.AddServerEventListener( BUILDING_UPDATE_QUEUE, BuildingUpdateQueueHandler );
            server.AddServerEventListener( BUILDING_DELETE_QUEUE, BuildingDeleteQueueHandler );

            server.AddServerEventListener( BUILDING_DESTROY_ADD, BuildingDestroyAddHandler );
            server.AddServerEventListener( BUILDING_DESTROY_UPDATE, BuildingDestroyUpdateHandler );
            server.AddServerEventListener( BUILDING_DESTROY_DELETE, BuildingDestroyDeleteHandler );

            server.AddServerEventListener(BUILDING_SUCCESS_SPEED_UP, BuildingSuccessSpeedUpHandler);
        }
		
		#endregion
		#region Methods

		/// <summary>
		/// The ObtainType enum is sent as its integer value under oid, next to the city (cid),
		/// building id (bid), placement (pid) and rotation (r).
		/// </summary>
		public void Build( int cityId, int id, int placementId, int rotation, Braredex.Vikings.Server.API.Dictionary.ObtainType obtains )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_SUCCESS_ADD ).AddParam( "cid", cityId ).AddParam( "bid", id ).AddParam( "pid", placementId ).AddParam("oid", (int)obtains).AddParam("r", rotation));
		}

        /// <summary>
        /// Upgrade names the existing building by its string key (bkk), not by the numeric id that
        /// Build uses.
        /// </summary>
        public void Upgrade(int cityId, string key, Braredex.Vikings.Server.API.Dictionary.ObtainType obtains)
		{
		    SendAndWait(RequestBuilder.Build(BUILDING_SUCCESS_UPGRADE).AddParam("cid", cityId).AddParam("bkk", key).AddParam("oid", (int)obtains));
		}


        /// <summary>
        /// Both flags go as lower-case text, so true becomes "true" and false becomes "false",
        /// while SpeedUp encodes its money flag as 1 or 0.
        /// </summary>
        public void Delete(int cityId, string key, bool useItem, bool useMoney)
        {
            SendAndWait(RequestBuilder.Build(BUILDING_SUCCESS_DELETE).AddParam("cid", cityId).AddParam("bkk", key).AddParam("it", useItem.ToString().ToLowerInvariant()).AddParam("m", useMoney.ToString().ToLowerInvariant()));
        }

		public void Cancel( int cityId, string queueKey )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_SUCCESS_CANCEL ).AddParam( "cid", cityId ).AddParam( "ckk", queueKey ) );
		}

		/// <summary>
		/// For example, SpeedUp(5, "q1", 3, false, 2) sends cid=5, ckk=q1, iid=3, m=0, c=2.
		/// </summary>
		public void SpeedUp( int cityId, string queueKey, int item, bool money, int count )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_SUCCESS_SPEED_UP ).AddParam( "cid", cityId ).AddParam( "ckk", queueKey ).AddParam( "iid", item ).AddParam( "m", (money ? 1 : 0) )
				.AddParam( "c", count ));
		}
		
		public void Complete( int cityId, string queueKey )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_SUCCESS_COMPLETE ).AddParam( "cid", cityId ).AddParam( "ckk", queueKey ) );
		}
	
		/// <summary>
		/// The destroy requests name the entry by a destroy key sent as dkk, where the build-queue
		/// requests use ckk.
		/// </summary>
		public void DestroyCancel( int cityId, string destroyKey )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_DESTROY_CANCEL ).AddParam( "cid", cityId ).AddParam( "dkk", destroyKey ) );
		}

		public void DestroySpeedUp( int cityId, string destroyKey, int item, bool money, int count )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_DESTROY_SPEED_UP ).AddParam( "cid", cityId ).AddParam( "dkk", destroyKey ).AddParam( "iid", item ).AddParam( "m", (money ? 1 : 0) )
				.AddParam( "c", count ));
		}
		
		public void DestroyComplete( int cityId, string destroyKey )
		{
			SendAndWait( RequestBuilder.Build( BUILDING_SUCCESS_COMPLETE_DELETE ).AddParam( "cid", cityId ).AddParam( "dkk", destroyKey ) );
		}

    	/// <summary>
    	/// The null check skips both the event call and the BuildingEventData allocation when
    	/// nobody is subscribed; every handler below follows this pattern.
    	/// </summary>
    	private void BuildingSuccessSpeedUpHandler(SocketEventData data)
	    {
	        if (this.SuccessSpeedUp != null) 
            {
	            this.SuccessSpeedUp(UpdateTypes.Update, new BuildingEventData(data));
	        }
	    }

        /// <summary>
        /// bld.add, bld.upd and bld.del all feed the single Changed event and differ only in the
        /// UpdateTypes value they pass.
        /// </summary>
        private void BuildingAddHandler(SocketEventData data)
        {
            if (Changed != null)
            {
                this.Changed(UpdateTypes.Add, new BuildingEventData(data));
            }
        }

        private void BuildingUpdateHandler(SocketEventData data)
        {
            if (this.Changed != null)
            {
                this.Changed(UpdateTypes.Update, new BuildingEventData(data));
            }
        }

        private void BuildingDeleteHandler(SocketEventData data)
        {
            if (this.Changed != null)
            {
                this.Changed(UpdateTypes.Remove, new BuildingEventData(data));
            }
        }

        private void BuildingAddQueueHandler(SocketEventData data)
        {
            if (QueueChanged != null)
            {
                this.QueueChanged(UpdateTypes.Add, new BuildingEventData(data));
            }
        }

        private void BuildingUpdateQueueHandler(SocketEventData data)
        {
            if (this.QueueChanged != null)
            {
                this.QueueChanged(UpdateTypes.Update, new BuildingEventData(data));
            }
        }

        private void BuildingDeleteQueueHandler(SocketEventData data)
        {
            if (this.QueueChanged != null)
            {
                this.QueueChanged(UpdateTypes.Remove, new BuildingEventData(data));
            }
        }

        private void BuildingDestroyAddHandler(SocketEventData data)
        {
            if (DestroyChanged != null)
            {
                this.DestroyChanged(UpdateTypes.Add, new BuildingEventData(data));
            }
        }

        private void BuildingDestroyUpdateHandler(SocketEventData data)
        {
            if (this.DestroyChanged != null)
            {
                this.DestroyChanged(UpdateTypes.Update, new BuildingEventData(data));
            }
        }

        private void BuildingDestroyDeleteHandler(SocketEventData data)
        {
            if (this.DestroyChanged != null)
            {
                this.DestroyChanged(UpdateTypes.Remove, new BuildingEventData(data));
            }
        }

		#endregion

	}
}
