/*
 * Drives the city-view button that shows how many alliance help requests the user has, and opens
 * the alliance help panel for the user's alliance when clicked. Init hooks one handler to
 * help-request changes, game start and view switches. That handler refreshes the bound count and
 * shows the button only in the city view when the count is above zero. It then asks the shared GUI
 * to lay out the bottom-right buttons again.
 */
using Data;
using EZData;

public class AllianceHelpButton : OutdoorMapControl
{
	private readonly EZData.Property<int> _privateCountProperty = new Property<int>();

	public Property<int> CountProperty
	{
		get { return _privateCountProperty; }
	}

	public int Count
	{
		get { return CountProperty.GetValue(); }
		set { CountProperty.SetValue(value); }
	}

	private readonly EZData.Property<bool> _privateClickEffectEnableProperty = new Property<bool>();

	public Property<bool> ClickEffectEnableProperty
	{
		get { return _privateClickEffectEnableProperty; }
	}

	public bool ClickEffectEnable
	{
		get { return ClickEffectEnableProperty.GetValue(); }
		set { ClickEffectEnableProperty.SetValue(value); }
	}

	public void Click()
	{
		SoundManager.Instance.PlaySoundByName("click_base");
		PanelData data = new PanelData();
		// The panel gets the alliance id through PanelData under the "allianceId" key, so this
		// assumes the user has an alliance object.
		data.Set("allianceId", CoreBase.Game.User.Alliance.Id);
		PanelManager.Instance.OpenPanel(typeof(AllianceHelpPanel), data);
	}

	public void ClickStart()
	{
		ClickEffectEnable = true;
	}

	public void ClickEnd()
	{
		ClickEffectEnable = false;
	}

	public override void Init()
	{
		base.Init();
		CoreBase.Game.AllianceManager.AllianceHelpRequestsChanged += RequestChangedHandler;
		CoreBase.Game.GameStarted += RequestChangedHandler;
		ViewSwitcher.Instance.Changed += RequestChangedHandler;
	}

	void RequestChangedHandler()
	{
		// Before a user exists the handler changes nothing, so Count and Visible keep their
		// earlier values.
		if (CoreBase.Game.User == null)
		{
			return;
		}
		Count = CoreBase.Game.User.AllianceHelpRequests.Count;
		Visible = ViewSwitcher.Instance.CurrentViewType == GUILocationType.City && Count > 0;
		// Layout runs after Visible is set, so the row is arranged with this button already shown
		// or hidden.
		Ngui.gui.Common.UpdateRightBottomButtons();
	}

	private struct ScreenParam
	{
		public ScreenParam(int offset, int height) : this()
		{
			Offset = offset;
			Height = height;
		}

		public int Offset { get; private set; }
		public int Height { get; private set; }
	}
}
