/*
 * Shows a head-to-head rating panel for the player's kingdom and its opponent, built from the
 * user's CompetitionRating. CreateControls runs once and fills the bound properties: icons, names,
 * descriptions, rounded point totals and a ratio bar. It first picks which of the two
 * OwnKingdomsPair entries belongs to the player. The own side is then read from that pair's
 * KingdomId1, and the opponent from the other pair's KingdomId2. The click handlers reuse the
 * stored pair index to open the location dialog for either kingdom, and the press handlers toggle
 * a highlight flag for each side.
 */
using Data;
using System;
using Data;
using UnityEngine;

public class KingdomsCompetitionRatingInfoBlock : DynamicControl
{
	/// <summary>
	/// Each EZData property below backs one public property pair, which the view template binds to
	/// by name.
	/// </summary>
	private readonly EZData.Property<Texture2D> _privateKingdomIcon1Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<Texture2D> _privateKingdomIcon2Property = new EZData.Property<Texture2D>();

	private readonly EZData.Property<string> _privateKingdomPoints1Property = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomPoints2Property = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomName1Property = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomDescription1Property = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomName2Property = new EZData.Property<string>();

	private readonly EZData.Property<string> _privateKingdomDescription2Property = new EZData.Property<string>();

	private readonly EZData.Property<bool> _privateClickEffectEnable1Property = new EZData.Property<bool>();

	private readonly EZData.Property<bool> _privateClickEffectEnable2Property = new EZData.Property<bool>();

	/// <summary>
	/// ScrollValueFirst carries the own kingdom's share of the combined points. ScrollValueSecond
	/// is always set to 1 in CreateControls.
	/// </summary>
	private readonly EZData.Property<float> _privateScrollValueFirstProperty = new EZData.Property<float>();

	private readonly EZData.Property<float> _privateScrollValueSecondProperty = new EZData.Property<float>();

	/// <summary>
	/// This field stays null until CreateControls runs, so both click handlers do nothing before
	/// that.
	/// </summary>
	private CompetitionData _competitionData;

	/// <summary>
	/// This is an index into OwnKingdomsPair, either 0 or 1, that points to the player's pair. The
	/// opponent's pair is always at 1 - _myId, so _myId = 1 means the opponent is read from index
	/// 0.
	/// </summary>
	private int _myId;

	public EZData.Property<Texture2D> KingdomIcon1Property => _privateKingdomIcon1Property;

	public Texture2D KingdomIcon1
	{
		get
		{
			return KingdomIcon1Property.GetValue();
		}
		set
		{
			KingdomIcon1Property.SetValue(value);
		}
	}

	public EZData.Property<Texture2D> KingdomIcon2Property => _privateKingdomIcon2Property;

