using System;
using SimpleJson;

/// <summary>
/// Keeps the player's VIP status (vps.*) in User.VipStatusData and its points in User.VipPoints.
/// </summary>
public class VipStatusManager : BaseManager
{
	public event ParameterHandler<VipStatusData> Changed;

	private readonly VipStatusData _none = new VipStatusData(new JSONClass(), DateTime.Now);

	public VipStatusManager()
	{
		CoreBase.Server.VipStatus.Changed += ChangedHandler;
	}

	/// <summary>
	/// The status's timer; a blank one, with no time left, while there is none.
	/// </summary>
	public VipStatusData statusTime
	{
		get { return User != null && User.VipStatusData != null ? User.VipStatusData : _none; }
	}

	private void ChangedHandler(UpdateTypes type, VipStatusEventData data)
	{
		VipStatusData status = data != null ? data.VipStatusData : null;
		if (type == UpdateTypes.Remove || status == null)
		{
			if (User.VipStatusData != null)
				RemoveTimer(User.VipStatusData);
			User.VipStatusData = null;
		}
		else if (User.VipStatusData != null && type == UpdateTypes.Update)
		{
			User.VipStatusData.Update(status);
		}
		else
		{
			if (User.VipStatusData != null)
				RemoveTimer(User.VipStatusData);
			User.VipStatusData = status;
			AddTimer(status);
		}

		if (User.VipStatusData != null)
			User.VipPoints = User.VipStatusData.Points;

		if (Changed != null)
			Changed(User.VipStatusData);
	}
}
