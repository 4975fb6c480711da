/*
 * Shows one of the user's active boosts as bindable values: description, remaining time as text
 * and as seconds, progress fraction, icon, and an info link for skin effects. The constructor
 * starts a coroutine on PanelManager that calls UpdateData and repeats it every second while
 * _isActive stays true. UpdateData looks the boost up in the user's Boosts by _type. Once the
 * boost is gone it marks the item inactive and calls Clean, which stops that coroutine. Subclasses
 * override UpdateData and must set _isActive themselves to keep the loop going.
 */
using System.Collections;
using Data;
using EZData;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ActiveBoostItem : DynamicControl
{
	/// <summary>
	/// Set by each UpdateData pass. The update loop ends after the first pass that leaves it false,
	/// and that can be the very first pass, since it starts false.
	/// </summary>
	protected bool _isActive;

	private readonly Property<string> _privateDescriptionProperty = new Property<string>();

	private readonly Property<string> _privateMoreAboutProperty = new Property<string>();

	private readonly Property<string> _privateRemainingTimeProperty = new Property<string>();

    private readonly Property<double> _privateTimeSecondsProperty = new Property<double>();

	private readonly Property<float> _privateProgressProperty = new Property<float>();

	private readonly Property<Texture2D> _privateIconTextureProperty = new Property<Texture2D>();

	private readonly Property<bool> _privateIsInfoProperty = new Property<bool>();

	private readonly Property<bool> _privateUberEffectEnableProperty = new Property<bool>();

	private readonly BoostType _type;

	/// <summary>
	/// Kept so Clean stops exactly this coroutine. It is assigned before StartCoroutine because the
	/// first pass may already call Clean.
	/// </summary>
	private IEnumerator _updateCoroutine;

	public Property<string> DescriptionProperty => _privateDescriptionProperty;

	public string Description
	{
		get
		{
			return DescriptionProperty.GetValue();
		}
		set
		{
			DescriptionProperty.SetValue(value);
		}
	}

	public Property<string> MoreAboutProperty => _privateMoreAboutProperty;

	public string MoreAbout
	{
		get
		{
			return MoreAboutProperty.GetValue();
		}
		set
		{
			MoreAboutProperty.SetValue(value);
		}
	}

	public Property<string> RemainingTimeProperty => _privateRemainingTimeProperty;

	public string RemainingTime
	{
		get
		{
			return RemainingTimeProperty.GetValue();
		}
		set
		{
			RemainingTimeProperty.SetValue(value);
		}
	}

	public Property<double> TimeSecondsProperty => _privateTimeSecondsProperty;

    public double TimeSeconds
	{
		get
		{
			return TimeSecondsProperty.GetValue();
		}
		set
		{
			// Setting the seconds also rewrites RemainingTime, so the text and the number never
			// disagree.
			RemainingTime = Helper.SecondsToString(value, " ");
			TimeSecondsProperty.SetValue(value);
		}
	}

	public Property<float> ProgressProperty => _privateProgressProperty;

	public float Progress
	{
		get
		{
			return ProgressProperty.GetValue();
		}
		set
		{
			ProgressProperty.SetValue(value);
		}
	}

	public Property<Texture2D> IconTextureProperty => _privateIconTextureProperty;

	public Texture2D IconTexture
	{
		get
		{
			return IconTextureProperty.GetValue();
		}
		set
		{
			IconTextureProperty.SetValue(value);
		}
	}

	public Property<bool> IsInfoProperty => _privateIsInfoProperty;

	public bool IsInfo
	{
		get
		{
			return IsInfoProperty.GetValue();
		}
		set
		{
			IsInfoProperty.SetValue(value);
		}
	}

	public Property<bool> UberEffectEnableProperty => _privateUberEffectEnableProperty;

	public bool UberEffectEnable
	{
		get
		{
			return UberEffectEnableProperty.GetValue();
		}
		set
		{
			UberEffectEnableProperty.SetValue(value);
		}
	}

	public ActiveBoostItem(BoostType type)
		: base("ActiveBoostItem")
	{
		_type = type;
		_updateCoroutine = UpdateCoroutine();
		// Unity runs a started coroutine up to its first yield at once. So UpdateData, or a
		// subclass override of it, runs here, before the lines below and before any subclass
		// constructor body.
		PanelManager.Instance.StartCoroutine(_updateCoroutine);
		MoreAbout = string.Empty;
		if (_type == BoostType.SkinEffects)
		{
			IsInfo = true;
			MoreAbout = "[u]" + Language.Bank_Dialog.MoreInfoOnItemBonuses + "[-]";
		}
	}

	public void PressStart()
	{
		UberEffectEnable = true;
	}

	public void PressEnd()
	{
		UberEffectEnable = false;
	}

	private IEnumerator UpdateCoroutine()
	{
		while (true)
		{
			UpdateData();
			if (!_isActive)
			{
				break;
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public override void Clean()
	{
		PanelManager.Instance.StopCoroutine(_updateCoroutine);
		_updateCoroutine = null;
		base.Clean();
	}

	public virtual void UpdateData()
	{
		if (CoreBase.Game.User == null)
		{
			return;
		}
		if (!CoreBase.Game.User.Boosts.TryGetValue(_type, out BoostData boost))
		{
			_isActive = false;
			Clean();
			return;
		}
		_isActive = true;
		Description = GetLocalizedActiveBoostDescription(boost);
		TimeSeconds = boost.RemainingTime;
		// Fraction of the boost already elapsed. For example, TotalTime 3600 and RemainingTime 900
		// give 1 - 0.25 = 0.75. A zero TotalTime gives 0 instead of dividing by zero.
		Progress = ((boost.TotalTime != 0f) ? (1f - boost.RemainingTime / boost.TotalTime) : 0f);
		// The icon of the item that granted the boost is preferred; the icon of the boost type is
		// the fallback.
		if (CoreBase.Game.Dictionary.Items.TryGetValue(boost.BoostItemId, out var boostItem))
		{
			SetImage(IconTextureProperty, boostItem.IconURL);
			return;
		}
		string iconPath = CoreBase.Game.Dictionary.BoostTypes[_type].IconPath;
		SetImage(IconTextureProperty, iconPath);
	}

	protected static string GetLocalizedActiveBoostDescription(BoostData boostData)
	{
		// The enum value is the index into the description table. BuildingSkin text is returned
		// unformatted. Other ids inside the table put Value into the {0} slot of a non-empty text,
		// and every other case yields an empty string.
		int boostIndex = (int)boostData.Id;
		if (boostData.Id == BoostType.BuildingSkin)
		{
			return (string)Language.Boosts.ActiveBoostsDescription[boostIndex];
		}
		if (boostIndex < Language.Boosts.ActiveBoostsDescription.Count)
		{
			return string.IsNullOrEmpty((string)Language.Boosts.ActiveBoostsDescription[boostIndex]) ? string.Empty : string.Format((string)Language.Boosts.ActiveBoostsDescription[boostIndex], boostData.Value);
		}
		return string.Empty;
	}
}
