/*
 * Shows the VIP status bar: the title, the word for active or inactive, and, while active, the
 * remaining time. UpdateBlock rebuilds the caption from the user's status and runs again whenever
 * the VIP status manager reports a change. FrameUpdate then refreshes the timer part every frame
 * from the cached status word.
 */
using EZData;

public class VipExpBarControl : HeroSpellPowerBarControl
{
	private readonly Property<bool> _privateIsActiveProperty = new Property<bool>();

	private readonly Property<string> _privateVipCaptionTextProperty = new Property<string>();

	/// <summary>
	/// Status word alone, without the timer; FrameUpdate appends a fresh time to it each frame.
	/// </summary>
	private string _vipCaptionText;

	private string _timerText;

	public Property<bool> IsActiveProperty
	{
		get
		{
			return _privateIsActiveProperty;
		}
	}

	public bool IsActive
	{
		get
		{
			return IsActiveProperty.GetValue();
		}
		set
		{
			IsActiveProperty.SetValue(value);
		}
	}

	public Property<string> VipCaptionTextProperty
	{
		get
		{
			return _privateVipCaptionTextProperty;
		}
	}

	public string VipCaptionText
	{
		get
		{
			return VipCaptionTextProperty.GetValue();
		}
		set
		{
			VipCaptionTextProperty.SetValue(value);
		}
	}

	public VipExpBarControl()
		: base("Vip/VipExpBarControl")
	{
	}

	public override void Clean()
	{
		base.Clean();
		// Pairs with the subscription in CreateControls so a cleaned control receives no more
		// status events.
		CoreBase.Game.VipStatusManager.Changed -= VipStatusChangedHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		Title = Language.Vip_Dialog.Win_Name;
		UpdateBlock();
		CoreBase.Game.VipStatusManager.Changed += VipStatusChangedHandler;
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		VipCaptionText = _vipCaptionText;
		if (IsActive)
		{
			// While game or user data is missing, the frame passes with the caption lacking a
			// timer, since it was just reset to the bare status word.
			if (CoreBase.Game == null)
			{
				return;
			}
			if (CoreBase.Game.User == null)
			{
				return;
			}
			if (CoreBase.Game.User.VipStatusData == null)
			{
				return;
			}
			_timerText = Helper.SecondsToString(CoreBase.Game.User.VipStatusData.RemainingTime, " ");
			VipCaptionText = VipCaptionText + " " + _timerText;
		}
	}

	protected void UpdateBlock()
	{
		string str = ((CoreBase.Game.User.VipStatus != VipStatusType.Active) ? Language.Vip_Dialog.Inactive : Language.Vip_Dialog.Active);
		_vipCaptionText = str;
		IsActive = CoreBase.Game.User.VipStatus == VipStatusType.Active;
		_timerText = Helper.SecondsToString(CoreBase.Game.User.VipStatusData.RemainingTime, " ");
		VipCaptionText = _vipCaptionText + (IsActive ? (" " + _timerText) : string.Empty);
	}

	private void VipStatusChangedHandler(VipStatusData data)
	{
		UpdateBlock();
	}
}
