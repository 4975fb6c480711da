/*
 * Shows a player card inside a system mail: name, might, city name, map coordinates and avatar.
 * The data comes from the mail's user or, when the control is built with currentUser, from the
 * signed-in player. The info button asks the enemy manager for that user's statistics and opens
 * the enemy player panel when they arrive; this subscription is one-shot and is also dropped in
 * Clean. The city button moves the kingdom map to the shown city, and hover handlers toggle an
 * optional Effect widget.
 */
using Data;
using UnityEngine;
using EZData;

public class UserInfoSystemMailControl : SystemCommonBlock 
{
	private readonly Property<string> _privateUserNameProperty = new Property<string>();
	private readonly Property<string> _privateMightValueProperty = new Property<string>();
	private readonly Property<string> _privateCityNameProperty = new Property<string>();
	private readonly Property<string> _privatePositionProperty = new Property<string>();
	private readonly Property<int> _privatePositionXProperty = new Property<int>();
	private readonly Property<int> _privatePositionYProperty = new Property<int>();
	private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();

	/// <summary>
	/// Optional hover highlight. Both stay null when the prefab has no Effect child, and
	/// EffectSetActive then does nothing.
	/// </summary>
	private GameObject _effect;
	private UIWidget _effectWidget;

	/// <summary>
	/// Set once in the constructor. It makes both CreateControls and CityClick use Game.User
	/// instead of the mail's user, so the card and the navigation target always refer to the same
	/// player.
	/// </summary>
	private bool _currentUser;
	#region Properties
	
	public UserInfoSystemMailControl(bool currentUser = false)
		: base("UserInfoBlock")
	{
	    _currentUser = currentUser;
	}
	
	public Property<string> UserNameProperty
	{
	    get { return _privateUserNameProperty; }
	}

	public string UserName
	{
		get
		{
			return UserNameProperty.GetValue();
		}
		set
		{
			UserNameProperty.SetValue((value));
		}
	}
	
	public Property<string> MightValueProperty
	{
	    get { return _privateMightValueProperty; }
	}
	
	public string MightValue
	{
		get
		{
			return MightValueProperty.GetValue();
		}
		set
		{
			MightValueProperty.SetValue((value));
		}
	}
	
	public Property<string> CityNameProperty
	{
	    get { return _privateCityNameProperty; }
	}

	public string CityName
	{
		get
		{
			return CityNameProperty.GetValue();
		}
		set
		{
			CityNameProperty.SetValue((value));
		}
	}

    public Property<string> PositionProperty
    {
        get { return _privatePositionProperty; }
    }

	/// <summary>
	/// Write-only. It stores the formatted coordinate text for display and the raw X and Y
	/// separately; those two setters are write-only as well.
	/// </summary>
	public Point Position
	{		
		set
		{
			PositionProperty.SetValue((Helper.CoordToUIString(value, true)));
			PositionX = value.X;
			PositionY = value.Y;
		}
	}
	
	
	public Property<int> PositionXProperty
	{
	    get { return _privatePositionXProperty; }
	}

	public int PositionX
	{		
		set
		{
			PositionXProperty.SetValue((value));
		}
	}
	
	
	public Property<int> PositionYProperty
	{
	    get { return _privatePositionYProperty; }
	}
	
    public int PositionY
	{		
		set
		{
			PositionYProperty.SetValue((value));
		}
	}
	
	public Property<Texture2D> AvatarProperty
	{
	    get { return _privateAvatarProperty; }
	}
	
	public Texture2D Avatar
	{
		get
		{
			return AvatarProperty.GetValue();
		}
		set
		{
			AvatarProperty.SetValue((value));
		}
	}
	
	#endregion
	#region Base Methods
	/// <summary>
	/// Drops any pending statistic subscription, so a reply arriving after cleanup does not open a
	/// panel.
	/// </summary>
	public override void Clean()
	{
		Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
		base.Clean();
	}
	
	protected override void CreateControls()
	{
		base.CreateControls();
		
		if(!_currentUser)
		{
			UserName = DataHelper.GetUserName(System.User);
			// Might uses the mail user's PowerTotal, but the signed-in player's Power in the other
			// branch.
			MightValue = Helper.FormatNumberWithSeparator(System.User.PowerTotal, 0, ",", false);
			CityName = System.User.Location.Name;
			Position = System.User.Location.Point;
			
			Helper.LoadUserAvatar(System.User.Photo, AvatarProperty);
		}
		else
		{
			UserName = Game.User.Name;
			MightValue = Helper.FormatNumberWithSeparator(Game.User.Power, 0, ",", false);
			CityName = Game.User.CurrentCity.Name;
			Position = Game.User.CurrentCity.Point;

			Helper.LoadUserAvatar(Game.User.Avatar, AvatarProperty);
		}

		// The highlight starts disabled, so it shows only between OnItemOver and OnItemOut.
		if (ContentTransform.Find("Effect") != null)
		{
			_effect = ContentTransform.Find("Effect").gameObject;
			if (_effect != null)
			{
				_effectWidget = _effect.GetComponent<UIWidget>();
			}
			EffectSetActive(false);
		}
	}
	#endregion

	#region Call Backs
	public void InfoBtnClick()
	{
		// Removing before adding keeps at most one subscription. Several clicks before the first
		// reply still lead to a single panel, because the handler unsubscribes itself.
		Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;
		Game.EnemyManager.StatisticReceived += EnemyManager_StatisticReceived;
		Game.EnemyManager.RequestStatistic(System.User.Id);
	}
	
	public void CityClick()
	{
		if(!_currentUser)
		{
            Game.KingdomManager.NavigateToLocation(System.User.Location.Point, true);
		}
		else
		{
            Game.KingdomManager.NavigateToLocation(Game.User.CurrentCity.Point, true);
		}	
	}
	#endregion

	/// <summary>
	/// Unsubscribes first, so only the first statistic delivered after a click opens the panel. The
	/// statistic is passed to EnemyPlayerPanel under the "user" key.
	/// </summary>
	private void EnemyManager_StatisticReceived(UserStatistic v)
	{
	    Game.EnemyManager.StatisticReceived -= EnemyManager_StatisticReceived;

        var data = new PanelData();
        data.Set("user", v);
        PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyPlayerPanel>(), data, -1f);
	}

	public void OnItemOver()
	{
		EffectSetActive(true);
	}

	public void OnItemOut()
	{
		EffectSetActive(false);
	}

	private void EffectSetActive(bool active)
	{
		if (_effectWidget == null)
			return;
		
		_effectWidget.enabled = active;
	} 
}
