/// <summary>
/// Subscribes to the server's ACHIEVEMENT_UPDATE event when constructed and raises
/// AchievenentUpdate with an AchievementData built from each event's Data. UpdateAchievement sends
/// an ACHIEVEMENT_SUCCESS request whose "gid" parameter is the given achievement id.
/// </summary>
public class AchievementPlugin : Server.BasePlugin
{
	public event ParameterHandler<AchievementData> AchievenentUpdate;

	public const string ACHIEVEMENT_UPDATE = "ach.upd";
	public const string ACHIEVEMENT_SUCCESS = "act.ach";

	public AchievementPlugin(Server.ServerController server)
	{
		server.AddServerEventListener(ACHIEVEMENT_UPDATE, AchievementUpdateHandler);
	}

	public void UpdateAchievement(string achievement)
	{
		Send(RequestBuilder.Build(ACHIEVEMENT_SUCCESS, null).AddParam("gid", achievement));
	}

	private void AchievementUpdateHandler(Server.SocketEventData data)
	{
		if (AchievenentUpdate != null)
			AchievenentUpdate(new AchievementData(data.Data));
	}
}
