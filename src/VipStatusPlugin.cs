/*
 * Relays VIP status changes from the server as a single Changed event and sends VIP activation
 * requests. The constructor registers add, update and delete handlers with ServerController.
 * ActivateVip sends the "act.vps" action with an id.
 */
using Server;

public class VipStatusPlugin : BasePlugin
{
    #region Constants

    public const string VIP_STATUS_ADD      = "vps.add";
    public const string VIP_STATUS_DELETE   = "vps.del";
    public const string VIP_STATUS_UPDATE   = "vps.upd";
    public const string ADD_VIP_STATUS      = "act.vps"; 

	#endregion Constants

    #region Events

    /// <summary>
    /// Add and update pass a VipStatusEventData built from the whole message. Remove passes null,
    /// so subscribers must handle a null payload.
    /// </summary>
    public event UpdateHandler<VipStatusEventData> Changed;

    #endregion

    public VipStatusPlugin(ServerController server)
    {
        server.AddServerEventListener(VIP_STATUS_ADD, VipStatusAddHandler);
        server.AddServerEventListener(VIP_STATUS_UPDATE, VipStatusUpdateHandler);
        server.AddServerEventListener(VIP_STATUS_DELETE, VipStatusRemoveHandler);
    }

	public void ActivateVip(int id) {
		// The id is the only parameter sent with the activation request.
		SendAndWait(BasePlugin.RequestBuilder.Build(ADD_VIP_STATUS).AddParam("id", id));
	}

	#region Handlers

    private void VipStatusAddHandler(SocketEventData data)
    {
        if (Changed != null)
            Changed(UpdateTypes.Add, new VipStatusEventData(data));    
    }

    private void VipStatusUpdateHandler(SocketEventData data)
    {
        if (Changed != null)
            Changed(UpdateTypes.Update, new VipStatusEventData(data));
    }

    private void VipStatusRemoveHandler(SocketEventData data)
    {
        if (Changed != null)
            Changed(UpdateTypes.Remove, null);
    }

    #endregion
}
