/*
 * Base for managers. It gives static shortcuts to the game, its dictionary and the user, and holds
 * one static timer queue that every subclass shares. Subclasses register TimerData through
 * AddTimer. The coroutine started by StartUpdatedQueueCoroutine scans the queue each frame once
 * the game has started and raises TimerDone for each timer whose remaining time has reached zero.
 */
using System.Collections.Generic;
using DictionaryInfo;
using Data;
using System.Collections;
using UnityEngine;

public abstract class BaseManager
{
	protected BaseManager()
	{
	}

	public static Game Game
	{
		get { return CoreBase.Game; }
	}

	public static Dictionary Dictionary
	{
		get { return Game.Dictionary; }
	}

	public static User User
	{
		get { return Game.User; }
	}

	#region City

	public static CityData GetCity(int cityId)
	{
		return User.GetCity(cityId);
	}

	#endregion

	#region Queue

	/// <summary>
	/// Records the frame of the last scan, so the queue is scanned at most once per frame even when
	/// UpdateTime is also called.
	/// </summary>
	private static int _timerFrame;
	protected static ParameterHandler<TimerData> TimerDone;

	public void StartUpdatedQueueCoroutine()
	{
		CoreBase.Game.StartCoroutine(UpdateQueueCoroutine());
		CoreBase.Game.GameStopped += GameStoppedHandler;
	}

	private IEnumerator UpdateQueueCoroutine()
	{
		while (true)
		{
			yield return null;

			if (User == null || User.Cities == null || !CoreBase.Game.IsStarted)
			{
				yield return new WaitForSeconds(1);
				continue;
			}
			UpdateQueue();
		}
	}

	protected static bool UpdateQueue()
	{
		if (_timerFrame == Time.frameCount)
			return false;
		_timerFrame = Time.frameCount;
		bool updated = false;
		// Iterates backwards so a TimerDone handler can remove the current timer without another
		// timer being skipped.
		for (int i = _timersData.Count - 1; i >= 0; i--)
		{
			TimerData data = _timersData[i];
			// A Time of zero counts as no timer. Fired makes each timer raise TimerDone only once.
			if (data.Time == 0)
				continue;
			if (data.Fired)
				continue;
			if (data.RemainingTime > 0)
				continue;

			data.Fired = true;
			if (TimerDone != null)
				TimerDone(data);
			updated = true;
		}
		if (!updated)
			return false;

		// Any pass that fired at least one timer passes RequestChanges to Helper.Wait with a 0.2
		// value.
		Helper.Wait(0.2f, CoreBase.Server.Game.RequestChanges, "RequestChanged");
		return true;
	}


	public static bool UpdateTime()
	{
		return UpdateQueue();
	}

	#region Data

	static readonly List<TimerData> _timersData = new List<TimerData>();

	protected static void AddTimer(TimerData data)
	{
		// A timer that is already queued is logged and not added a second time.
		if (_timersData.Contains(data))
		{
			CoreBase.LogWarning("Same time already added: {0}", data);
			return;
		}
		_timersData.Add(data);
	}

	protected static void RemoveTimer(TimerData data)
	{
		_timersData.Remove(data);
	}

	private void GameStoppedHandler()
	{
		_timersData.Clear();
	}

	#endregion

	#endregion
}
