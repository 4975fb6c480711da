/*
 * Abstract profile panel that needs the player's statistics. It passes cached "userStatistic" data
 * straight to FillPanel. Otherwise it subscribes to StatisticReceived, sends a request, and caches
 * and fills once the response arrives.
 */
using UnityEngine;
using Data;
using Braredex.Vikings.Server.API;

public abstract class ProfileContent : BuildingContentControl
{
	protected TabControl _tabControl;

	protected abstract void FillPanel(UserStatistic stats);

	protected ProfileContent(string prefabName = "EmptyControlWithBackground")
		: base(prefabName)
	{}

    public override void Clean()
    {
        base.Clean();
        // Unsubscribes in case the panel is cleaned before the response arrives.
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
    }

    protected override void CreateControls()
    {
        base.CreateControls();
        var stats = Data.Get<UserStatistic>("userStatistic");
        if (stats == null)
        {
            CoreBase.Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
            CoreBase.Game.EnemyManager.RequestMyStatistics();
        }
        else
        {
            FillPanel(stats);
        }
    }

    /// <summary>
    /// Removes itself before filling so only one response is handled.
    /// </summary>
    void EnemyManager_StatisticReceived(UserStatistic stats)
    {
        CoreBase.Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
		Data.Set("userStatistic", stats);
        FillPanel(stats);
    }

}
