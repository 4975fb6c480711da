/*
 * Shows one other pairing of two kingdoms: their wonder icons, names with ids, rounded points and
 * a bar value giving the first kingdom's share of the total points. The layout prefab depends on
 * which kingdom leads, and every value is filled once in CreateControls from the pair passed to
 * the constructor.
 */
using EZData;
using UnityEngine;

public class KingdomsCompetitionOtherWarsBlock : DynamicControl
{
	private readonly CompetitionKingdomsPair _pair;

	private readonly Property<Texture2D> _privateKingdomIcon1Property = new Property<Texture2D>();
	private readonly Property<Texture2D> _privateKingdomIcon2Property = new Property<Texture2D>();
	private readonly Property<string> _privateKingdomPoints1Property = new Property<string>();
	private readonly Property<string> _privateKingdomPoints2Property = new Property<string>();
	private readonly Property<string> _privateKingdomName1Property = new Property<string>();
	private readonly Property<string> _privateKingdomDescription1Property = new Property<string>();
	private readonly Property<string> _privateKingdomName2Property = new Property<string>();
	private readonly Property<string> _privateKingdomDescription2Property = new Property<string>();

	private readonly Property<float> _privateScrollValueFirstProperty = new Property<float>();
	private readonly Property<float> _privateScrollValueSecondProperty = new Property<float>();

	/// <summary>
	/// Type1 is used when the first kingdom has at least as many points, ties included; otherwise
	/// Type2.
	/// </summary>
	public KingdomsCompetitionOtherWarsBlock(CompetitionKingdomsPair pair) : base(pair.KingdomPoints1 >= pair.KingdomPoints2 ? "Competitions/Kingdom/KingdomsCompetitionOtherWarsBlockType1" : "Competitions/Kingdom/KingdomsCompetitionOtherWarsBlockType2")
	{
		_pair = pair;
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

	public Property<string> KingdomDescription1Property
	{
		get { return _privateKingdomDescription1Property; }
	}

	public string KingdomDescription1
	{
		get { return KingdomDescription1Property.GetValue(); }
		set { KingdomDescription1Property.SetValue(value); }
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

	public Property<string> KingdomDescription2Property
	{
		get { return _privateKingdomDescription2Property; }
	}

	public string KingdomDescription2
	{
		get { return KingdomDescription2Property.GetValue(); }
		set { KingdomDescription2Property.SetValue(value); }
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

	protected override void CreateControls()
	{
		base.CreateControls();

		// Both kingdom ids must exist in KingdomsById, since lookups are by indexer.
		SetImage(KingdomIcon1Property, DataHelper.GetWonderById(CoreBase.Game.KingdomManager.KingdomsById[_pair.KingdomId1].WonderType).WonderMapIcon);
		SetImage(KingdomIcon2Property, DataHelper.GetWonderById(CoreBase.Game.KingdomManager.KingdomsById[_pair.KingdomId2].WonderType).WonderMapIcon);
		// Points are rounded to whole numbers and shown with "," group separators and no decimals.
		KingdomPoints1 = Helper.FormatNumberWithSeparator(System.Math.Round(_pair.KingdomPoints1), 0, ",");
		KingdomPoints2 = Helper.FormatNumberWithSeparator(System.Math.Round(_pair.KingdomPoints2), 0, ",");

		var total = _pair.KingdomPoints1 + _pair.KingdomPoints2;

		// The second bar stays full while the first is drawn over it at the first kingdom's share.
		ScrollValueSecond = 1f;
		if (total > 0d)
		{
			// Share rounded to two decimals: 150 against 50 gives 150 / 200 = 0.75; 1 against 2
			// gives 0.33.
			var pixelRelationX2 = System.Math.Round(_pair.KingdomPoints1 / total, 2);
			ScrollValueFirst = (float) pixelRelationX2;
		}
		else
		{
			// With no points on either side, the bar is split evenly.
			ScrollValueFirst = 0.5f;
		}
		
		// Names are shown as the kingdom name followed by " #" and its id.
		KingdomName1 = CoreBase.Game.KingdomManager.KingdomsById[_pair.KingdomId1].Name + " #" + _pair.KingdomId1;
		KingdomName2 = CoreBase.Game.KingdomManager.KingdomsById[_pair.KingdomId2].Name + " #" + _pair.KingdomId2;
	}
}
