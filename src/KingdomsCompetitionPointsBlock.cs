/*
 * Shows the head-to-head score of the user's kingdom against its opponent in the opened
 * competition, with icons, names, rounded points and a share bar. CreateControls works out which
 * side of the info pair is the user's, stores both in the two private KingdomData values, and
 * fills the display from them. The click handlers reuse those ids to open the kingdom location
 * dialog, and the press handlers switch click highlight effects on and off.
 */
using EZData;
using UnityEngine;

public class KingdomsCompetitionPointsBlock : DynamicControl
{
	private CompetitionData _competitionData;
	/// <summary>
	/// Left-hand side of the display; CreateControls sets it and KingdomClick1 reads it.
	/// </summary>
	private KingdomData _myKingdom;
	/// <summary>
	/// Right-hand side; this kingdom may be absent from KingdomsById, so every use checks for it
	/// first.
	/// </summary>
	private KingdomData _enemyKingdom;

	private readonly Property<Texture2D> _privateKingdomIcon1Property = new Property<Texture2D>();
	private readonly Property<Texture2D> _privateKingdomIcon2Property = new Property<Texture2D>();
	private readonly Property<string> _privateKingdomPoints1Property = new Property<string>();
	private readonly Property<string> _privateKingdomPoints2Property = new Property<string>();
	private readonly Property<string> _privateKingdomName1Property = new Property<string>();
	private readonly Property<string> _privateKingdomName2Property = new Property<string>();

	private readonly Property<float> _privateScrollValueFirstProperty = new Property<float>();
	private readonly Property<float> _privateScrollValueSecondProperty = new Property<float>();
	private readonly Property<bool> _privateClickEffectEnable1Property = new Property<bool>();
	private readonly Property<bool> _privateClickEffectEnable2Property = new Property<bool>();

	public KingdomsCompetitionPointsBlock() : base("Competitions/Kingdom/KingdomsCompetitionPointsBlock")
	{
	}

    public Property<Texture2D> KingdomIcon1Property
    {
        get { return _privateKingdomIcon1Property; }
    }

    public Texture2D KingdomIcon1
    {
        get { return KingdomIcon1Property.GetValue(); }
        set { KingdomIcon1Property.SetValue(value); }
    }

    public Property<Texture2D> KingdomIcon2Property
    {
        get { return _privateKingdomIcon2Property; }
    }

    public Texture2D KingdomIcon2
    {
        get { return KingdomIcon2Property.GetValue(); }
        set { KingdomIcon2Property.SetValue(value); }
    }

    public Property<string> KingdomPoints1Property
    {
        get { return _privateKingdomPoints1Property; }
    }

    public string KingdomPoints1
    {
        get { return KingdomPoints1Property.GetValue(); }
        set { KingdomPoints1Property.SetValue(value); }
    }

    public Property<string> KingdomPoints2Property
    {
        get { return _privateKingdomPoints2Property; }
    }

    public string KingdomPoints2
    {
        get { return KingdomPoints2Property.GetValue(); }
        set { KingdomPoints2Property.SetValue(value); }
    }

    public Property<string> KingdomName1Property
    {
        get { return _privateKingdomName1Property; }
    }

    public string KingdomName1
    {
        get { return KingdomName1Property.GetValue(); }
        set { KingdomName1Property.SetValue(value); }
    }

    public Property<string> KingdomName2Property
    {
        get { return _privateKingdomName2Property; }
    }

    public string KingdomName2
    {
        get { return KingdomName2Property.GetValue(); }
        set { KingdomName2Property.SetValue(value); }
    }

    public Property<float> ScrollValueFirstProperty
    {
        get { return _privateScrollValueFirstProperty; }
    }

    public float ScrollValueFirst
    {
        get { return ScrollValueFirstProperty.GetValue(); }
        set { ScrollValueFirstProperty.SetValue(value); }
    }

    public Property<float> ScrollValueSecondProperty
    {
        get { return _privateScrollValueSecondProperty; }
    }

    public float ScrollValueSecond
    {
        get { return ScrollValueSecondProperty.GetValue(); }
        set { ScrollValueSecondProperty.SetValue(value); }
    }

    public Property<bool> ClickEffectEnable1Property
    {
        get { return _privateClickEffectEnable1Property; }
    }

    public bool ClickEffectEnable1
    {
        get { return ClickEffectEnable1Property.GetValue(); }
        set { ClickEffectEnable1Property.SetValue(value); }
    }

    public Property<bool> ClickEffectEnable2Property
    {
        get { return _privateClickEffectEnable2Property; }
    }

