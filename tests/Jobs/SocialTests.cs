/*
 * Checks the linked-account screens. These cover the Link panel's service cards, linking a
 * Facebook account after the overwrite is confirmed or cancelled, and restoring an account saved
 * on Facebook. They also cover Play Games sign-in failing and the sign-in ask that an achievement
 * raises. Seeds set the services' link flags (fb, gp) and the accounts saved on a service. Opened
 * tells that a panel is shown and settled; OpenLink reaches a service's card through SOCIALS and
 * its first action. Tests that set the Facebook uid and token in CoreBase.Params save them first
 * and put them back in finally.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Social;
using UnityEngine;
using Xunit;

// Linked accounts and sign-in services.
[Collection("Engine")]
public class SocialTests
{
	private static bool Opened<T>() where T : DynamicPanel
	{
		// True when a panel of type T exists and no panel is still opening.
		return GameRun.Panel<T>() != null && !PanelManager.Instance.IsPanelOpening;
	}

	/// <summary>Main menu SOCIALS, then Link: the card of the service.</summary>
	private static SocialItem OpenLink(Data.SocialNetwork social)
	{
		// An open Link panel is reused, so two cards can be fetched one after the other.
		if (GameRun.Panel<LinkPanel>() == null)
		{
			PanelManager.OpenSocialPanel();
			Assert.True(GameRun.RunUntil(Opened<SocialPanel>));
			GameRun.Panel<SocialPanel>().GetChilds<ActionItem>(true).First().Click();
			Assert.True(GameRun.RunUntil(Opened<LinkPanel>));
		}
		// Single throws if the service has no card or more than one.
		return GameRun.Panel<LinkPanel>().GetChilds<SocialItem>(true).Single(i => i.Social == social);
	}

	[Fact]
	public void LinkShowsTheServicesAndAFacebookNotLoggedInLeavesThePanelAsItWas()
	{
		// fb 0 and gp 1 mean Facebook is not linked and Play Games is. The cards reflect this:
		// Facebook has an enabled Link button, while Play Games is active with its button off.
		using (var server = GameRun.StartInCity(GameRun.State(@"""social"": {""fb"": 0, ""gp"": 1}")))
		{
			SocialItem facebook = OpenLink(CoreBase.Game.SocialManager.Facebook);
			SocialItem playGames = OpenLink(CoreBase.Game.SocialManager.PlayGames);
			Assert.True(facebook.ButtonEnabled);
			Assert.False(facebook.Active);
			Assert.Equal(Language.GameAccountConnection_Dialog.LinkBtn, facebook.ButtonText);
			Assert.False(playGames.ButtonEnabled);
			Assert.True(playGames.Active);

			// Without a Facebook login the click changes nothing, and no abc command goes out.
			facebook.Click();
			GameRun.Wait(0.5);
			Assert.IsType<LinkPanel>(PanelManager.Instance.ActivePanel);
			Assert.True(facebook.ButtonEnabled);
			Assert.False(facebook.Active);
			Assert.False(CoreBase.Game.SocialManager.IsFacebookLinked);
			Assert.DoesNotContain(server.Received, e => e.StartsWith("abc."));
		}
	}

	[Fact]
	public void AnAchievementWhileNotSignedInAsksToSignInOnce()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			PlayerPrefs.SetString("askToConnectGoogle", string.Empty);
			// An achievement update pushed while the player is not signed in opens the ask.
			server.Push("ach.upd", new JsonObject { ["gid"] = "CgkIgOKf9YIEEAIQAQ", ["ss"] = 100 });
			Assert.True(GameRun.RunUntil(Opened<AchievementUnlockedButNotSigned>));
			// Connect: the sign-in fails, which is told.
			GameRun.Find<AlertContentElements>().YesClick();
			// Confirming tries to sign in, and the failure opens GoogleSignInProblem.
			Assert.True(GameRun.RunUntil(Opened<GoogleSignInProblem>));
			PanelManager.Back();

			server.Push("ach.upd", new JsonObject { ["gid"] = "CgkIgOKf9YIEEAIQAg", ["ss"] = 100 });
			// A second achievement after the ask has been shown opens nothing.
			GameRun.Wait(0.5);
			Assert.Null(PanelManager.Instance.ActivePanel);
		}
	}

	[Fact]
	public void ASavedFacebookAccountLinksAfterTheOverwriteIsConfirmed()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""social"": {""fb"": 0, ""gp"": 0},
			""socialAccounts"": {""fb"": {""n"": ""Bjorn"", ""cl"": 7, ""p"": 900, ""kid"": 2, ""lid"": ""l2""}}")))
		{
			string uid = CoreBase.Params.FacebookUID, token = CoreBase.Params.FacebookToken;
			CoreBase.Params.FacebookUID = "f1";
			CoreBase.Params.FacebookToken = "t1";
			var sent = new List<string>();
			// Keeps the abc.bfb commands, which carry the token as fat.
			server.Log += line => { if (line.StartsWith("recv {\"e\":\"abc.bfb\"")) lock (sent) sent.Add(line); };
			try
			{
				OpenLink(CoreBase.Game.SocialManager.Facebook).Click();
				// The account saved on Facebook, Bjorn, is offered for overwrite.
				Assert.True(GameRun.RunUntil(Opened<OverwriteAccountDialog>));
				Assert.Equal("Bjorn", PanelManager.Instance.ActivePanel.Data.Get<Data.Social.UserData>("user").Username);
				lock (sent) Assert.Contains("\"fat\":\"t1\"", sent.Single());

				GameRun.Find<CommonButton>().Click();
				// Confirming links Facebook, sends abc.rba and returns to the Link panel. There
				// the card turns active with its button off.
				Assert.True(GameRun.RunUntil(() => CoreBase.Game.SocialManager.IsFacebookLinked && GameRun.Panel<LinkPanel>() != null));
				SocialItem facebook = OpenLink(CoreBase.Game.SocialManager.Facebook);
				Assert.True(facebook.Active);
				Assert.False(facebook.ButtonEnabled);
				Assert.Contains("abc.rba", server.Received);
			}
			finally
			{
				CoreBase.Params.FacebookUID = uid;
				CoreBase.Params.FacebookToken = token;
			}
		}
	}

	[Fact]
	public void RestoringTheAccountSavedOnFacebookSignsInAsIt()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""socialAccounts"": {""fb"": {""n"": ""Bjorn"", ""cl"": 7, ""lid"": ""l2""}}")))
		{
			string uid = CoreBase.Params.FacebookUID, token = CoreBase.Params.FacebookToken, loginId = CoreBase.Params.LoginId;
			CoreBase.Params.FacebookUID = "f1";
			CoreBase.Params.FacebookToken = "t1";
			var logins = new List<string>();
			server.Log += line => { if (line.StartsWith("recv {\"e\":\"scl.atn\"")) lock (logins) logins.Add(line); };
			try
			{
				PanelManager.OpenSocialPanel();
				Assert.True(GameRun.RunUntil(Opened<SocialPanel>));
				// The last action of SOCIALS opens Restore, whose cards all read Restore.
				GameRun.Panel<SocialPanel>().GetChilds<ActionItem>(true).Last().Click();
				Assert.True(GameRun.RunUntil(Opened<RestorePanel>));
				Assert.All(GameRun.Panel<RestorePanel>().GetChilds<SocialItem>(true), i => Assert.Equal(Language.Common.Restore, i.ButtonText));
				GameRun.Panel<RestorePanel>().GetChilds<SocialItem>(true).Single(i => i.Social == CoreBase.Game.SocialManager.Facebook).Click();
				Assert.True(GameRun.RunUntil(Opened<RestoreAccountDialog>));
				// Choosing Facebook sends abc.rfb and shows the saved account.
				Assert.Contains("abc.rfb", server.Received);

				GameRun.Find<CommonButton>().Click();
				// Confirming restarts the game, which shows as the second usr.atn. The social
				// login carries Bjorn's lid l2.
				Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 2 && CoreBase.Game.IsStarted));
				lock (logins) Assert.Contains("\"lid\":\"l2\"", logins.Single());
			}
			finally
			{
				CoreBase.Params.FacebookUID = uid;
				CoreBase.Params.FacebookToken = token;
				CoreBase.Params.LoginId = loginId;
				// LoginId is restored and saved, so the profile is as it was for later tests.
				CoreBase.Game.SaveProfile();
			}
		}
	}


	[Fact]
	public void PlayGamesCardsTellTheSignInFailedAndSendNothing()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""social"": {""fb"": 0, ""gp"": 0}")))
		{
			// Linking Play Games fails to sign in, and Back returns to the Link panel.
			OpenLink(CoreBase.Game.SocialManager.PlayGames).Click();
			Assert.True(GameRun.RunUntil(Opened<GoogleSignInProblem>));
			PanelManager.Back();
			Assert.True(GameRun.RunUntil(Opened<LinkPanel>));

			PanelManager.OpenSocialPanel();
			Assert.True(GameRun.RunUntil(Opened<SocialPanel>));
			GameRun.Panel<SocialPanel>().GetChilds<ActionItem>(true).Last().Click();
			Assert.True(GameRun.RunUntil(Opened<RestorePanel>));
			GameRun.Panel<RestorePanel>().GetChilds<SocialItem>(true).Single(i => i.Social == CoreBase.Game.SocialManager.PlayGames).Click();
			Assert.True(GameRun.RunUntil(Opened<GoogleSignInProblem>));
			// Neither the link attempt nor the restore attempt sends an abc command.
			Assert.DoesNotContain(server.Received, e => e.StartsWith("abc."));
		}
	}

	[Fact]
	public void CancellingTheOverwriteCancelsTheLinkAndLeavesFacebookUnlinked()
	{
		using (var server = GameRun.StartInCity(GameRun.State(@"""social"": {""fb"": 0, ""gp"": 0},
			""socialAccounts"": {""fb"": {""n"": ""Bjorn"", ""cl"": 7, ""p"": 900, ""kid"": 2, ""lid"": ""l2""}}")))
		{
			string uid = CoreBase.Params.FacebookUID, token = CoreBase.Params.FacebookToken;
			CoreBase.Params.FacebookUID = "f1";
			CoreBase.Params.FacebookToken = "t1";
			try
			{
				OpenLink(CoreBase.Game.SocialManager.Facebook).Click();
				Assert.True(GameRun.RunUntil(Opened<OverwriteAccountDialog>));
				// The account found on Facebook, then this one.
				AccountInfo[] accounts = GameRun.Panel<OverwriteAccountDialog>().GetChilds<AccountInfo>(true).ToArray();
				// Bjorn comes first, then the current player Ragnar.
				Assert.Equal(new[] { "Bjorn", "Ragnar" }, accounts.Select(a => a.Username));
				// Power 900 and castle 7 appear between ] and [ in their formatted values.
				Assert.Contains("]900[", accounts[0].PowerValue);
				Assert.Contains("]7[", accounts[0].CastleValue);

				// The last button cancels: abc.uba is sent, abc.rba never is, and Facebook stays
				// unlinked.
				GameRun.Panel<OverwriteAccountDialog>().GetChilds<CommonButton>(true).Last().Click();
				Assert.True(GameRun.RunUntil(() => server.Received.Contains("abc.uba") && Opened<LinkPanel>()));
				Assert.False(CoreBase.Game.SocialManager.IsFacebookLinked);
				Assert.False(OpenLink(CoreBase.Game.SocialManager.Facebook).Active);
				Assert.DoesNotContain("abc.rba", server.Received);
			}
			finally
			{
				CoreBase.Params.FacebookUID = uid;
				CoreBase.Params.FacebookToken = token;
			}
		}
	}
}