	public Texture2D KingdomIcon2
	{
		get
		{
			return KingdomIcon2Property.GetValue();
		}
		set
		{
			KingdomIcon2Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomPoints1Property => _privateKingdomPoints1Property;

	public string KingdomPoints1
	{
		get
		{
			return KingdomPoints1Property.GetValue();
		}
		set
		{
			KingdomPoints1Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomPoints2Property => _privateKingdomPoints2Property;

	public string KingdomPoints2
	{
		get
		{
			return KingdomPoints2Property.GetValue();
		}
		set
		{
			KingdomPoints2Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomName1Property => _privateKingdomName1Property;

	public string KingdomName1
	{
		get
		{
			return KingdomName1Property.GetValue();
		}
		set
		{
			KingdomName1Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomDescription1Property => _privateKingdomDescription1Property;

	public string KingdomDescription1
	{
		get
		{
			return KingdomDescription1Property.GetValue();
		}
		set
		{
			KingdomDescription1Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomName2Property => _privateKingdomName2Property;

	public string KingdomName2
	{
		get
		{
			return KingdomName2Property.GetValue();
		}
		set
		{
			KingdomName2Property.SetValue(value);
		}
	}

	public EZData.Property<string> KingdomDescription2Property => _privateKingdomDescription2Property;

	public string KingdomDescription2
	{
		get
		{
			return KingdomDescription2Property.GetValue();
		}
		set
		{
			KingdomDescription2Property.SetValue(value);
		}
	}

	public EZData.Property<bool> ClickEffectEnable1Property => _privateClickEffectEnable1Property;

	public bool ClickEffectEnable1
	{
		get
		{
			return ClickEffectEnable1Property.GetValue();
		}
		set
		{
			ClickEffectEnable1Property.SetValue(value);
		}
	}

	public EZData.Property<bool> ClickEffectEnable2Property => _privateClickEffectEnable2Property;

	public bool ClickEffectEnable2
	{
		get
		{
			return ClickEffectEnable2Property.GetValue();
		}
		set
		{
			ClickEffectEnable2Property.SetValue(value);
		}
	}

	public EZData.Property<float> ScrollValueFirstProperty => _privateScrollValueFirstProperty;

	public float ScrollValueFirst
	{
		get
		{
			return ScrollValueFirstProperty.GetValue();
		}
		set
		{
			ScrollValueFirstProperty.SetValue(value);
		}
	}

	public EZData.Property<float> ScrollValueSecondProperty => _privateScrollValueSecondProperty;

	public float ScrollValueSecond
	{
		get
		{
			return ScrollValueSecondProperty.GetValue();
		}
		set
		{
			ScrollValueSecondProperty.SetValue(value);
		}
	}

	public KingdomsCompetitionRatingInfoBlock()
		: base("Competitions/Kingdom/KingdomsCompetitionRatingInfoBlock")
	{
	}

	/// <summary>
	/// Opens the location dialog for the player's own kingdom, which is KingdomId1 of the pair
	/// chosen in CreateControls.
	/// </summary>
	public void KingdomClick1()
	{
		if (_competitionData == null)
		{
			return;
		}
		KingdomData ownKingdome = CoreBase.Game.KingdomManager.KingdomsById[_competitionData.OwnKingdomsPair[_myId].KingdomId1];
		PanelManager.ShowKingdomLocationDialog(ownKingdome);
	}

	/// <summary>
	/// The press start and end handlers turn ClickEffectEnable1 on while the first kingdom is held
	/// down.
	/// </summary>
	public void OnPressStart1()
	{
		ClickEffectEnable1 = true;
	}

	public void OnPressEnd1()
	{
		ClickEffectEnable1 = false;
	}

	public void KingdomClick2()
	{
		// Returns without doing anything when the opponent kingdom is missing from KingdomsById.
		// This is the same check CreateControls uses before it sets the opponent's icon and name.
		if (_competitionData == null || !CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(_competitionData.OwnKingdomsPair[1 - _myId].KingdomId2))
		{
			return;
		}
		KingdomData opponentKingdom = CoreBase.Game.KingdomManager.KingdomsById[_competitionData.OwnKingdomsPair[1 - _myId].KingdomId2];
		PanelManager.ShowKingdomLocationDialog(opponentKingdom);
	}

	public void OnPressStart2()
	{
		ClickEffectEnable2 = true;
	}

	public void OnPressEnd2()
	{
		ClickEffectEnable2 = false;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		// The competition data is read only here, so the displayed values match the rating at the
		// time the control was created.
		_competitionData = CoreBase.Game.User.CompetitionRating;
		// The code starts by assuming the player owns pair 1. Only pair 0 is tested, and any
		// mismatch leaves pair 1 as the player's.
		_myId = 1;
		// A city with a phantom is matched by the phantom's Point.Z instead of the city's
		// KingdomId. For example, a phantom at Z 12 makes pair 0 the player's only when its
		// KingdomId1 is 12.
		if ((CoreBase.Game.User.CurrentCity.CityPhantom == null && _competitionData.OwnKingdomsPair[0].KingdomId1 == CoreBase.Game.User.CurrentCity.KingdomId) || (CoreBase.Game.User.CurrentCity.CityPhantom != null && _competitionData.OwnKingdomsPair[0].KingdomId1 == CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z))
		{
			_myId = 0;
		}
		CompetitionKingdomsPair ownPoint = _competitionData.OwnKingdomsPair[_myId];
		CompetitionKingdomsPair otherPoint = _competitionData.OwnKingdomsPair[1 - _myId];
		SetImage(KingdomIcon1Property, DataHelper.GetWonderById(CoreBase.Game.KingdomManager.KingdomsById[ownPoint.KingdomId1].WonderType).WonderMapIcon, async: false);
		// When the opponent kingdom is unknown, its icon is left unset and KingdomName2 becomes an
		// empty string.
		if (CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(otherPoint.KingdomId2))
		{
			SetImage(KingdomIcon2Property, DataHelper.GetWonderById(CoreBase.Game.KingdomManager.KingdomsById[otherPoint.KingdomId2].WonderType).WonderMapIcon, async: false);
		}
		// Point totals are rounded to whole numbers and then formatted with separators and no
		// decimals, so 12345.6 is shown as 12,346 with a separator.
		KingdomPoints1 = Helper.FormatNumberWithSeparator(Math.Round(ownPoint.KingdomPoints1), 0);
		KingdomPoints2 = Helper.FormatNumberWithSeparator(Math.Round(otherPoint.KingdomPoints2), 0);
		// The bar ratio is own / (own + opponent), rounded to two places. For 300 against 100 it
		// is 0.75, and for 1 against 2 it is 0.33. A zero sum falls back to an even 0.5 instead of
		// dividing by zero.
		double sum = ownPoint.KingdomPoints1 + otherPoint.KingdomPoints2;
		ScrollValueSecond = 1f;
		if (sum > 0.0)
		{
			ScrollValueFirst = (float)Math.Round(ownPoint.KingdomPoints1 / sum, 2);
		}
		else
		{
			ScrollValueFirst = 0.5f;
		}
		// Both kingdom names get a " #" suffix followed by the kingdom id, for example "North
		// #12".
		KingdomName1 = CoreBase.Game.KingdomManager.KingdomsById[ownPoint.KingdomId1].Name + " #" + ownPoint.KingdomId1;
		KingdomName2 = (CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(otherPoint.KingdomId2) ? CoreBase.Game.KingdomManager.KingdomsById[otherPoint.KingdomId2].Name + " #" + otherPoint.KingdomId2 : string.Empty);
		KingdomDescription1 = Language.KingdomsWar.YourKingdom;
		KingdomDescription2 = Language.KingdomsWar.OpponentKingdom;
	}
}
