/*
 * Shows wonder and dignity system mails. After the base class runs, CreateControls rewrites Info
 * for six wonder and dignity subtypes and then sets the view state. Coordinates appear only for
 * locked or attacked wonders. The two dignity subtypes show the leader avatar and shift the icon.
 * The icon is a dignity image or the kingdom's wonder icon, and corner decorations appear for
 * available dignities. PrefabHeight and PreferableSize follow the same rule: 350 with coordinates
 * and 312 without. Clicking the avatar requests the leader's statistics once and opens the enemy
 * player panel; clicking the coordinates moves the map there.
 */
using Data;
using System.Collections.Generic;
using EZData;
using UnityEngine;
using ClientDictionary = Braredex.Vikings.Server.API.Dictionary;
using SystemMailType = Braredex.Vikings.Server.API.SystemMailType;

public class WonderInfoSystemMailControl : InfoSystemMailControl 
{
	private GameObject _effect;
	private UIWidget _effectWidget;

	/// <summary>
	/// Bindable view state for the prefab. Every value is written in CreateControls.
	/// </summary>
	private readonly Property<bool> _privateAvatarVisibleProperty = new Property<bool>();
	private readonly Property<Texture2D> _privateAvatarProperty = new Property<Texture2D>();
	private readonly Property<Vector3> _privateIconPositionProperty = new Property<Vector3>();
	private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
	private readonly Property<int> _privatePositionXProperty = new Property<int>();
	private readonly Property<int> _privatePositionYProperty = new Property<int>();
	private readonly Property<bool> _privateCoordsVisibleProperty = new Property<bool>();
	private readonly Property<int> _privatePrefabHeightProperty = new Property<int>();
	private readonly Property<bool> _privateDignityCornersVisibleProperty = new Property<bool>();

	public WonderInfoSystemMailControl()
		: base("InfoWonderBlock")
	{
	}

	public Property<bool> AvatarVisibleProperty
	{
	    get { return _privateAvatarVisibleProperty; }
	}

	public bool AvatarVisible
	{
		get
		{
			return AvatarVisibleProperty.GetValue();
		}
		set
		{
			AvatarVisibleProperty.SetValue((value));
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

    public Property<Vector3> IconPositionProperty
    {
        get { return _privateIconPositionProperty; }
    }

	public Vector3 IconPosition
	{
		get
		{
			return IconPositionProperty.GetValue();
		}
		set
		{
			IconPositionProperty.SetValue((value));
		}
	}
	
	public Property<Texture2D> IconProperty
	{
	    get { return _privateIconProperty; }
	}

	public Texture2D Icon
	{
		get
		{
			return IconProperty.GetValue();
		}
		set
		{
			IconProperty.SetValue((value));
		}
	}
	
	public Property<int> PositionXProperty
	{
	    get { return _privatePositionXProperty; }
	}
	
	public int PositionX
	{
		get
		{
			return PositionXProperty.GetValue();
		}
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
		get
		{
			return PositionYProperty.GetValue();
		}
		set
		{
			PositionYProperty.SetValue((value));
		}
	}
	
    public Property<bool> CoordsVisibleProperty
    {
        get { return _privateCoordsVisibleProperty; }
    }

	public bool CoordsVisible
	{
		get
		{
			return CoordsVisibleProperty.GetValue();
		}
		set
		{
			CoordsVisibleProperty.SetValue((value));
		}
	}
	
	public Property<int> PrefabHeightProperty
	{
	    get { return _privatePrefabHeightProperty; }
	}

	public int PrefabHeight
	{
		get
		{
			return PrefabHeightProperty.GetValue();
		}
		set
		{
			PrefabHeightProperty.SetValue((value));
		}
	}
	
	public Property<bool> DignityCornersVisibleProperty
	{
	    get { return _privateDignityCornersVisibleProperty; }
	}
	
	public bool DignityCornersVisible
	{
		get
		{
			return DignityCornersVisibleProperty.GetValue();
		}
		set
		{
			DignityCornersVisibleProperty.SetValue((value));
		}
	}

	public void AvatarClick()
	{
		// Remove-then-add keeps a single subscription. The request targets the dignity leader,
		// whose avatar is visible only for the two dignity subtypes.
		Game.EnemyManager.StatisticReceived -= StatisticReceived;
		Game.EnemyManager.StatisticReceived += StatisticReceived;
		Game.EnemyManager.RequestStatistic(Mail.System.DignityApplyLeader.Id);
	}

	public void CoordsClick()
	{
        // The target point combines the mail's X and Y with its kingdom id.
        Game.KingdomManager.NavigateToLocation(new Point(System.PositionX, System.PositionY, System.KingdomId), true);
	}

	protected virtual int GetIconY()
	{
		return 0;
	}

	/// <summary>
	/// Dignity mails, which also show the leader avatar, move the icon 90 units left; every other
	/// subtype keeps x at 0 and, through GetIconY, y at 0.
	/// </summary>
	protected virtual int GetIconX()
	{
		return (System.SubType == SystemMailType.DignityLocked || System.SubType == SystemMailType.DignityAvailable) ? -90 : 0;
	}

	protected virtual string GetWonderIcon()
	{
		
		// The mail's kingdom supplies its wonder type, and that value is the key into the wonder
		// dictionary for the small mail icon.
		int kingdomType = Game.KingdomManager.KingdomsById[System.KingdomId].WonderType;
		var wonder = Game.Dictionary.Wonders[kingdomType];
		
		var iconWonderEmailSmall = wonder.EmailIconSmall;
		return iconWonderEmailSmall;
	}
	/// <summary>
	/// Subtypes other than the six in the switch keep whatever Info the base switch produced.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();
		switch (System.SubType)
		{
		case SystemMailType.WonderBesieged:
			// Most cases index the message table by the subtype's numeric value. DignityAvailable
			// instead uses entry 26 and fills it with the title name for DignityId.
			Info =
				" [dca563]" + (string)Language.Types_Of_System_Messages.Message[(int)System.SubType] + "[-] ";
			break;

		case SystemMailType.WonderLocked:
		{
			Info =
				" [dca563]" +
				(string)Language.Types_Of_System_Messages.Message[(int)System.SubType] + "[-] ";
			// Only locked and attacked wonders copy coordinates, matching the CoordsVisible rule
			// below.
			PositionX = System.PositionX;
			PositionY = System.PositionY;
			break;
		}
		
		case SystemMailType.WonderAttacked:
		{
			Info =
				" [dca563]" +
				(string)Language.Types_Of_System_Messages.Message[(int)System.SubType] + "[-] ";
			PositionX = System.PositionX;
			PositionY = System.PositionY;
		}
			break;

		case SystemMailType.WonderCaptured:
		{	
			// State defaults to Open. It switches to Siege for UnderAttack and to UnderProtection
			// for UnderProtection; any other state also reads Open.
			string state = Language.Locations_Dialog.Open;
			if (System.WonderState == ClientDictionary.WonderLocationState.UnderAttack)
				state = Language.Locations_Dialog.Siege;
			else if (System.WonderState == ClientDictionary.WonderLocationState.UnderProtection)
				state = Language.Locations_Dialog.UnderProtection;
				
			Info =
				" [dca563]" +
				(string)string.Format(Language.Types_Of_System_Messages.Message[(int)System.SubType], "[ffe49c]" + state + "[-]") + "[-] ";
		}
			break;

		case SystemMailType.DignityLocked:
		{
			Info =
				" [dca563]" +
				(string)Language.Types_Of_System_Messages.Message[(int)System.SubType] + "[-]";
		}
			break;

		case SystemMailType.DignityAvailable:
		{
			Info =
				" [dca563]" + string.Format(Language.Types_Of_System_Messages.Message[26].Value, "[ffe49c]" + Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)System.DignityId].Value + "[-]") + "[-] ";
		}
			break;
		}

