/*
 * Checks the settings panel. The music, effects and notification switches must survive a restart,
 * a chosen language must restart the game in that language, and the notifications, About, How to
 * Play and Help panels must open. InCity tells when a restart has brought the game back to a city
 * with no load screen or connection error. OpenSettings opens the panel and returns its control.
 * Get and Call reach controls' members by name through reflection. Static settings that a test
 * changes are put back in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Settings, language and help.
[Collection("Engine")]
public class SettingsTests
{
	private static bool InCity()
	{
		// Every part must hold: the game started, a city shown, the load screen gone, and no
		// connection error dialog.
		return CoreBase.Game.IsStarted && CityView_v2.Instance != null && CityView_v2.Instance.CurrentCityId != 0
			&& !Ngui.gui.LoadScreenPanel.Visible && !ConnectionErrorDialog.IsExist;
	}

	private static SettingsControl OpenSettings()
	{
		PanelManager.ShowSettings();
		Assert.True(GameRun.RunUntil(() => GameRun.Panel<SettingsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
		return GameRun.Find<SettingsControl>();
	}

	// The controls of the language list are internal: their bound members are reached by name, as the binding does.
	private static T Get<T>(DynamicControl control, string property)
	{
		// Non-public members are included. A wrong name makes GetProperty return null and the call
		// throw NullReferenceException; a wrong T throws InvalidCastException.
		return (T)control.GetType().GetProperty(property, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(control);
	}

	private static void Call(DynamicControl control, string method)
	{
		// Invoke passes no arguments, so only parameterless methods fit.
		control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(control, null);
	}

	[Fact]
	public void SwitchesAreKeptAcrossARestart()
	{
		using (var server = GameRun.StartInCity(GameRun.State()))
		{
			SettingsControl settings = OpenSettings();
			Assert.Equal(SoundManager.IsMusicOn, settings.IsMusicOn);
			Assert.Equal(CityView_v2.Instance.ShowEffects, settings.IsEffectsOn);
			// The original values, put back in finally because these settings outlive the test.
			bool music = settings.IsMusicOn, effects = settings.IsEffectsOn;
			try
			{
				settings.ClickMusic(!music);
				settings.ClickEffects(!effects);
				// Stored as 1 for on and 0 for off, so toggling from on stores 0.
				Assert.Equal(music ? 0 : 1, PlayerPrefs.GetInt("Vikings.IsMusic"));
				Assert.Equal(effects ? 0 : 1, PlayerPrefs.GetInt("Vikings.CityEffects"));
				// The push notifications' first switch (events in town) off.
				settings.ChangeNotificationsButtonClick();
				Assert.True(GameRun.RunUntil(() => GameRun.Panel<PushNotificationSettingsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
				GameRun.Find<PushNotificationSettingsItem>().ClickSwitch(false);

				// BeginGame restarts the game, and a second usr.atn login shows the restart has
				// finished.
				CoreBase.Instance.BeginGame();
				Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 2 && InCity()));
				settings = OpenSettings();
				Assert.Equal(!music, settings.IsMusicOn);
				Assert.Equal(!effects, settings.IsEffectsOn);
				settings.ChangeNotificationsButtonClick();
				Assert.True(GameRun.RunUntil(() => GameRun.Panel<PushNotificationSettingsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
				// After the restart the first switch is still off and the second still on.
				Assert.Equal(new[] { false, true }, GameRun.Panel<PushNotificationSettingsPanel>().GetChilds<PushNotificationSettingsItem>(true).Select(i => i.Switched));
			}
			finally
			{
				SoundManager.IsMusicOn = music;
				CityView_v2.Instance.ShowEffects = effects;
				PushNotificationManager.IsCityEventsOn = true;
			}
		}
	}

	[Fact]
	public void ChoosingALanguageShowsTheApplyDialogInItAndRestartsInIt()
	{
		string english = LanguageInitializer.currentLang;
		string file = Path.Combine(Host.ResourcesFolder, "language_de.json");
		// Writes a German language file that copies the English one, putting de before every value
		// that begins with id. German texts can then be told apart by that prefix.
		File.WriteAllText(file, File.ReadAllText(Path.Combine(Host.ResourcesFolder, "language.json")).Replace("\":\"id", "\":\"de id"));
		var logins = new List<string>();
		try
		{
			using (var server = GameRun.StartInCity(GameRun.State()))
			{
				// Keeps only the login commands, so their loc can be read afterwards.
				server.Log += line => { if (line.StartsWith("recv {\"e\":\"usr.atn\"")) lock (logins) logins.Add(line); };
				OpenSettings().ChangeLanguageClick();
				Assert.True(GameRun.RunUntil(() => GameRun.Panel<Veltelix.LanguageListDialog>() != null && !PanelManager.Instance.IsPanelOpening));
				DynamicControl[] tiles = GameRun.Panel<Veltelix.LanguageListDialog>().GetChilds<DynamicControl>(true).Where(c => c.GetType().Name == "LanguageListItem").ToArray();
				// The tiles list every known language in order, and only the current one is
				// selected.
				Assert.Equal(Parameters.KnownLanguages, tiles.Select(t => Get<string>(t, "Language")));
				Assert.Equal(new[] { english }, tiles.Where(t => Get<bool>(t, "Selected")).Select(t => Get<string>(t, "Language")));

				Call(tiles.First(t => Get<string>(t, "Language") == english), "ClickTile");
				GameRun.Wait(0.3);
				// Choosing the current language keeps the list open.
				Assert.IsType<Veltelix.LanguageListDialog>(PanelManager.Instance.ActivePanel);

				Call(tiles.First(t => Get<string>(t, "Language") == "de"), "ClickTile");
				Assert.True(GameRun.RunUntil(() => GameRun.Panel<Dialogs.LanguageApplyDialog>() != null));
				DynamicControl apply = GameRun.Panel<Dialogs.LanguageApplyDialog>().GetChilds<DynamicControl>(true).Single(c => c.GetType().Name == "LanguageApplyContent");
				Assert.Equal("de " + Language.Settings_Dialog.ChangeLanguage_WinName, PanelManager.Instance.ActivePanel.Data.Get<string>("caption"));
				// The apply dialog is already in German, before any restart.
				Assert.Equal("de " + Language.Common.Restart, Get<string>(apply, "ApplyButtonLabel"));

				Call(apply, "ClickApply");
				// Applying restarts the game, which shows as the second login.
				Assert.True(GameRun.RunUntil(() => server.Received.Count(e => e == "usr.atn") == 2 && InCity()));
				Assert.Equal("de", LanguageInitializer.currentLang);
				Assert.StartsWith("de ", Language.Settings_Dialog.ChangeLanguage_WinName);
				// The new login carries loc de.
				lock (logins) Assert.Contains("\"loc\":\"de\"", logins.Single());
			}
		}
		finally
		{
			// Removes the file and switches back to the original language for later tests.
			File.Delete(file);
			LanguageInitializer.ChangeLanguage(english);
		}
	}

	[Fact]
	public void NotificationsAboutHowToPlayAndHelpOpenFromTheMenu()
	{
		using (GameRun.StartInCity(GameRun.State()))
		{
			OpenSettings().ChangeNotificationsButtonClick();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<PushNotificationSettingsPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			PanelManager.OpenAboutGame();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<AboutGamePanel>() != null && !PanelManager.Instance.IsPanelOpening));
			// About shows the version; How to Play then opens at the first city-map hint.
			Assert.Equal(CoreBase.Params.VersionValue, GameRun.Find<SimpleTextBlock>().Label.text);
			PanelManager.OpenHowToPlayDialog();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<HowToPlayPanel>() != null && !PanelManager.Instance.IsPanelOpening));
			Assert.Equal(Language.Hints.Hints_MapCity[0].Value, GameRun.Find<SimpleTextBlock>().Label.text);
			PanelManager.OpenHelpDialog();
			Assert.True(GameRun.RunUntil(() => GameRun.Panel<HelpPanel>() != null));
			// Help offers two buttons, Help and Ask Question, in that order.
			Assert.Equal(new[] { Language.Common.Help, Language.Common.AskQuestion }, GameRun.Panel<HelpPanel>().GetChilds<CommonButton>(true).Select(b => b.Text));
		}
	}

}
