/*
 * Mirrors the user's blacklist from server update events and fetches blacklisted users' details on
 * request, caching them by user id. Only one request can be pending at a time. GetUserInfo stores
 * the callback and asks the server, and UserInfoHandler caches the reply, then clears and invokes
 * the callback.
 */
using System.Collections.Generic;
using Data;
using System;
using UnityEngine;

public class BlacklistManager : BaseManager
{
	public event UpdateHandler<List<int>> BlacklistChanged;

	private Action<UserData> _callBackAction;

	private Dictionary<int, UserData> _cachedUsers = new Dictionary<int, UserData>();

	public BlacklistManager()
	{
		CoreBase.Server.BlackList.BlacklistUpdateEvent += this.UpdateHandler;
		CoreBase.Server.BlackList.BlacklistInfoEvent += UserInfoHandler;
	}

	private void UserInfoHandler(UserData data)
	{
		_cachedUsers.Add(data.Id, data);

		// The field is cleared before the callback runs, so the callback can start a new request
		// without hitting the pending-request check.
		Action<UserData> callBackAction = _callBackAction;
		_callBackAction = null;

		if (callBackAction != null)
			callBackAction(data);
	}

	private void UpdateHandler(UpdateTypes type, BlacklistUserEventData userData)
	{
		List<int> ids = new List<int>();
		foreach (BlacklistUserData user in userData.List)
		{
			switch (type)
			{
				case UpdateTypes.Add:
					CoreBase.Game.User.BlacklistUsers[user.Id] = user;
					break;
				case UpdateTypes.Update:
					if (CoreBase.Game.User.BlacklistUsers.ContainsKey(user.Id))
						CoreBase.Game.User.BlacklistUsers[user.Id].Update(user);
					break;
				case UpdateTypes.Remove:
					if (CoreBase.Game.User.BlacklistUsers.ContainsKey(user.Id))
						CoreBase.Game.User.BlacklistUsers.Remove(user.Id);
					break;
			}
			// Every id in the event is reported, including updates or removals for users that were
			// not in the local list.
			ids.Add(user.Id);
		}

		if (BlacklistChanged != null)
			BlacklistChanged(type, ids);
	}

	public void GetUserInfo(int uid, Action<UserData> callback)
	{
		// Throws while an earlier request is still waiting for its reply. A cached id is answered
		// at once, without a server call.
		if (_callBackAction != null)
		{
			throw new Exception("Userinfo command was already send!");
		}

		if (_cachedUsers.ContainsKey(uid))
		{
			callback(_cachedUsers[uid]);
			return;
		}

		_callBackAction = callback;

		CoreBase.Server.BlackList.LoadBlackuser(uid);
	}
}
