/*
 * Shows a countdown until the gold mine location disappears. The constructor keeps the
 * LocationData. CreateControls plays the location sound, sets the labels and turns the timer on
 * only if time is left. FrameUpdate then rewrites the time text from the location each frame until
 * it reaches zero.
 */
using EZData;

using UnityEngine;
using Data;

public class WorldGoldMineTimeEllapsedControl : DynamicControl
{
	#region TextProperty

	private readonly Property<string> _privateTextProperty = new Property<string>();

	public Property<string> TextProperty
	{
		get { return _privateTextProperty; }
	}

	public string Text
	{
		get { return TextProperty.GetValue(); }
		set { TextProperty.SetValue(value); }
	}

	#endregion

	#region TimeValueProperty

	private readonly Property<string> _privateTimeValueProperty = new Property<string>();

	public Property<string> TimeValueProperty
	{
		get { return _privateTimeValueProperty; }
	}

	public string TimeValue
	{
		get { return TimeValueProperty.GetValue(); }
		set { TimeValueProperty.SetValue(value); }
	}

	#endregion

	#region CaptionProperty

	private readonly Property<string> _privateCaptionProperty = new Property<string>();

	public Property<string> CaptionProperty
	{
		get { return _privateCaptionProperty; }
	}

	public string Caption
	{
		get { return CaptionProperty.GetValue(); }
		set { CaptionProperty.SetValue(value); }
	}

	#endregion

	#region TimerEnabledProperty

	/// <summary>
	/// Acts as the stop switch for FrameUpdate; nothing in this class turns it back on once it is
	/// false.
	/// </summary>
	private readonly Property<bool> _privateTimerEnabledProperty = new Property<bool>();

	public Property<bool> TimerEnabledProperty
	{
		get { return _privateTimerEnabledProperty; }
	}

	public bool TimerEnabled
	{
		get { return TimerEnabledProperty.GetValue(); }
		set { TimerEnabledProperty.SetValue(value); }
	}

	#endregion

	private readonly LocationData _location;

	public WorldGoldMineTimeEllapsedControl(LocationData location) : base("World/KingdomsBattle/WorldGoldMineTimeEllapsedControl")
	{
		_location = location;
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		SoundManager.Instance.PlaySoundByName("gold_of_god_location", string.Empty);

		TimerEnabled = _location.GoldMineKbLeftTime > 0;
		
		Text = Language.Locations_Dialog.GoldOfTheGodsTimer_Text;
		Caption = Language.Locations_Dialog.GoldMineDisappear;
	}

	/// <summary>
	/// The time is formatted before the zero check, so the last update shows a value at or below
	/// zero before the timer stops. Example: if the left time reads 2, 1, then 0 on successive
	/// frames, the text updates three times, and the next frame returns early.
	/// </summary>
	protected override void FrameUpdate()
	{
		base.FrameUpdate();

		if (_location == null || !TimerEnabled)
		{
			return;
		}

		TimeValue = Helper.SecondsToString(_location.GoldMineKbLeftTime, " ");

		if (_location.GoldMineKbLeftTime <= 0)
		{
			TimerEnabled = false;
		}
	}
}
