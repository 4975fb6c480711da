/*
 * Keeps the current bonus chest registered as a timer and relays the server's bonus events. The
 * login bonus id from DailyLoginBonusAddedHandler is held until WaitingHandler sees the award
 * command succeed. It is then passed to DailyLoginBonusGetted and reset to 0.
 */
using Data;

/// <summary>
/// Keeps the daily bonus chest (lct.add) and hands on its reward (lcp.rew), and the login bonus: offered
/// (dlo.add) until the award is taken (act.dlo succeeds).
/// </summary>
public class DailyBonusManager : BaseManager
{
	public event ParameterHandler<DailyBonusData> DailyBonusUpdated;
	public event ParameterHandler<DailyBonusPresentData> DailyBonusAdded;
	public event ParameterHandler<int> DailyLoginBonusAdded;
	public event ParameterHandler<int> DailyLoginBonusGetted;

	private int _loginBonusId;

	public DailyBonusManager()
	{
		CoreBase.Server.Game.DailyBonusUpdated += DailyBonusUpdatedHandler;
		CoreBase.Server.Game.DailyBonusAdded += DailyBonusAddedHandler;
		CoreBase.Server.Game.DailyLoginBonusAdded += DailyLoginBonusAddedHandler;
		Server.BasePlugin.Waiting += WaitingHandler;
	}

	public DailyBonusData DailyBonus { get; private set; }

	private void DailyBonusUpdatedHandler(DailyBonusData data)
	{
		// The old chest's timer is removed before it is replaced, so only one chest timer stays
		// registered.
		if (DailyBonus != null)
			RemoveTimer(DailyBonus);
		DailyBonus = data;
		AddTimer(data);

		if (DailyBonusUpdated != null)
			DailyBonusUpdated(data);
	}

	private void DailyBonusAddedHandler(DailyBonusPresentData data)
	{
		if (DailyBonusAdded != null)
			DailyBonusAdded(data);
	}

	private void DailyLoginBonusAddedHandler(int bonusId)
	{
		_loginBonusId = bonusId;
		if (DailyLoginBonusAdded != null)
			DailyLoginBonusAdded(bonusId);
	}

	private void WaitingHandler(string command, CommandWaitingType type, int error)
	{
		// Waiting reports every command and outcome; only a successful award command counts here.
		if (command != Server.GamePlugin.DAILY_LOGIN_BONUS_GET_AWARD || type != CommandWaitingType.Success)
			return;

		if (DailyLoginBonusGetted != null)
			DailyLoginBonusGetted(_loginBonusId);
		_loginBonusId = 0;
	}
}
