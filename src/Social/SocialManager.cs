/*
 * Link and Restore both go through Start, which records the pending network, callback and mode,
 * signs in to the service and then has SendAccount pass the account to the server. The outcome
 * comes back through the server's Social events rather than as a return value: StateHandler
 * refreshes both linked flags and finishes a pending link once its network shows linked, while
 * UserHandler asks the player to confirm when the server reports another game account. Finish
 * hands the result to the stored callback once and clears the pending network, so only one
 * operation is pending at a time and a new Start replaces the old one's state.
 */
using System;
using System.Collections.Generic;
using Braredex.Vikings.Server.API;

namespace Social
{
	/// <summary>
	/// Links the game account to Facebook or Play Games and restores it from them (abc.*), keeping each
	/// service's linked state (usr.bgu). When the server finds another game account on the service (usr.bui),
	/// the player confirms overwriting or restoring it.
	/// </summary>
	public class SocialManager
	{
		/// <summary>
		/// Raised after every state update from the server, once both IsLinked flags are set.
		/// </summary>
		public event EmptyHandler StateChanged;

		/// <summary>
		/// The network of the operation under way, or null when none; while null, UserHandler
		/// ignores prompts from the server.
		/// </summary>
		private Data.SocialNetwork _pendingSocial;
		private Action<bool> _pendingCallback;
		/// <summary>
		/// Finish leaves this as it was, but StateHandler and UserHandler read it only while
		/// _pendingSocial is set.
		/// </summary>
		private bool _pendingRestore;

		public SocialManager()
		{
			Facebook = new Data.SocialNetwork(BindingService.FaceBook, "Facebook", "Social/facebook");
			PlayGames = new Data.SocialNetwork(BindingService.PlayGames, "Google Play Games", "Social/playgames");
			// Replies to a sent link or restore arrive through these two events.
			CoreBase.Server.Social.StateEvent += StateHandler;
			CoreBase.Server.Social.UserEvent += UserHandler;
		}

		public Data.SocialNetwork Facebook { get; private set; }
		public Data.SocialNetwork PlayGames { get; private set; }

		public bool IsFacebookLinked
		{
			get { return Facebook.IsLinked; }
		}

		public string GetSocialName(BindingService service)
		{
			// Any service other than Play Games, Facebook included, gets Facebook's name.
			return service == PlayGames.Service ? PlayGames.Name : Facebook.Name;
		}

		public void Link(Data.SocialNetwork social, Action<bool> callback)
		{
			Start(social, callback, false);
		}

		public void Restore(Data.SocialNetwork social, Action<bool> callback)
		{
			Start(social, callback, true);
		}

		public void Unlink(Data.SocialNetwork social, Action<bool> callback)
		{
			// The callback gets success at once, without waiting for any reply from the server.
			CoreBase.Server.Social.Unlink(social.Service);
			if (callback != null)
				callback(true);
		}

		/// <summary>
		/// The service's sign-in comes first; its account then goes to the server.
		/// </summary>
		private void Start(Data.SocialNetwork social, Action<bool> callback, bool restore)
		{
			_pendingSocial = social;
			_pendingCallback = callback;
			_pendingRestore = restore;

			// Play Games signs in on every call; Facebook logs in only when no token is stored,
			// and otherwise the account goes straight to the server.
			if (social == PlayGames)
			{
				GoogleAchievementManager.TryToSignIn(PlayGamesSignInHandler);
				return;
			}

			if (string.IsNullOrEmpty(CoreBase.Params.FacebookToken))
			{
				FacebookManager facebook = CoreBase.Game.FacebookManager;
				// UnsubscribeFacebook removes both handlers when either of them fires.
				facebook.FbLoggedIn += FacebookLoggedInHandler;
				facebook.FbNotLoggedIn += FacebookNotLoggedInHandler;
				facebook.Login();
				return;
			}

			SendAccount();
		}

		private void PlayGamesSignInHandler(bool success)
		{
			if (success)
				SendAccount();
			else
				Finish(false);
		}

		private void FacebookLoggedInHandler()
		{
			UnsubscribeFacebook();
			SendAccount();
		}

		private void FacebookNotLoggedInHandler(Facebook.Unity.ILoginResult result)
		{
			UnsubscribeFacebook();
			Finish(false);
		}

		private void UnsubscribeFacebook()
		{
			CoreBase.Game.FacebookManager.FbLoggedIn -= FacebookLoggedInHandler;
			CoreBase.Game.FacebookManager.FbNotLoggedIn -= FacebookNotLoggedInHandler;
		}

		/// <summary>
		/// Facebook's account goes with its id and token; Play Games' is the one signed in on the device.
		/// </summary>
		private void SendAccount()
		{
			var data = new Dictionary<string, string>();
			// For Play Games the server gets an empty dictionary.
			if (_pendingSocial == Facebook)
			{
				data["fid"] = CoreBase.Params.FacebookUID;
				data["fat"] = CoreBase.Params.FacebookToken;
			}

			if (_pendingRestore)
				CoreBase.Server.Social.Restore(_pendingSocial.Service, data);
			else
				CoreBase.Server.Social.Link(_pendingSocial.Service, data);
		}

		private void StateHandler(Data.Social.StateData data)
		{
			Facebook.IsLinked = data.IsFacebook;
			PlayGames.IsLinked = data.IsPlayGames;

			// Only a link finishes here. A restore finishes through the dialog's answers or a
			// failed sign-in.
			if (_pendingSocial != null && !_pendingRestore && _pendingSocial.IsLinked)
				Finish(true);

			if (StateChanged != null)
				StateChanged();
		}

		/// <summary>
		/// Another game account stands on the service: overwrite it (link) or switch to it (restore).
		/// </summary>
		private void UserHandler(Data.Social.UserData user)
		{
			if (_pendingSocial == null)
				return;

			// Copied so the dialog's callbacks keep this network after Finish clears
			// _pendingSocial.
			Data.SocialNetwork social = _pendingSocial;
			var panelData = new PanelData();
			panelData.Set("social", social);
			panelData.Set("user", user);
			// The network's linked flag as it stood when the prompt arrived.
			panelData.Set("isAccountSaved", social.IsLinked);

			Action no = () =>
			{
				// Declining unlinks the service and reports failure, both for a link and for a
				// restore.
				PanelManager.Back();
				CoreBase.Server.Social.Unlink(social.Service);
				Finish(false);
			};
			Action yes;
			if (_pendingRestore)
			{
				yes = () =>
				{
					PanelManager.Back();
					CoreBase.Server.Social.RestoreConfirm(social.Service);
					// The other account's login id is saved into the profile before the game
					// begins again with it.
					CoreBase.Params.LoginId = user.LoginId;
					CoreBase.Game.SaveProfile();
					Finish(true);
					CoreBase.Instance.BeginGame();
				};
			}
			else
			{
				yes = () =>
				{
					PanelManager.Back();
					// Confirming a link does not call Finish. The callback waits until
					// StateHandler sees the network linked.
					CoreBase.Server.Social.LinkConfirm(social.Service);
				};
			}
			panelData.Set("yesCallback", yes);
			panelData.Set("noCallback", no);

			PanelManager.Instance.OpenPanel(_pendingRestore ? typeof(RestoreAccountDialog) : typeof(OverwriteAccountDialog), panelData);
		}

		private void Finish(bool result)
		{
			// Cleared before the callback runs, so a callback that starts another Link or Restore
			// keeps that operation's new state.
			Action<bool> callback = _pendingCallback;
			_pendingSocial = null;
			_pendingCallback = null;
			if (callback != null)
				callback(result);
		}
	}
}