    public bool ClickEffectEnable2
    {
        get { return ClickEffectEnable2Property.GetValue(); }
        set { ClickEffectEnable2Property.SetValue(value); }
    }

    public void KingdomClick1()
    {
	    // Nothing happens before CreateControls has read the opened competition.
	    if (_competitionData == null)
	    {
		    return;
	    }

		var kingdom = CoreBase.Game.KingdomManager.KingdomsById[_myKingdom.Id];
		PanelManager.ShowKingdomLocationDialog(kingdom);
    }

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
		// The opponent opens only when it is known to KingdomsById as well.
		if (_competitionData == null || !CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(_enemyKingdom.Id))
		{
			return;
		}

		var kingdom = CoreBase.Game.KingdomManager.KingdomsById[_enemyKingdom.Id];
		PanelManager.ShowKingdomLocationDialog(kingdom);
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

		// The opened competition and its InfoPair must be set here, since both are read without a
		// check.
		_competitionData = CoreBase.Game.User.CompetitionOpened;

		// By default the user's kingdom is KingdomId2 and the opponent KingdomId1; the check below
		// swaps them when KingdomId1 is the user's.
		_myKingdom = new KingdomData
		{
			Id = _competitionData.InfoPair.KingdomId2,
			Points = _competitionData.InfoPair.KingdomPoints2
		};

		_enemyKingdom = new KingdomData
		{
			Id = _competitionData.InfoPair.KingdomId1,
			Points = _competitionData.InfoPair.KingdomPoints1
		};

		// The user's kingdom is the current city's KingdomId, or the phantom city's Point.Z when a
		// phantom city exists.
		if ((CoreBase.Game.User.CurrentCity.CityPhantom == null && _competitionData.InfoPair.KingdomId1 == CoreBase.Game.User.CurrentCity.KingdomId) ||
			(CoreBase.Game.User.CurrentCity.CityPhantom != null && _competitionData.InfoPair.KingdomId1 == CoreBase.Game.User.CurrentCity.CityPhantom.Point.Z))
		{
			_myKingdom.Id = _competitionData.InfoPair.KingdomId1;
			_myKingdom.Points = _competitionData.InfoPair.KingdomPoints1;

			_enemyKingdom.Id = _competitionData.InfoPair.KingdomId2;
			_enemyKingdom.Points = _competitionData.InfoPair.KingdomPoints2;
		}

		// The user's kingdom is looked up by indexer, so it has to be present in KingdomsById.
		SetImage(KingdomIcon1Property, DataHelper.GetWonderById(CoreBase.Game.KingdomManager.KingdomsById[_myKingdom.Id].WonderType).WonderMapIcon);
		KingdomName1 = CoreBase.Game.KingdomManager.KingdomsById[_myKingdom.Id].Name + " #" + _myKingdom.Id;

		// If the opponent is unknown, its icon and name are left unset, but its points are still
		// shown below.
		if (CoreBase.Game.KingdomManager.KingdomsById.ContainsKey(_enemyKingdom.Id))
		{
			SetImage(KingdomIcon2Property, DataHelper.GetWonderById(CoreBase.Game.KingdomManager.KingdomsById[_enemyKingdom.Id].WonderType).WonderMapIcon);
			KingdomName2 = CoreBase.Game.KingdomManager.KingdomsById[_enemyKingdom.Id].Name + " #" + _enemyKingdom.Id;
		}

		// Math.Round on a double rounds halves to even, so 2.5 shows as 2 and 3.5 as 4, formatted
		// with "," separators.
		KingdomPoints1 = Helper.FormatNumberWithSeparator(System.Math.Round(_myKingdom.Points), 0, ",");
		KingdomPoints2 = Helper.FormatNumberWithSeparator(System.Math.Round(_enemyKingdom.Points), 0, ",");

		var total = _myKingdom.Points + _enemyKingdom.Points;

		ScrollValueSecond = 1f;
		if (total > 0d)
		{
			// The user's share, rounded to two decimals: 300 against 100 gives 300 / 400 = 0.75.
			var pixelRelationX2 = System.Math.Round(_myKingdom.Points / total, 2);
			ScrollValueFirst = (float) pixelRelationX2;
		}
		else
		{
			// When both sides have zero points, the bar is split evenly.
			ScrollValueFirst = 0.5f;
		}
	}

	/// <summary>
	/// Value type, so copying one copies its id and points; CreateControls overwrites the fields of
	/// the stored values in place.
	/// </summary>
	private struct KingdomData
	{
		public int Id;
		public double Points;
	}
}
