/*
 * Init runs the SDK setup once and loads the user if a session already exists. Login asks for read
 * permissions, and LoginHandler stores the token in the profile, sends it to the server and loads
 * the user. LoadUser sets the id and picture address, then a Graph request fills in the names and
 * raises UserNameLoaded. FbConnected is raised only when the server reports a successful
 * association, which comes after the token has been sent.
 */
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Signs the player in to Facebook through the SDK, reads the name and picture, and tells the game server
/// the account (fbc.add2), which answers whether it is linked (fbc.sca) or taken by another player.
/// </summary>
public class FacebookManager : BaseManager
{
	public event EmptyHandler FbConnected;
	public event EmptyHandler FbLoggedIn;
	public event ParameterHandler<ILoginResult> FbNotLoggedIn;
	public event EmptyHandler UserNameLoaded;

	/// <summary>
	/// These are the read permissions asked for at sign-in; the Graph request in LoadUser reads
	/// only the first and last name.
	/// </summary>
	private static readonly List<string> Permissions = new List<string> { "public_profile", "email" };

	public FacebookManager()
	{
		UserName = string.Empty;
		FullUserName = string.Empty;
		UserAvatarURL = string.Empty;
		// The association data is ignored; the handler only raises FbConnected.
		CoreBase.Server.Facebook.OnSuccessAssociation += data =>
		{
			if (FbConnected != null)
				FbConnected();
		};
	}

	public string UserName { get; private set; }
	public string FullUserName { get; private set; }
	public string UserAvatarURL { get; private set; }
	public string UserId { get; private set; }

	public void Init()
	{
		// When the SDK was set up earlier, FB.Init is skipped and the logged-in check runs at
		// once.
		if (FB.IsInitialized)
		{
			InitHandler();
			return;
		}
		FB.Init(InitHandler);
	}

	private void InitHandler()
	{
		if (FB.IsLoggedIn)
			LoadUser(AccessToken.CurrentAccessToken);
	}

	public void Login()
	{
		FB.LogInWithReadPermissions(Permissions, LoginHandler);
	}

	/// <summary>
	/// Signs out of Facebook; with clearProfile the saved Facebook id and token are forgotten too.
	/// </summary>
	public void Logout(bool clearProfile)
	{
		// The in-memory fields are cleared in every case: UserId becomes null, while the names and
		// the picture address become empty strings.
		FB.LogOut();
		UserName = string.Empty;
		FullUserName = string.Empty;
		UserAvatarURL = string.Empty;
		UserId = null;

		if (!clearProfile)
			return;
		CoreBase.Params.FacebookUID = string.Empty;
		CoreBase.Params.FacebookToken = string.Empty;
		Game.SaveProfile();
	}

	private void LoginHandler(ILoginResult result)
	{
		// A failed or cancelled login, or one without a token, hands the raw result (possibly
		// null) to FbNotLoggedIn and stores nothing.
		if (!FB.IsLoggedIn || result == null || result.AccessToken == null)
		{
			if (FbNotLoggedIn != null)
				FbNotLoggedIn(result);
			return;
		}

		AccessToken token = result.AccessToken;
		// The id and token are stored and the profile is saved before the server is told; the
		// server's answer arrives later through OnSuccessAssociation.
		CoreBase.Params.FacebookUID = token.UserId;
		CoreBase.Params.FacebookToken = token.TokenString;
		Game.SaveProfile();
		CoreBase.Server.Facebook.Add(token.UserId, token.TokenString);

		// FbLoggedIn fires before the names are known, so listeners that need the names wait for
		// UserNameLoaded.
		if (FbLoggedIn != null)
			FbLoggedIn();
		LoadUser(token);
	}

	private void LoadUser(AccessToken token)
	{
		if (token == null)
			return;
		UserId = token.UserId;
		// The picture address is built from the user id alone, without a request.
		UserAvatarURL = string.Format("https://graph.facebook.com/{0}/picture?type=large", token.UserId);
		FB.API("/me?fields=first_name,last_name", HttpMethod.GET, UserLoadedHandler);
	}

	private void UserLoadedHandler(IGraphResult result)
	{
		if (!string.IsNullOrEmpty(result.Error) || result.ResultDictionary == null)
			return;

		object firstName;
		object lastName;
		result.ResultDictionary.TryGetValue("first_name", out firstName);
		result.ResultDictionary.TryGetValue("last_name", out lastName);
		// Missing or non-string fields become empty; for example, a first name with no last name
		// gives a FullUserName equal to UserName, because Trim drops the trailing space.
		UserName = firstName as string ?? string.Empty;
		FullUserName = (UserName + " " + (lastName as string ?? string.Empty)).Trim();

		if (UserNameLoaded != null)
			UserNameLoaded();
	}
}
