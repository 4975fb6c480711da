using Data;

/// <summary>
/// Asks for a player's statistics (act.stt) and hands the answer (usr.stt) to the screen waiting for it.
/// </summary>
public class EnemyManager : BaseManager
{
	public event ParameterHandler<UserStatistic> StatisticReceived;

	public EnemyManager()
	{
		CoreBase.Server.Enemy.UserStatisticReceivedEvent += StatisticReceivedHandler;
	}

	public void RequestStatistic(int userId)
	{
		CoreBase.Server.Enemy.RequestUserStatistic(userId);
	}

	public void RequestMyStatistics()
	{
		RequestStatistic(User.Id);
	}

	private void StatisticReceivedHandler(UserStatistic data)
	{
		if (StatisticReceived != null)
			StatisticReceived(data);
	}
}
