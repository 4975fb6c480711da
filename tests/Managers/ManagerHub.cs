using System;
using System.Collections.Generic;
using System.Reflection;
using SimpleJson;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's hub as the scene holds it (CoreBase with Parameters, Game and GuiManager), one manager of each
/// kind, and a way to hand the server controller a message as if the socket had received it.
/// </summary>
public static class ManagerHub
{
	private static readonly Dictionary<Type, BaseManager> Managers = new Dictionary<Type, BaseManager>();
	private static Server.ServerController _server;

	public static T Get<T>() where T : BaseManager, new()
	{
		if (CoreBase.Game == null || CoreBase.Server == null || CoreBase.Server != _server)
		{
			var core = new GameObject("Core");
			core.AddComponent<Parameters>();
			core.AddComponent<Game>();
			core.AddComponent<GuiManagerMobile>();
			core.AddComponent<CoreBase>();
			_server = CoreBase.Server;
			Managers.Clear();
		}

		BaseManager manager;
		if (!Managers.TryGetValue(typeof(T), out manager))
		{
			manager = new T();
			Managers[typeof(T)] = manager;
		}
		return (T)manager;
	}

	/// <summary>
	/// A fresh player, as Game.StartGame makes one.
	/// </summary>
	public static User NewUser()
	{
		var user = new User();
		typeof(Game).GetProperty("User").SetValue(CoreBase.Game, user);
		return user;
	}

	public static void Deliver(string json)
	{
		var data = new Server.SocketEventData { Data = JSON.Parse(json.Replace('\'', '"')) };
		typeof(Server.ServerController)
			.GetMethod("ProcessMessageHandler", BindingFlags.NonPublic | BindingFlags.Instance)
			.Invoke(CoreBase.Server, new object[] { new Server.SocketMessageEventArgs(data) });
	}
}
