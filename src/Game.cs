/*
 * Runs the client session: it builds the manager objects, subscribes to socket and server events,
 * loads or creates the local login profile, then connects to a balancer server, logs in, drops
 * that link on purpose and connects to the game server named in the login reply. InitStage1 must
 * run before InitStage2, and both before StartGame, because later steps use the managers and
 * handlers set up earlier. The two disconnect-action fields are the shared state that decides
 * whether a dropped socket is ignored, reported as an error, or (for the balancer) used to start
 * the game connection. Pause, focus and quit callbacks keep the link alive with pings, schedule
 * local notifications, and restart the session when it cannot be resumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BundleCaching;
using Data;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;
using SimpleJson;

public class Game : MonoBehaviour
{
	#region Constants

	/// <summary>
	/// Skip ignores the disconnect event, Normal reports it through ConnectionError, and Connect is
	/// acted on only by BalancerDisconnectedHandler, which then starts the game-server connection.
	/// GameDisconnectedHandler ignores only Skip, so Connect is reported there like Normal.
	/// </summary>
	private enum ServerDisconnectAction
	{
		Skip,
		Normal,
		Connect
	}
	
	#endregion

	#region Delegate

	public event EmptyHandler GameStarted;
	public event EmptyHandler GameStopped;

	public event ParameterHandler<bool> ApplicationFocus;

	#endregion
	
	#region Fields

	/// <summary>
	/// Set to Skip while disconnects are expected, Normal after a successful balancer connect, and
	/// Connect after login so the deliberate balancer drop leads to the game connection.
	/// </summary>
	private ServerDisconnectAction _balancerDisconnectAction = ServerDisconnectAction.Normal;
	/// <summary>
	/// Set to Skip around deliberate game disconnects and pauses, and to Normal once a game connect
	/// is attempted or the post-resume watch ends.
	/// </summary>
	private ServerDisconnectAction _gameDisconnectAction = ServerDisconnectAction.Normal;

	/// <summary>
	/// Recorded when the app pauses; on resume it gives the time spent away, and the background
	/// ping job uses it to stop after MaxPauseTime.
	/// </summary>
	private DateTime _pauseTime;
	/// <summary>
	/// Volatile because the background ping job reads it on another thread while OnApplicationPause
	/// writes it on the main thread.
	/// </summary>
	private volatile bool _paused = false;
	/// <summary>
	/// Counts pings sent by the background job during one pause; reset on each pause and only
	/// logged.
	/// </summary>
	private volatile int _pingCount = 0;

	/// <summary>
	/// User-warning codes that ErrorHandler logs but does not show in a dialog, in addition to its
	/// fixed list.
	/// </summary>
	public List<int> WarningsToIgnore = new List<int>();

	/// <summary>
	/// Non-null while the ping coroutine is running; StartPingCoroutine uses it to avoid starting a
	/// second copy.
	/// </summary>
	private IEnumerator _pingCoroutine;

	/// <summary>
	/// Kept so SilentDisconnect can stop a retry loop still in progress; the coroutine clears it
	/// itself when it finishes.
	/// </summary>
	private IEnumerator _balancerConnectCoroutine;
	/// <summary>
	/// Kept so SilentDisconnect can cancel the one-second wait before the game connect; cleared
	/// when the wait ends.
	/// </summary>
	private IEnumerator _connectoToGameDelayCoroutine;

	/// <summary>
	/// Last server time in seconds and the local clock reading when it arrived; ServerTime
	/// extrapolates from this pair.
	/// </summary>
	private double _serverTime = 0;
	private DateTime _localDateTime;
	
	#endregion

	#region Properties

	/// <summary>
	/// Adds the local time elapsed since the last server time to that value. Example: server sends
	/// 1000 at local 12:00:00, a read at 12:00:05 returns 1005. Before any server time arrives,
	/// _localDateTime is DateTime's default, so the elapsed part is measured from that default.
	/// </summary>
	public double ServerTime
	{
		get
		{
			TimeSpan difference = DateTime.Now - _localDateTime;
			return _serverTime + difference.TotalSeconds;
		}
	}

	/// <summary>
	/// False during InitStage2; set true at its end, or by SignInSuccess when a Google sign-in was
	/// started.
	/// </summary>
	public bool IsReady { get; private set; }
	/// <summary>
	/// True only between the server's game-started event and the next stop or restart.
	/// </summary>
	public bool IsStarted { get; private set; }
	public string SessionId { get; private set; }
	public int SessionsCount { get; private set; }
	public Point StudyLocationPoint { get; private set; }
	public BalancerLoginData BalancerData { get; private set; }
	public User User { get; private set; }
	public AllianceManager AllianceManager { get; private set; }
	public UserManager UserManager { get; private set; }
	public CityManager CityManager { get; private set; }
	public ChatManager ChatManager { get; private set; }
	public MailManager MailManager { get; private set; }
	public ContactsManager ContactsManager { get; private set; }
	public EnemyManager EnemyManager { get; private set; }
	public BuildingManager BuildingManager { get; private set; }
	public KingdomManager KingdomManager { get; private set; }
	public ResearchManager ResearchManager { get; private set; }
	public ItemManager ItemManager { get; private set; }
	public UnitsManager UnitsManager { get; private set; }
	public HeroManager HeroManager { get; private set; }
	public FacebookManager FacebookManager { get; private set; }
	public Social.SocialManager SocialManager { get; private set; }
	public MarchManager MarchManager { get; private set; }
	public QuestManager QuestManager { get; private set; }
	public TaskManager TaskManager { get; private set; }
	public CompetitionsManager CompetitionsManager { get; private set; }
	public BankManager BankManager { get; private set; }
	public VipStatusManager VipStatusManager { get; private set; }
	public CraftManager CraftManager { get; private set; }
	public BlacklistManager BlacklistManager { get; private set; }
	public DailyBonusManager DailyBonusManager { get; private set; }
	public AssaultManager AssaultManager { get; private set; }
	public GoogleAchievementManager AchievementManager { get; private set; }
	public NewsManager NewsManager { get; private set; }
	/// <summary>
	/// Filled from outside; StartGame ends quietly if it is still null after the dictionary
	/// download wait.
	/// </summary>
	public DictionaryInfo.Dictionary Dictionary { get; set; }
	public NewsStatusData NewsStatusData { get; set; }
	
	#endregion

	#region Methods

	/// <summary>
	/// Creates every manager fresh, so calling it again replaces existing instances. SocialManager
	/// is the only one taken from the IoC container instead of constructed here.
	/// </summary>
	public void InitStage1()
	{
		AllianceManager = new AllianceManager();
		UserManager = new UserManager();
		CityManager = new CityManager();
		MailManager = new MailManager();
		ContactsManager = new ContactsManager();
		ChatManager = new ChatManager();
		EnemyManager = new EnemyManager();
		BuildingManager = new BuildingManager();
		KingdomManager = new KingdomManager();
		ResearchManager = new ResearchManager();
		ItemManager = new ItemManager();
		UnitsManager = new UnitsManager();
		HeroManager = new HeroManager();
		FacebookManager = new FacebookManager();
		MarchManager = new MarchManager();
		QuestManager = new QuestManager();
		CraftManager = new CraftManager();
		TaskManager = new TaskManager();
		CompetitionsManager = new CompetitionsManager();
		BankManager = new BankManager();
		VipStatusManager = new VipStatusManager();
		BlacklistManager = new BlacklistManager();
		DailyBonusManager = new DailyBonusManager();
		AssaultManager = new AssaultManager();
		NewsManager = new NewsManager();
		AchievementManager = new GoogleAchievementManager();
	    SocialManager = IoCSetup.Resolve<Social.SocialManager>();
	}

	/// <summary>
	/// Yields one frame after each of the first three starts so the work is spread over frames. The
	/// event subscriptions use += with no matching removal, so each call adds another set of
	/// handlers.
	/// </summary>
	public IEnumerator InitStage2()
	{
		IsReady = false;

		UserManager.StartUpdatedQueueCoroutine();
		yield return null;
		KingdomManager.StartCoroutine();
		yield return null;
		CityManager.Init();
		yield return null;

		CoreBase.Socket.BalancerConnected += BalancerConnectedHandler;
		CoreBase.Socket.BalancerDisconnected += BalancerDisconnectedHandler;
		CoreBase.Socket.BalancerError += BalancerErrorHandler;
		CoreBase.Socket.GameConnected += GameConnectedHandler;
		CoreBase.Socket.GameDisconnected += GameDisconnectedHandler;
		CoreBase.Socket.GameError += GameErrorHandler;

		CoreBase.Server.Balancer.LoginSuccess += LoginSuccessHandler;
		CoreBase.Server.Error.Error += ErrorHandler;
		CoreBase.Server.Game.GameStarted += GameStartedHandler;
		CoreBase.Server.Game.UserSession += UserSessionHandler;
		CoreBase.Server.Game.ServerTimeRecieved += ServerTimeHandler;
		CoreBase.Server.Game.StudyLocationPointRecieved += StudyLocationPointHandler;
		CoreBase.Server.Game.UserSessionsCountRecieved += UserSessionsCountHandler;
		CoreBase.Server.Game.PromoRewardRecieved += PromoRecievedHandler;
		CoreBase.Server.User.RegisterTime += RegisterTimeHandler;

		// The Unity object bool conversion makes this false when no tracker exists or it has been
		// destroyed.
		if (BackofficeTracker.instance)
		{
			BackofficeTracker.instance.InitListeners();
		}
		
		PlayGamesClientConfiguration.Builder configBuilder
			= new PlayGamesClientConfiguration.Builder();
		PlayGamesClientConfiguration config = configBuilder.Build();

		PlayGamesPlatform.InitializeInstance(config);
		
		PlayGamesPlatform.DebugLogEnabled = true;
			
		PlayGamesPlatform.Activate();
		CoreBase.Server.Achievement.AchievenentUpdate += AchievementUpdated;


		// PlayerPrefs.GetString returns an empty string when the key is missing, so googleSignIn
		// is "ok" only when stored as such.
		String googleSignIn = PlayerPrefs.GetString("GoogleSignIn");

		if(!Application.isEditor){
			// Outside the editor, sign-in is tried on first launch (no skip key yet) or whenever
			// the stored value is "ok". After one failed attempt, SignInSuccess writes the skip
			// key, so later launches skip sign-in unless the value is "ok".
			if(!PlayerPrefs.HasKey("skipGoogleSignIn") || googleSignIn == "ok")
			{
				GoogleAchievementManager.TryToSignIn(SignInSuccess, false);
				// Ends without setting IsReady; SignInSuccess sets it when the sign-in callback
				// arrives.
				yield break;
			}
		}

		IsReady = true;
	}

	/// <summary>
	/// Shows the promo reward now if the tutorial is already done, otherwise defers it until
	/// TutorialFinished fires.
	/// </summary>
	private void PromoRecievedHandler(Server.SocketEventData v)
	{
		if (TutorialManager.Instance.ForceTutorialFinished)
		{
			PanelManager.OpenPromoReward();
		}
		else
		{
			TutorialManager.TutorialFinished += ShopPromoOntutorialFinish;
		}
	}

	/// <summary>
	/// One-shot handler: it removes itself after opening the reward, so the promo shows once per
	/// deferral.
	/// </summary>
	private void ShopPromoOntutorialFinish()
	{
		PanelManager.OpenPromoReward();
		TutorialManager.TutorialFinished -= ShopPromoOntutorialFinish;
	}

	/// <summary>
	/// Forwards the server's step count for the Google achievement; the client steps and value are
	/// only logged.
	/// </summary>
	public void AchievementUpdated(AchievementData data)
	{
		CoreBase.Log("SAVE ACHIEVEMENT: " + data.GoogleAchievementID + "server steps: "+data.ServerSteps+ "client steps:" + data.ClientSteps + " value:" + data.Value);
		GoogleAchievementManager.SetAchivement(data.GoogleAchievementID, data.ServerSteps);
	}

	/// <summary>
	/// Sets IsReady whether or not sign-in worked, so startup continues either way.
	/// </summary>
	private void SignInSuccess(bool success)
	{
		if(!success)
		{
			CoreBase.Log("Cant connect google services");
		}
		else
		{
			CoreBase.Log("Google services connected");
		}

		if(!success)
		{
			// Saving the skip flag stops InitStage2 from trying sign-in automatically on later
			// launches.
			PlayerPrefs.SetInt("skipGoogleSignIn", 1);
			PlayerPrefs.Save();
		}



		IsReady = true;
	}

	/// <summary>
	/// Coroutine that yields a frame between steps, waits for the dictionary download, then runs
	/// the quest update as a job. The continuation loads the profile and starts connections only
	/// after that job finishes. RestartGame calls it again, so every step must tolerate a second
	/// run.
	/// </summary>
	public IEnumerator StartGame()
	{
		CoreBase.Log("Starting Game");
		yield return null;

		FacebookManager.Init();
		yield return null;
		User = new User();
		yield return null;
		User.GetCity(1);
		yield return null;
		Coroutine coroutine = StartCoroutine(Bundles.Preloader.WaitDownloadDictionaryCoroutine());
		yield return coroutine;
		// No dictionary means the download failed; the coroutine ends without starting connections
		// or showing an error itself.
		if (Dictionary == null)
		{
			yield break;
		}
		CoreBase.GoogleAnalytics.LogEvent("connect", "064_dict_success" , string.Empty , 0);
		// Removing before adding keeps exactly one subscription when StartGame runs again through
		// RestartGame.
		CoreBase.Game.HeroManager.HeroLevelChanged -= HeroLevelChangedHandler;
		CoreBase.Game.HeroManager.HeroLevelChanged += HeroLevelChangedHandler;

		if (InAppBilling.instance != null) {
			InAppBilling.instance.Init();
		}
		

		ThreadHelper.WaitJob(() => CoreBase.Game.User.Quests.Update(), () =>
		{
			// Loading progress moves through 0.7, 0.75, 0.8, 0.85 and 0.9 as the profile,
			// balancer, login and game steps complete.
			Ngui.gui.LoadScreenPanel.IncrementStep(0.7f);
			LoadProfile();
			StartConnections();
		});
	}

	/// <summary>
	/// Needs User.Id, so it is called from LoginSuccessHandler only after the id from the login
	/// reply is stored.
	/// </summary>
	public void InitBugsnag()
	{
		Bugsnag.UserId = User.Id.ToString();
		Bugsnag.AddToTab("user", "lid", CoreBase.Params.LoginId);
	}

	/// <summary>
	/// IsStarted is cleared and pings stop before GameStopped listeners run. SilentDisconnect comes
	/// after the cleanup so the socket drops it causes are ignored instead of raising
	/// ConnectionError again.
	/// </summary>
	public void StopGame()
	{
		IsStarted = false;
		StopPingCoroutine();
		PanelManager.CloseAll();
		TutorialScreenManager.Show(TutorialScreenManager.EmptyTutorialScreen);
		if (GameStopped != null)
		{
			GameStopped();
		}

		CleanupData();
		SilentDisconnect();
		BundleCache.Instance.Flush();
		Bundles.Clean();
	}

	/// <summary>
	/// Unlike StopGame, it leaves panels open, keeps downloaded bundles and does not stop the ping
	/// coroutine. That coroutine idles while the game socket is down, and StartPingCoroutine reuses
	/// it after the next game connect.
	/// </summary>
	public void RestartGame()
	{
		IsStarted = false;

		if (GameStopped != null)
		{
			GameStopped();
		}

		CleanupData();
		SilentDisconnect();
		BundleCache.Instance.Flush();

		StartCoroutine(StartGame());
	}

	/// <summary>
	/// Only the first error is shown: once the error dialog exists, later calls just log. It stops
	/// the game, then picks localized text if the Language messages are loaded, else built-in
	/// defaults.
	/// </summary>
	public void ConnectionError(string code, string message = "")
	{
		CoreBase.LogWarning("ConnectionError: code={0}, is dialog visible={1}\nmessage={2}", code, ConnectionErrorDialog.IsExist, message);

		if (ConnectionErrorDialog.IsExist)
		{
			return;
		}

		Ngui.gui.LoadScreenPanel.Visible = true;
		Ngui.gui.LoadScreenPanel.ProgressVisible = false;

		// Through SilentDisconnect this sets both disconnect actions to Skip, so the disconnects
		// caused here do not call ConnectionError again.
		StopGame();

		if (Language.Message != null)
		{
			PanelManager.ShowError(
				Language.Message.ErrorConnection,
				Language.Message.ThereWasErrorOfConnectingToServerUnfortunatelyGameCantFunctionWithoutActiveConnection + "\n\n" + Language.Message.TryToRestartItInAFewMinutesOrContactSupport, // Description
				code, //Code
				null, // ButtonText
				null, // ButtonAction
				message);
		}
		else
		{
			PanelManager.ShowError(
				LanguageDefaults.Common.ConnectionError,
				LanguageDefaults.Common.DefaultConnectionErrorDescription1 + "\n\n" + LanguageDefaults.Common.DefaultConnectionErrorDescription2, // Description
				code, //Code
				null, // ButtonText
				null, // ButtonAction
				message);
		}

	}

	/// <summary>
	/// Same single-dialog guard and shutdown as ConnectionError; a null or empty caption or text is
	/// replaced with the default game-error strings.
	/// </summary>
	public void GameError(string code, string caption = null, string text = null, string buttonText = null, Action buttonAction = null)
	{
		CoreBase.LogWarning("GameError: code={0}, is dialog visible={1}", code, ConnectionErrorDialog.IsExist);

		if (ConnectionErrorDialog.IsExist)
		{
			return;
		}

		Ngui.gui.LoadScreenPanel.Visible = true;
		Ngui.gui.LoadScreenPanel.ProgressVisible = false;

		StopGame();

		if (string.IsNullOrEmpty(caption))
		{
			caption = LanguageDefaults.Common.GameError;
		}

		if (string.IsNullOrEmpty(text))
		{
			text = LanguageDefaults.Common.DefaultGameErrorDescription;
		}

		PanelManager.ShowError(caption, // Caption
			text, // Description
			code, // Code
			buttonText, // ButtonText
			buttonAction, // ButtonAction
			string.Empty); // Message
	}

	/// <summary>
	/// A value of 0 selects the message without a size. Otherwise mb is rounded up to a multiple of
	/// 10, e.g. 95 becomes 9.5, ceiling 10, then 100, and 101 becomes 110. The log shows the
	/// measured free space, not mb.
	/// </summary>
	public void FreeSpaceError(ulong mb)
	{
		CoreBase.LogWarning("Not enough free disk space: {0}", BundleCache.GetDiskFreeSpace());

		string text;

		if (mb == 0)
		{
			text = LanguageDefaults.FreeSpace.Description;
		}
		else
		{
			mb = (ulong)(Mathf.CeilToInt(mb / 10f) * 10);
			text = string.Format(LanguageDefaults.FreeSpace.DescriptionWithMb, mb);
		}

		CoreBase.Game.GameError(LanguageDefaults.FreeSpace.Code, LanguageDefaults.FreeSpace.Attention, text);
	}
	
	/// <summary>
	/// Reads bid, lid and fid from profile.json when present. Otherwise it generates one id, uses
	/// it for both BaseLoginId and LoginId, and saves it at once so the next launch reuses it.
	/// </summary>
	public void LoadProfile()
	{
		CoreBase.GoogleAnalytics.LogEvent("connect", "065_profile_start" , string.Empty , 0);
		CoreBase.Log("3. Load profile.json");

		if (CoreBase.Params.IsDebug)
		{
			Ngui.gui.LoadScreenPanel.DebugText = "3. Load profile.json";
		}

		string json = StorageHelper.ReadFile("profile.json");

		if (!string.IsNullOrEmpty(json))
		{
			var parsedProfile = SimpleJson.JSON.Parse(json);
			
			CoreBase.Params.BaseLoginId = parsedProfile["bid"].Value;
			CoreBase.Params.LoginId = parsedProfile["lid"].Value;
			CoreBase.Params.FacebookUID = parsedProfile["fid"].Value;
		}
		else
		{
			CoreBase.Log("Generate new profile ID");
					  
			// Release builds on Android use the device identifier through GetAndroidLoginId; other
			// platforms and debug builds get a random GUID.
			if(Application.platform == RuntimePlatform.Android && !Debug.isDebugBuild)
			{
				CoreBase.Params.BaseLoginId = CoreBase.Params.LoginId = GetAndroidLoginId();
			}
			else
			{
				CoreBase.Params.BaseLoginId = CoreBase.Params.LoginId = Guid.NewGuid().ToString();
			}

			SaveProfile();
		}

		Ngui.gui.LoadScreenPanel.IncrementStep(0.75f);

		Ngui.gui.LoadScreenPanel.UserID = CoreBase.Params.LoginId;
		CoreBase.LogWarning("UserID:" + CoreBase.Params.LoginId);
		CoreBase.GoogleAnalytics.LogEvent("connect", "070_profile_success" , string.Empty , 0);
	}

	/// <summary>
	/// Returns the device identifier unless it appears in Params.BrokenProfiles, in which case a
	/// fresh random GUID is used. Missing Params or list means the identifier is returned as is.
	/// </summary>
	private string GetAndroidLoginId()
	{
		string json = SystemInfo.deviceUniqueIdentifier;

		if (CoreBase.Params == null || CoreBase.Params.BrokenProfiles == null)
		{
			return json;
		}

		foreach (JSONNode tmp in CoreBase.Params.BrokenProfiles)
		{
			string brokenProfileId = tmp.Value;

			if (json == brokenProfileId)
			{
				Guid id = Guid.NewGuid();

				return id.ToString();
			}
		}

		return json;
	}
	
	/// <summary>
	/// Builds the profile text with string.Format; the doubled braces produce literal braces and
	/// values are inserted as they are. It writes keys bid, lid, ftn and fid, while LoadProfile
	/// reads back only bid, lid and fid.
	/// </summary>
	public void SaveProfile()
	{
		string json = string.Format("{{'bid':'{0}','lid':'{1}', 'ftn':'{2}', 'fid':'{3}'}}",
			CoreBase.Params.BaseLoginId, CoreBase.Params.LoginId, CoreBase.Params.FacebookToken, CoreBase.Params.FacebookUID);

		CoreBase.Log("Save profile.json");
		StorageHelper.WriteFile("profile.json", json, true);
	}
	
	/// <summary>
	/// Advances the city resource timers by the elapsed seconds. When BaseManager.UpdateTime
	/// returns false, it pings the game server instead.
	/// </summary>
	public void UpdateTime(float seconds)
	{
		CoreBase.LogWarning("Game.UpdateTime: {0}", seconds);

		CoreBase.Game.CityManager.UpdateResourceTime(seconds);
		if (!BaseManager.UpdateTime())
		{
			CoreBase.Server.Game.Ping();
		}
	}

	/// <summary>
	/// Null checks let this run even when teardown happens before the server objects or managers
	/// exist.
	/// </summary>
	private void CleanupData()
	{
		if (CoreBase.Server != null && CoreBase.Server.Game != null)
		{
			CoreBase.Server.Game.Cleanup();
		}

		if (TaskManager != null)
		{
			TaskManager.Clear();
		}
	}

	/// <summary>
	/// PauseStopDisconnect runs first because it resets the game action to Normal; the Skip
	/// assignments after it then win. Pending connect coroutines are stopped so no reconnect starts
	/// after the sockets are closed.
	/// </summary>
	private void SilentDisconnect()
	{
		if (CoreBase.Socket == null)
		{
			return;
		}

		PauseStopDisconnect();

		_balancerDisconnectAction = ServerDisconnectAction.Skip;
		_gameDisconnectAction = ServerDisconnectAction.Skip;

		if (_balancerConnectCoroutine != null)
		{
			StopCoroutine(_balancerConnectCoroutine);
		}
		_balancerConnectCoroutine = null;

		if (_connectoToGameDelayCoroutine != null)
		{
			StopCoroutine(_connectoToGameDelayCoroutine);
		}
		_connectoToGameDelayCoroutine = null;

		if (CoreBase.Socket.IsBalancerConnected)
		{
			CoreBase.Socket.DisconnectBalancer(true);
		}

		if (CoreBase.Socket.IsGameConnected)
		{
			CoreBase.Socket.DisconnectGame(true);
		}
	}

	#region Connection

	/// <summary>
	/// Both actions are set to Skip so the disconnects triggered here are ignored. If the game
	/// socket is still open it is only disconnected here, and the balancer connect is not started
	/// in this call.
	/// </summary>
	private void StartConnections()
	{
		CoreBase.Instance.IsPreloading = false;
		_gameDisconnectAction = ServerDisconnectAction.Skip;
		_balancerDisconnectAction = ServerDisconnectAction.Skip;

		CoreBase.Log("Starting connections");

		if (CoreBase.Params.IsDebug)
		{
			Ngui.gui.LoadScreenPanel.DebugText = "Starting connections";
		}

		if (CoreBase.Socket.IsGameConnected)
		{
			CoreBase.Socket.DisconnectGame(true);
		}
		else
		{
			ConnectToBalancerServer();
		}
	}

	private void ConnectToBalancerServer()
	{
		CoreBase.GoogleAnalytics.LogEvent("connect", "070_login_start" , string.Empty , 0);
		CoreBase.Log("ConnectToBalancerServer: is connected={0}", CoreBase.Socket.IsBalancerConnected);

		if (CoreBase.Params.IsDebug)
		{
			Ngui.gui.LoadScreenPanel.DebugText = string.Format("4. Connect to balancer server: is connected={0}", CoreBase.Socket.IsBalancerConnected);
		}

		// The coroutine is stored before it starts so SilentDisconnect can stop it mid-retry.
		StartCoroutine(_balancerConnectCoroutine = ConnectToBalancerServerCoroutine());
	}

	/// <summary>
	/// After a 0.4 s delay it makes up to seven attempts, counting numberOfTry from 6 down to 0, so
	/// the logged attempt number 7 - numberOfTry runs 1 to 7. Success sets the balancer action to
	/// Normal so a later drop is reported. After the seventh failure it reports a connection error.
	/// </summary>
	private IEnumerator ConnectToBalancerServerCoroutine()
	{
		yield return new WaitForSeconds(0.4f);

		int numberOfTry = 6;

		while (numberOfTry >= 0)
		{
			CoreBase.Log("ConnectToBalancerServer: attempt {0}", 7 - numberOfTry);

			if (CoreBase.Params.IsDebug)
			{
				Ngui.gui.LoadScreenPanel.DebugText = string.Format("4. Connect to balancer server: attempt {0}", 7 - numberOfTry);
			}

			if (CoreBase.Socket.BalanserConnect(CoreBase.Params.Ip, CoreBase.Params.Port))
			{
				CoreBase.Log("ConnectToBalacnerServer: success");
				if (CoreBase.Params.IsDebug)
				{
					Ngui.gui.LoadScreenPanel.DebugText = "4. Connect to balancer server: success";
				}

				_balancerConnectCoroutine = null;
				_balancerDisconnectAction = ServerDisconnectAction.Normal;
				yield break;
			}
			numberOfTry--;

			// The wait grows by 2 s per failure: 5, 7, 9, 11, 13, 15 s, then 17 s after the
			// seventh failure before giving up, about 77 s in total.
			yield return new WaitForSeconds(3 + 2 * (6 - numberOfTry));
		}

        _balancerConnectCoroutine = null;
		ConnectionError("Problem with Internet connection", "ConnectToBalancerServerCoroutine");
	}

	/// <summary>
	/// A false return from Authenticate is reported at once; a successful login arrives later
	/// through LoginSuccessHandler.
	/// </summary>
	private void BalancerConnectedHandler()
	{
		Ngui.gui.LoadScreenPanel.IncrementStep(0.8f);
		
		CoreBase.Log("Game: handling Socket_BalancerConnected");
		
		if (!CoreBase.Server.Balancer.Authenticate())
		{
			ConnectionError("Internal problem", "handling Socket_BalancerConnected");
		}
	}

	/// <summary>
	/// Stores the login reply, updates the user and saves the Facebook id into the profile. It then
	/// sets the balancer action to Connect before dropping the balancer, so
	/// BalancerDisconnectedHandler starts the game-server connection instead of reporting a lost
	/// connection.
	/// </summary>
	private void LoginSuccessHandler(BalancerLoginData data)
	{
		BalancerData = data;

		User.Id = BalancerData.UserId;
		User.UseFbAvatar = BalancerData.UseFbAvatar;

		CoreBase.Params.FacebookUID = BalancerData.FbConnect;
		CoreBase.Game.SaveProfile();

		CoreBase.GoogleAnalytics.LogEvent("connect", "075_login_success" , string.Empty , 0);

		if (CoreBase.Params.IsDebug)
		{
			Ngui.gui.LoadScreenPanel.DebugText = "6. Disconect from balancer server";
		}

		_balancerDisconnectAction = ServerDisconnectAction.Connect;
		CoreBase.Socket.DisconnectBalancer(false);
		InitBugsnag();
	}

	/// <summary>
	/// Classifies the code by which server enum defines it, tested in order CommonError, CityError,
	/// UserError, UserWarning, so the first matching enum wins. UserError 102 gets the
	/// not-permitted text. Codes defined in none of them are shown as a raw number.
	/// </summary>
	private void ErrorHandler(int error)
	{
		if (Enum.IsDefined(typeof(Braredex.Vikings.Server.API.CommonError), error))
		{
			GameError(((Braredex.Vikings.Server.API.CommonError)error).ToString());
		}
		else if (Enum.IsDefined(typeof(Braredex.Vikings.Server.API.CityError), error))
		{
			GameError(((Braredex.Vikings.Server.API.CityError)error).ToString());
		}
		else if (Enum.IsDefined(typeof(Braredex.Vikings.Server.API.UserError), error))
		{
			if (error == 102)
			{
				string text = Language.Message.YouAreNotPermittedAccessGame;

				GameError(((Braredex.Vikings.Server.API.UserError)error).ToString(), null, text);
			}
			else
			{
				GameError(((Braredex.Vikings.Server.API.UserError)error).ToString());
			}
		}
		else if (Enum.IsDefined(typeof(Braredex.Vikings.Server.API.UserWarning), error))
		{
			CoreBase.LogWarning(string.Format("Server warning({0}): {1}", error, ((Braredex.Vikings.Server.API.UserWarning)error).ToString()));

			// These four warning codes, and any listed in WarningsToIgnore, are only logged.
			if (error == 1073) //hide unit dead
			{
				return;
			}

			if (error == 1103)
			{
				return;
			}

			if (error == 1102)
			{
				return;
			}

			if (error == 1007)
			{
				return;
			}

			if (WarningsToIgnore.Contains(error))
			{
				return;
			}

			// Warning texts are indexed from 1000, so code 1050 shows entry 50.
			PanelManager.OpenWarningDialog(Language.Message.Warnings[error - 1000]);
		}
		else
		{
			GameError(error.ToString());
		}
	}

	/// <summary>
	/// Session id comes from the "sid" field and the session count from the "c" field of the event
	/// data.
	/// </summary>
	private void UserSessionHandler(Server.SocketEventData data)
	{
		SessionId = data.GetString("sid");
	}

	private void UserSessionsCountHandler(Server.SocketEventData data)
	{
		SessionsCount = data.GetInt("c");
	}

	private void StudyLocationPointHandler(Point p)
	{
		StudyLocationPoint = p;
	}

	/// <summary>
	/// IsStarted is set before listeners run, so they already see the game as started.
	/// </summary>
	private void GameStartedHandler()
	{
		IsStarted = true;

		if (GameStarted != null)
		{
			GameStarted();
		}
	}

	/// <summary>
	/// Saves the server's seconds together with the local time of receipt; ServerTime extrapolates
	/// from these two.
	/// </summary>
	private void ServerTimeHandler(int time)
	{
		_localDateTime = DateTime.Now;
		_serverTime = time;
	}

	private void RegisterTimeHandler(uint v)
	{
		User.RegisterTime = Helper.ConvertUnixTimeToLocalDateTime(v);
	}

	/// <summary>
	/// Skip ignores the drop. Connect means the drop followed a successful login, so the game
	/// connect starts after one second. Normal means the balancer link was lost unexpectedly.
	/// </summary>
	private void BalancerDisconnectedHandler()
	{
		if (_balancerDisconnectAction == ServerDisconnectAction.Skip)
		{
			return;
		}

		if (_balancerDisconnectAction == ServerDisconnectAction.Connect)
		{
			Ngui.gui.LoadScreenPanel.IncrementStep(0.85f);
			StartCoroutine(_connectoToGameDelayCoroutine = ConnectToGameDelay());
		}
		else
		{
			ConnectionError("Login server connection lost");
		}
	}

	/// <summary>
	/// The field is cleared before connecting so SilentDisconnect will not try to stop a finished
	/// coroutine.
	/// </summary>
	private IEnumerator ConnectToGameDelay()
	{
		yield return new WaitForSeconds(1);
		_connectoToGameDelayCoroutine = null;
		ConnectToGameServer();
	}

	/// <summary>
	/// The game action is Skip while any old game connection is closed, so that drop is ignored. It
	/// is set to Normal only after the login data and the chosen server are found, just before
	/// connecting.
	/// </summary>
	private void ConnectToGameServer()
	{
		CoreBase.GoogleAnalytics.LogEvent("connect", "080_game_start" , string.Empty , 0);
		CoreBase.Log("ConnectToGameServer");

		if (CoreBase.Params.IsDebug)
		{
			Ngui.gui.LoadScreenPanel.DebugText = "7. Connect to game server";
		}

		_gameDisconnectAction = ServerDisconnectAction.Skip;

		if (CoreBase.Socket.IsGameConnected)
		{
			CoreBase.Socket.DisconnectGame(true);
		}

		if (BalancerData == null)
		{
			CoreBase.LogWarning("No login data found");
			GameError(LanguageDefaults.Common.ExceptionErrorCode);
			CoreBase.GoogleAnalytics.LogEvent("connect", "085_game_failed", "No login data found" , 0);
			return;
		}

		BalancerLoginServer gameServer = BalancerData.GetServer(BalancerData.ServerId);

		if (gameServer == null)
		{
			CoreBase.LogWarning("No sever found: {0}", BalancerData.ServerId);
			GameError(LanguageDefaults.Common.ExceptionErrorCode);
			CoreBase.GoogleAnalytics.LogEvent("connect", "085_game_failed", "No sever found" , 0);
			return;
		}

		_gameDisconnectAction = ServerDisconnectAction.Normal;

		CoreBase.Socket.GameConnect(gameServer.Host, gameServer.Port);
	}

	/// <summary>
	/// Authentication is sent once the socket is up. ConnectTime marks this connect, and the ping
	/// coroutine starts if it is not already running.
	/// </summary>
	private void GameConnectedHandler()
	{
		CoreBase.GoogleAnalytics.LogEvent("connect", "085_game_success" , string.Empty , 0);
		Ngui.gui.LoadScreenPanel.IncrementStep(0.9f);
		CoreBase.Log("GameConnectedHandler");

		if (CoreBase.Params.IsDebug)
		{
			Ngui.gui.LoadScreenPanel.DebugText = "8. Authentication to game server";
		}

		CoreBase.Server.Game.Authenticate();

		User.ConnectTime = DateTime.Now;
		StartPingCoroutine();
	}
	
	/// <summary>
	/// Any action other than Skip, including Connect, turns a game-socket drop into a connection
	/// error.
	/// </summary>
	private void GameDisconnectedHandler()
	{
		if (_gameDisconnectAction == ServerDisconnectAction.Skip)
		{
			return;
		}

		ConnectionError("Connection lost");
	}

	/// <summary>
	/// Messages like "+1234;text" yield the code 1234, appended as " '1234'" to the error. A
	/// message starting with '+' must contain ';', since its position sets the Substring length.
	/// </summary>
	private void BalancerErrorHandler(HSErrorEventArgs e)
	{
		string errorCode = string.Empty;

		if (e.Message.StartsWith("+"))
		{
			int index = e.Message.IndexOf(";", StringComparison.InvariantCultureIgnoreCase);
			errorCode = e.Message.Substring(1, index - 1);
		}

		if (!string.IsNullOrEmpty(errorCode))
		{
			errorCode = string.Format(" '{0}'", errorCode);
		}

		CoreBase.GoogleAnalytics.LogEvent("connect", "075_login_failed" , "BalancerErrorHandler" + errorCode , 0);
		ConnectionError("Problem with Internet connection" + errorCode);
	}

	/// <summary>
	/// Uses the same code extraction as the balancer handler but logs no analytics event.
	/// </summary>
	private void GameErrorHandler(HSErrorEventArgs e)
	{
		_gameDisconnectAction = ServerDisconnectAction.Normal;

		string errorCode = string.Empty;

		if (e.Message.StartsWith("+"))
		{
			int index = e.Message.IndexOf(";", StringComparison.InvariantCultureIgnoreCase);
			errorCode = e.Message.Substring(1, index - 1);
		}

		if (!string.IsNullOrEmpty(errorCode))
		{
			errorCode = string.Format(" '{0}'", errorCode);
		}

		ConnectionError("Problem with Internet connection" + errorCode);
	}

	#endregion

	#region PingCoroutine

	/// <summary>
	/// Checks every frame; it sends a ping only while the game socket is connected and 30 s or more
	/// have passed since Server.LastMessageTime. While that gap stays at 30 s or more, it pings on
	/// each frame until LastMessageTime moves forward.
	/// </summary>
	private IEnumerator PingCoroutine()
	{
		while (true)
		{
			yield return null;

			if (CoreBase.Socket == null)
			{
				continue;
			}

			if (CoreBase.Socket.GameSocket == null)
			{
				continue;
			}

			if (!CoreBase.Socket.IsGameConnected)
			{
				continue;
			}

			TimeSpan difference = DateTime.Now - CoreBase.Server.LastMessageTime;

			if (difference.TotalSeconds < 30)
			{
				continue;
			}

			CoreBase.Server.Game.Ping();
		}
	}

	#endregion

	/// <summary>
	/// Clears notifications scheduled during the previous pause or session.
	/// </summary>
	private void Awake()
	{
		CancelAllNotifications();
	}

	/// <summary>
	/// Listeners are notified first. On focus gain, pending in-app purchase processing is
	/// cancelled. On focus loss, a ready bundle cache is flushed, and a failed flush is reported as
	/// a free-space error asking for 100 MB.
	/// </summary>
	private void OnApplicationFocus(bool focus)
	{
		CoreBase.Log(string.Format("OnApplicationFocus: focus={0}", focus));

		if (ApplicationFocus != null)
		{
			ApplicationFocus(focus);
		}

		if (focus)
		{
			InAppBilling.CancelProcessing();
		}
		else
		{
			if (BundleCache.HasInstance && BundleCache.Instance.IsReady)
			{
				if (!BundleCache.Instance.Flush())
				{
					FreeSpaceError(100);
				}
			}
		}
	}

	/// <summary>
	/// Set once on quit and never reset in this class.
	/// </summary>
	public static bool ClosingGame = false;
	private void OnApplicationQuit()
	{
		ClosingGame = true;
	}

	#region Pause

	/// <summary>
	/// On pause it schedules notifications, stops pings, and marks both disconnect actions Skip so
	/// drops while away are not errors. On Android, when fully loaded, it also starts a background
	/// ping job. On resume it restarts via BeginGame if disconnected or away too long, else it
	/// watches for a drop and catches up timers.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		CoreBase.Log(string.Format("OnApplicationPause: pause={0}, ping count={1}, isPreloading={2}", pause, _pingCount, CoreBase.Instance.IsPreloading));

		// Clears any post-resume disconnect watch still active before the pause state changes.
		PauseStopDisconnect();

		_paused = pause;

		if (pause)
		{
			CreateLocalNotifications();

			StopPingCoroutine();
			_balancerDisconnectAction = ServerDisconnectAction.Skip;
			_gameDisconnectAction = ServerDisconnectAction.Skip;
			_pingCount = 0;
			_pauseTime = DateTime.Now;
			PlayerPrefs.Save();

			if (Application.platform != RuntimePlatform.Android)
			{
				return;
			}

			if (CoreBase.Instance.IsPreloading)
			{
				return;
			}

			if (CoreBase.Socket == null)
			{
				return;
			}

			if (CoreBase.Server == null || CoreBase.Server.Game == null)
			{
				return;
			}

			// The job pings about every 20 s, checking every 100 ms whether the app has resumed,
			// and ends at once if so. After each ping it stops once the pause has lasted longer
			// than MaxPauseTime. With MaxPauseTime 50, pings go out near 20, 40 and 60 s, and the
			// job ends after the third because 60 > 50.
			ThreadHelper.CreateJob(() =>
			{
				while (true)
				{
					DateTime startWaiting = DateTime.Now;

					while (true) //waiting 20 sec
					{
						if (!_paused)
						{
							return;
						}

						if ((DateTime.Now - startWaiting).TotalSeconds > 20)
						{
							break;
						}

						System.Threading.Thread.Sleep(100);
					}

					CoreBase.Server.Game.Ping();
					_pingCount++;

					if ((DateTime.Now - _pauseTime).TotalSeconds > CoreBase.Params.MaxPauseTime)
					{
						break;
					}
				}
			});
		}
		else
		{
			CancelAllNotifications();

			if (CoreBase.Instance.IsPreloading)
			{
				return;
			}

			if (CoreBase.Socket == null)
			{
				return;
			}

			StartPingCoroutine();

			bool isConnected = CoreBase.Socket.IsGameConnected || CoreBase.Socket.IsBalancerConnected;
			TimeSpan seconds = DateTime.Now - _pauseTime;

			CoreBase.Log("OnApplicationPause: seconds={0}, maxPauseTime={1}", seconds.TotalSeconds, CoreBase.Params.MaxPauseTime);

			// A restart is needed when no socket is connected, on iOS after more than 45 s away,
			// or on Android after more than MaxPauseTime.
			if (!isConnected || (Application.platform == RuntimePlatform.IPhonePlayer && seconds.TotalSeconds > 45)
				|| (Application.platform == RuntimePlatform.Android && seconds.TotalSeconds > CoreBase.Params.MaxPauseTime))
			{
				CoreBase.Instance.BeginGame();
			}
			else
			{
				// The watch starts before timers catch up, so a game-socket drop in the next 5 s
				// restarts the session instead of raising a connection-lost error.
				PauseCheckDisconnect();
				UpdateTime((float)seconds.TotalSeconds);
			}
		}
	}

	/// <summary>
	/// Gathers notification entries for the current user, adds each only when its time is still in
	/// the future, and sorts them by time. Queue, task, daily-bonus and free-boost entries depend
	/// on city events being enabled; VIP, premium and boost entries depend on boosts being enabled.
	/// </summary>
	private void CreateLocalNotifications()
	{
		//NotificationData [List]
		List<NotificationData> _notifications = new List<NotificationData>();

		if(CoreBase.Game != null)
		{
			if(CoreBase.Game.User != null)
			{
				//City notifications
				if (PushNotificationManager.IsCityEventsOn)
				{
					foreach (KeyValuePair<int, CityData> cityPair in CoreBase.Game.User.Cities)
					{
						//building notifications
						foreach(KeyValuePair<string, BuildingData> buildingPair in cityPair.Value.BuildingsQueue)
						{
							DateTime endTime = buildingPair.Value.EndTime;
							if(endTime > System.DateTime.Now)
							{
								CreateData(_notifications, endTime, null, string.Format(
									Language.Message.PushNotifications[1],
									Language.Buildings.Name[buildingPair.Value.Building.Id].Value, buildingPair.Value.Level));
							}
						}

						//unit notifications
						foreach (KeyValuePair<string, UnitData> unitPair in cityPair.Value.UnitsQueue)
						{
							DateTime endTime = unitPair.Value.EndTime;
							if(endTime > System.DateTime.Now)
							{
								CreateData(_notifications, endTime, null, Language.Message.PushNotifications[3]);
							}
						}
					}

					//recovery notifications
					foreach(KeyValuePair<string, RecoveryData> recoveryPair in CoreBase.Game.User.RecoveryQueue)
					{
						DateTime endTime = recoveryPair.Value.EndTime;
						if(endTime > System.DateTime.Now)
						{
							CreateData(_notifications, endTime, null, Language.Message.PushNotifications[4]);
						}
					}

					//craft notifications
					foreach(KeyValuePair<string, CraftData> craftPair in CoreBase.Game.User.CraftQueue)
					{
						DateTime endTime = craftPair.Value.EndTime;
						if(endTime > System.DateTime.Now)
						{
							CreateData(_notifications, endTime, null, string.Format(
								Language.Message.PushNotifications[5],
								Language.Armors.Armors_Name[craftPair.Value.Id].Value, string.Empty));
						}
					}

					//research notifications
					foreach(KeyValuePair<string, ResearchData> researchPair in CoreBase.Game.User.ResearchQueue)
					{
						DateTime endTime = researchPair.Value.EndTime;
						if(endTime > System.DateTime.Now)
						{
							CreateData(_notifications, endTime, null, string.Format(
								Language.Message.PushNotifications[2],
								Language.Researches.Name[(int)researchPair.Value.Research.Type].Value ,
								researchPair.Value.Level));
						}
					}


					//task notifications
					TaskManager manager = CoreBase.Game.TaskManager;

					if(manager != null)
					{
						if(manager.activeTaskAlliance != null)
						{
							DateTime endTime = manager.activeTaskAlliance.EndTime;
							if(endTime > System.DateTime.Now)
							{
								CreateData(_notifications, endTime, null,
									Language.Message.PushNotifications[6]);
							}
						}

						if(manager.activeTaskSimple != null)
						{
							DateTime endTime = manager.activeTaskSimple.EndTime;
							if(endTime > System.DateTime.Now)
							{
								CreateData(_notifications, endTime, null,	Language.Message.PushNotifications[6]);
							}
						}

						if(manager.activeTaskVip != null)
						{
							DateTime endTime = manager.activeTaskVip.EndTime;
							if(endTime > System.DateTime.Now)
							{
								CreateData(_notifications, endTime, null,
									Language.Message.PushNotifications[6]);
							}
						}
					}

					//add new tasks notification
					if(manager.tasksTime > 0)
					{
						CreateData(_notifications, System.DateTime.Now.AddSeconds(manager.tasksTime), null,
							Language.Message.PushNotifications[7]);
					}

					//add token notification
					DailyBonusManager dbManager = CoreBase.Game.DailyBonusManager;
					if(dbManager != null)
					{
						DailyBonusData dbData = dbManager.DailyBonus;
						if(dbData != null)
						{
							DateTime endTime = dbData.EndTime;
							if(endTime > System.DateTime.Now)
							{
								CreateData(_notifications, endTime, null,
									Language.Message.PushNotifications[8]);
							}
						}
					}

					//add free boost notification
					//first we use week time notification(in 24,48,72,168,336 hours)
					JSONNode freeBoostMessage = Language.Message.PushNotifications[9];
					// These five reminders at 24, 48, 72, 168 and 336 hours are added whenever
					// city events are on, regardless of game state.
					CreateData(_notifications, System.DateTime.Now.AddHours(24),     null, freeBoostMessage);
					CreateData(_notifications, System.DateTime.Now.AddHours(48),     null, freeBoostMessage);
					CreateData(_notifications, System.DateTime.Now.AddHours(72),     null, freeBoostMessage);
					CreateData(_notifications, System.DateTime.Now.AddHours(168),    null, freeBoostMessage);
					CreateData(_notifications, System.DateTime.Now.AddHours(336),    null, freeBoostMessage);
				}
				//boost notifications
				if (PushNotificationManager.IsBoostsOn)
				{
					//because VipStatus always active , we need check status here
					if (CoreBase.Game.User.VipStatus == VipStatusType.Active)
					{

						JSONNode vipStatusMessage = Language.Message.PushNotifications[10];
						DateTime endTime = CoreBase.Game.User.VipStatusData.EndTime;
						// Each expiry gets up to three reminders: 15 min before the end, then 1 h
						// and 6 h after it. Example: ending in 10 min skips the first (already
						// past) and schedules the other two.
						var time = endTime.AddMinutes(-15);
						if(time > System.DateTime.Now)
						{
							CreateData(_notifications, time, null, vipStatusMessage);
						}
						
						time = endTime.AddHours(1);
						if(time > System.DateTime.Now)
						{
							CreateData(_notifications, time, null, vipStatusMessage);
						}

						time = endTime.AddHours(6);
						if(time > System.DateTime.Now)
						{
							CreateData(_notifications, time, null, vipStatusMessage);
						}

					}

					if (CoreBase.Game.User.Boosts != null)
					{
						foreach (KeyValuePair<BoostType, BoostData> boostPair in CoreBase.Game.User.Boosts)
						{
							// Premium boosts use their own message, and continue skips the generic
							// boost reminders for them.
							if (boostPair.Value.Id == BoostType.Premium)
							{
								JSONNode freeBoostMessage = Language.Message.PushNotifications[12];
								DateTime premiumEndTime = boostPair.Value.EndTime;
								var premiumTime = premiumEndTime.AddMinutes(-15);
								if(premiumTime > System.DateTime.Now)
								{
									CreateData(_notifications, premiumTime, null, freeBoostMessage);
								}
						
								premiumTime = premiumEndTime.AddHours(1);
								if(premiumTime > System.DateTime.Now)
								{
									CreateData(_notifications, premiumTime, null, freeBoostMessage);
								}

								premiumTime = premiumEndTime.AddHours(6);
								if(premiumTime > System.DateTime.Now)
								{
									CreateData(_notifications, premiumTime, null, freeBoostMessage);
								}

								continue;
							}

							// Boosts whose category is ResourcesAndGold get no reminders; boosts
							// with no known category still do.
							if (Dictionary.BoostCategories.ContainsKey(boostPair.Value.Id))
							{
								if (Dictionary.BoostCategories[boostPair.Value.Id] == BoostCategory.ResourcesAndGold)
								{
									continue;
								}
							}

							JSONNode boostMessage = Language.Message.PushNotifications[11];
							string boostText      = Language.Boosts.BoostsName[(int)boostPair.Value.Id].Value;
							DateTime endTime      = boostPair.Value.EndTime;
							var time              = endTime.AddMinutes(-15);

							if (time > System.DateTime.Now)
							{
								CreateData(_notifications, time, null, string.Format(boostMessage, boostText));
							}
							
							time = endTime.AddHours(1);
							
							if (time > System.DateTime.Now)
							{
								CreateData(_notifications, time, null, string.Format(boostMessage, boostText));
							}

							time = endTime.AddHours(6);
							
							if (time > System.DateTime.Now)
							{
								CreateData(_notifications, time, null, string.Format(boostMessage, boostText));
							}
						}
					}
				}
			}
		}

		//Sort notifications by time in ascending order
		_notifications.Sort((nd1, nd2) => nd1.time.CompareTo(nd2.time));

		// j numbers the entries from 1 in time order, so the earliest notification gets badge 1.
		int i = 0;
		int j = 1;
		while(i < _notifications.Count)
		{
			SheduleNotification(_notifications[i].time, j, _notifications[i].title, _notifications[i].content);
			i++;
			j++;
		}
	}

	/// <summary>
	/// Appends one entry; every caller here passes a null title.
	/// </summary>
	private static void CreateData(List<NotificationData> notifications,  DateTime time, string title, string content)
	{
		notifications.Add(new NotificationData()
		                  {
			time = time,
			content = content,
			title = title
		});
	}

	private static void SheduleNotification(DateTime time, int bagesNum, string title, string content)
	{
		// Always passes "popup_icon" and null for the extra argument.
		LocalNotificationsAndroid.SheduleNotification(time , bagesNum,  title, content , null , "popup_icon" );
	}

	private void CancelAllNotifications()
	{
		LocalNotificationsAndroid.CancelAllNotifications();
	}
	
	/// <summary>
	/// Ends the post-resume watch: removes the pause disconnect listener, sets the game action back
	/// to Normal and cancels the pending 5 s timer. Safe to call when no watch is active, since
	/// removing an unsubscribed handler has no effect.
	/// </summary>
	private void PauseStopDisconnect()
	{
		if (CoreBase.Socket == null)
		{
			return;
		}

		CoreBase.Socket.GameDisconnected -= PauseGameDisconnected;
		_gameDisconnectAction = ServerDisconnectAction.Normal;

		Helper.StopWait("PauseGameDisconnect");
	}

	/// <summary>
	/// For 5 s the game action is Skip, so the normal handler ignores drops and
	/// PauseGameDisconnected handles them instead. When the timer fires, PauseStopDisconnect
	/// restores Normal. CoreBase.Socket must not be null; OnApplicationPause checks this before
	/// calling.
	/// </summary>
	private void PauseCheckDisconnect()
	{
		_gameDisconnectAction = ServerDisconnectAction.Skip;

		CoreBase.Socket.GameDisconnected += PauseGameDisconnected;

		Helper.Wait(5f, PauseStopDisconnect, "PauseGameDisconnect");
	}

	/// <summary>
	/// Ends the watch first so it cannot fire twice, then restarts the session through BeginGame.
	/// </summary>
	private void PauseGameDisconnected()
	{
		PauseStopDisconnect();
		CoreBase.Instance.BeginGame();
	}

	#endregion Pause

	private struct NotificationData
	{
		public DateTime time;
		public string title;
		public string content;
	}

	/// <summary>
	/// When HeroLevels has no key level + 2 (level 9 checks key 11), it navigates before showing
	/// the new-level popup. It goes back from HeroXpItemsPanel, or else closes all panels and opens
	/// the first PalaceWarrior building of the current city, which must exist. The popup is delayed
	/// 2 frames after navigating; otherwise it is shown at once.
	/// </summary>
	private void HeroLevelChangedHandler(int level)
	{
		if (!CoreBase.Game.Dictionary.HeroLevels.ContainsKey(level + 2))
		{
			if (PanelManager.Instance.ActivePanel is HeroXpItemsPanel)
			{
				PanelManager.Back();
				Helper.WaitFrame(2, () => Ngui.gui.NewHeroLevel.Show(level));
			}
			else
			{
				PanelManager.CloseAll();
				var buildings = DataHelper.GetBuildingsByType(DictionaryInfo.BuildingType.PalaceWarrior, CoreBase.Game.User.CurrentCityId);
				PanelManager.OpenBuildingPanel(buildings[0], 1, 0);
				Helper.WaitFrame(2, () => Ngui.gui.NewHeroLevel.Show(level));
			}
		}
		else
		{
			Ngui.gui.NewHeroLevel.Show(level);
		}
	}

	/// <summary>
	/// Does nothing when a ping coroutine already exists, so repeated game connects keep a single
	/// ping loop.
	/// </summary>
	private void StartPingCoroutine()
	{
		if (_pingCoroutine != null)
		{
			return;
		}

		_pingCoroutine = PingCoroutine();
		StartCoroutine(_pingCoroutine);
	}

	/// <summary>
	/// Clearing the field lets StartPingCoroutine create a new coroutine on the next connect or
	/// resume.
	/// </summary>
	private void StopPingCoroutine()
	{
		if (_pingCoroutine != null)
		{
			StopCoroutine(_pingCoroutine);
		}

		_pingCoroutine = null;
	}
	
	#endregion
}