		// CoordsVisible, PrefabHeight and PreferableSize all test the same two subtypes. Changing
		// one without the others makes the reported size disagree with the prefab.
		CoordsVisible = System.SubType == SystemMailType.WonderLocked || System.SubType == SystemMailType.WonderAttacked;
		IconPosition = new Vector3(GetIconX(), GetIconY());
		if(System.SubType == SystemMailType.DignityLocked || System.SubType == SystemMailType.DignityAvailable)
		{
			AvatarVisible = true;
			LoadAvatar();
		}
		else
		{
			AvatarVisible = false;
		}

		// DignityAvailable shows the dignity's own image. Every other subtype, DignityLocked
		// included, shows the kingdom's wonder icon.
		SetImage(IconProperty, (System.SubType == SystemMailType.DignityAvailable) ? Game.Dictionary.Dignities[System.DignityId].Image : GetWonderIcon());

		DignityCornersVisible = System.SubType == SystemMailType.DignityAvailable;

		// The highlight starts disabled and is then toggled by OnItemOver and OnItemOut.
		if (ContentTransform.Find("Effect") != null)
		{
			_effect = ContentTransform.Find("Effect").gameObject;
			if (_effect != null)
			{
				_effectWidget = _effect.GetComponent<UIWidget>();
			}
			EffectSetActive(false);
		}

		// Must come after CoordsVisible is set: with coordinates the block is 350 tall, without
		// them 312.
		PrefabHeight = CoordsVisible ? 350 : 312;

		UpdateVerticalLayout();
	}

	/// <summary>
	/// Unsubscribing here stops a statistic reply that arrives after cleanup from opening a panel.
	/// </summary>
	public override void Clean()
	{
		base.Clean();
		Game.EnemyManager.StatisticReceived -= StatisticReceived;
	}

	public override Point PreferableSize
	{
		get
		{
			// The width comes from the base measurement, which is always 768. The height repeats
			// the PrefabHeight rule, so WonderAttacked gives 768 by 350 and DignityLocked gives
			// 768 by 312.
			return new Point(base.PreferableSize.X, (System.SubType == SystemMailType.WonderLocked || System.SubType == SystemMailType.WonderAttacked) ? 350 : 312);
		}
	}
	
	private void LoadAvatar()
	{
		Helper.LoadUserAvatar(System.DignityApplyLeader.Photo, AvatarProperty);
	}

	/// <summary>
	/// One-shot handler: it unsubscribes before opening EnemyPlayerPanel with the statistic under
	/// the "user" key.
	/// </summary>
	private void StatisticReceived(UserStatistic v)
	{
	    Game.EnemyManager.StatisticReceived -= StatisticReceived;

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
	
	/// <summary>
	/// Does nothing when the prefab has no Effect child carrying a UIWidget.
	/// </summary>
	private void EffectSetActive(bool active)
	{
		if (_effectWidget == null)
			return;
		
		_effectWidget.enabled = active;
	}
	
}
