/*
 * Binds the boost button's display: the icon and remaining time of the ordinary boost that ends
 * soonest, plus the total number of boost items the user holds. Init sets the idle state and
 * subscribes handlers. Game start launches a loop on PanelManager that recomputes the boost
 * display once per second, and game stop halts it. Item changes recount boost items separately
 * from that loop. Press start and press end toggle a click-effect flag.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EZData;
using Data;
using Braredex.Vikings.Server.API.Dictionary;


public class BoostButton : DynamicControl
{
	private readonly EZData.Property<bool> _privateDisplayActiveBoostProperty = new Property<bool>();
	public EZData.Property<bool> DisplayActiveBoostProperty
	{
		get { return _privateDisplayActiveBoostProperty; }
	}
	
	

	#region DisplayActiveBoost
	/// <summary>
	/// Gets or sets the DisplayActiveBoost property.
	/// </summary> 
	public bool DisplayActiveBoost
	{
		get { return DisplayActiveBoostProperty.GetValue(); }
		set { DisplayActiveBoostProperty.SetValue(value); }
	}
	#endregion
	private readonly EZData.Property<bool> _privateDisplayDefaultIconProperty = new Property<bool>();
	public EZData.Property<bool> DisplayDefaultIconProperty
	{
		get { return _privateDisplayDefaultIconProperty; }
	}
	
	

	#region DisplayDefaultIcon
	/// <summary>
	/// Gets or sets the DisplayDefaultIcon property.
	/// </summary> 
	public bool DisplayDefaultIcon
	{
		get { return DisplayDefaultIconProperty.GetValue(); }
		set { DisplayDefaultIconProperty.SetValue(value); }
	}
	#endregion
	private readonly EZData.Property<string> _privateRemainingTimeProperty = new Property<string>();
	public EZData.Property<string> RemainingTimeProperty
	{
		get { return _privateRemainingTimeProperty; }
	}
	
	

	#region RemainingTime
	/// <summary>
	/// Gets or sets the RemainingTime property.
	/// </summary> 
	public string RemainingTime
	{
		get { return RemainingTimeProperty.GetValue(); }
		set { RemainingTimeProperty.SetValue(value); }
	}
	#endregion
	private readonly EZData.Property<Texture2D> _privateIconTextureProperty = new Property<Texture2D>();
	public EZData.Property<Texture2D> IconTextureProperty
	{
		get { return _privateIconTextureProperty; }
	}
	
	

	#region IconTexture
	/// <summary>
	/// Gets or sets the IconTexture property.
	/// </summary> 
	public Texture2D IconTexture
	{
		get { return IconTextureProperty.GetValue(); }
		set { IconTextureProperty.SetValue(value); }
	}
	#endregion

	private readonly EZData.Property<bool> _privateBoostsClickEffectEnableProperty = new Property<bool>();
	public EZData.Property<bool> BoostsClickEffectEnableProperty
	{
		get { return _privateBoostsClickEffectEnableProperty; }
	}
	
	

	#region BoostsClickEffectEnable
	/// <summary>
	/// Gets or sets the BoostsClickEffectEnable property.
	/// </summary> 
	public bool BoostsClickEffectEnable
	{
		get { return BoostsClickEffectEnableProperty.GetValue(); }
		set { BoostsClickEffectEnableProperty.SetValue(value); }
	}
	#endregion

	private readonly EZData.Property<int> _privateItemCountProperty = new Property<int>();
	public EZData.Property<int> ItemCountProperty
	{
		get { return _privateItemCountProperty; }
	}
	
	

	#region ItemCount
	/// <summary>
	/// Gets or sets the ItemCount property.
	/// </summary> 
	public int ItemCount
	{
		get { return ItemCountProperty.GetValue(); }
		// Writing ItemCount also refreshes ItemCountText, so set the count through this property;
		// setting ItemCountProperty directly would leave the text stale.
		set
		{
			ItemCountProperty.SetValue(value);
			ItemCountTextProperty.SetValue(Helper.FormatNumberWithSeparator(value, 0, ",", false));
		}
	}
	#endregion
	private readonly EZData.Property<string> _privateItemCountTextProperty = new Property<string>();
	public EZData.Property<string> ItemCountTextProperty
	{
		get { return _privateItemCountTextProperty; }
	}
	
	

	#region ItemCountText
	/// <summary>
	/// Gets or sets the ItemCountText property.
	/// </summary> 
	public string ItemCountText
	{
		get { return ItemCountTextProperty.GetValue(); }
		set { ItemCountTextProperty.SetValue(value); }
	}

	#endregion

	/// <summary>
	/// Last icon path handed to SetImage; the texture is reloaded only when the chosen path
	/// differs, not on every tick.
	/// </summary>
	private string _currentIconPath;


	/// <summary>
	/// Handle of the running update loop, null when none runs; the null check in
	/// StartUpdateCoroutine stops a second GameStarted from starting a second loop.
	/// </summary>
	private Coroutine coroutine;

	public BoostButton() : base(null)
	{
		
	}

	/// <summary>
	/// Each call adds another subscription to all three events, so call it once per button.
	/// </summary>
	public void Init()
	{
		DisplayActiveBoost = false;
		DisplayDefaultIcon = true;
		BoostsClickEffectEnable = false;
		CoreBase.Game.ItemManager.ItemsChanged += ItemsChangedHandler;
		CoreBase.Game.GameStarted += StartUpdateCoroutine;
		CoreBase.Game.GameStopped += StopUpdateCoroutine;
	}

	public void BoostsPressStart()
	{
		BoostsClickEffectEnable = true;
	}

	public void BoostsPressEnd()
	{
		BoostsClickEffectEnable = false;
	}

	private void StartUpdateCoroutine()
	{
		if (coroutine == null)
		{
			// The loop is hosted by PanelManager.Instance, so stopping it must go through that
			// same instance.
			coroutine = PanelManager.Instance.StartCoroutine(UpdateCoroutine());
		}
	}

	private void StopUpdateCoroutine()
	{
		if (coroutine != null)
		{
			PanelManager.Instance.StopCoroutine(coroutine);
		}

		// Clearing the handle lets the next GameStarted start a fresh loop.
		coroutine = null;
	}

	private IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			UpdateData();
			yield return new WaitForSeconds(1F);
		}
	}

	private void UpdateData()
	{
		// No user or no boosts at all falls back to the default icon.
		if (CoreBase.Game.User == null || CoreBase.Game.User.Boosts.Count == 0)
		{
			ShowDefaultIcon();
			return;
		}
		// Ascending by RemainingTime, so the first boost that passes the filters below ends
		// soonest; e.g. with 30, 120 and 600 seconds left where the 30-second one is a VIP boost,
		// the 120-second boost is chosen.
		IOrderedEnumerable<BoostData> boosts = CoreBase.Game.User.Boosts.Values.OrderBy(item => item.RemainingTime);
		BoostTypeInfo boostTypeInfo;
		BoostData boost = null;
		foreach (BoostData b in boosts)
		{
			if (DataHelper.IsVipBoost(b.Id))
			{
				continue;
			}
			// Wonder-category boosts are skipped too; with no dictionary this test is bypassed and
			// the boost is kept, but the check after the loop then shows the default icon.
			if (CoreBase.Game.Dictionary != null && CoreBase.Game.Dictionary.BoostTypes.TryGetValue(b.Id, out boostTypeInfo) && boostTypeInfo.Category == BoostCategory.Wonder)
			{
				continue;
			}
			boost = b;
			break;
		}
		// Also covers a chosen boost whose id is missing from the dictionary, since its icon path
		// cannot be looked up.
		if (boost == null || CoreBase.Game.Dictionary == null || !CoreBase.Game.Dictionary.BoostTypes.TryGetValue(boost.Id, out boostTypeInfo))
		{
			ShowDefaultIcon();
			return;
		}
		string iconPath = boostTypeInfo.IconPath;
		// For alliance-help boosts, a boost skin on the current city replaces the dictionary icon
		// with the skin's category icon.
		if (boostTypeInfo.Category == BoostCategory.AllianceHelp &&
		    CoreBase.Game.User.CurrentCity.BoostSkin != null)
		{
			iconPath = CoreBase.Game.User.CurrentCity.BoostSkin.Skin.CategoryIcon;
		}
		if (iconPath != _currentIconPath)
		{
			_currentIconPath = iconPath;
			SetImage(IconTextureProperty, _currentIconPath);
		}
		RemainingTime = Helper.SecondsToString(boost.RemainingTime);
		// A boost with zero or negative time left still sets the time text and icon, but shows the
		// default icon instead of the active state.
		bool displayActiveBoost = boost.RemainingTime > 0;
		DisplayActiveBoost = displayActiveBoost;
		DisplayDefaultIcon = !displayActiveBoost;
	}

	private void ShowDefaultIcon()
	{
		DisplayActiveBoost = false;
		DisplayDefaultIcon = true;
	}

	/// <summary>
	/// Ignores both arguments and recounts from scratch; it sums stack counts of every held item
	/// whose type maps to a boost type, e.g. two such item types held 3 and 2 give ItemCount 5.
	/// Items missing from the dictionary are skipped.
	/// </summary>
	private void ItemsChangedHandler(UpdateTypes v1, List<int> v2)
	{
		if (CoreBase.Game.User == null)
		{
			return;
		}
		int count = 0;
		foreach (KeyValuePair<int, ItemData> item in CoreBase.Game.User.Items)
		{
			DictionaryInfo.Item iItemType;
			if (!CoreBase.Game.Dictionary.Items.TryGetValue(item.Key, out iItemType))
			{
				continue;
			}
			BoostType boostType = DataHelper.ItemTypeToBoostType(iItemType.Type);
			
			if (boostType == BoostType.None)
			{
				continue;
			}
			count += item.Value.Count;
		}
		ItemCount = count;
	}
}
