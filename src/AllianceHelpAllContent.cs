/*
 * Shows the player's help points as two "current/target" counters, a help-all button and, once the
 * loyalty target is reached, a countdown row. CreateControls sets the fixed texts once. UpdateData
 * then refreshes the counters, the countdown and the layout values each time the alliance manager
 * raises HelpPointsChanged, and on every frame while the cooldown holds. HasCooldown alone decides
 * the timeout row's visibility, the block height, the button position and the size parameter
 * reported through PreferableSize. Clean must run to detach the event handler that CreateControls
 * attaches.
 */
using System.Linq;
using EZData;
using Braredex.Vikings.Server.API;
using Dictionary = Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class AllianceHelpAllContent : DynamicControl
{
	#region Properties

	/// <summary>
	/// Each value below is kept in an EZData Property that the layout binds to, and the plain
	/// property beside it reads and writes that same Property.
	/// </summary>
	private readonly Property<string> _privateTitleTextProperty = new Property<string>();
	public Property<string> TitleTextProperty
	{
		get { return _privateTitleTextProperty; }
	}

	public string TitleText
	{
		get { return TitleTextProperty.GetValue(); }
		set { TitleTextProperty.SetValue(value); }
	}

	private readonly Property<string> _privateLCaptionProperty = new Property<string>();
	public Property<string> LCaptionProperty
	{
		get { return _privateLCaptionProperty; }
	}

	public string LCaption
	{
		get { return LCaptionProperty.GetValue(); }
		set { LCaptionProperty.SetValue(value); }
	}

	private readonly Property<string> _privateVCaptionProperty = new Property<string>();
	public Property<string> VCaptionProperty
	{
		get { return _privateVCaptionProperty; }
	}

	public string VCaption
	{
		get { return VCaptionProperty.GetValue(); }
		set { VCaptionProperty.SetValue(value); }
	}

	private readonly Property<string> _privateLPointsProperty = new Property<string>();
	public Property<string> LPointsProperty
	{
		get { return _privateLPointsProperty; }
	}

	public string LPoints
	{
		get { return LPointsProperty.GetValue(); }
		set { LPointsProperty.SetValue(value); }
	}

	private readonly Property<string> _privateVPointsProperty = new Property<string>();
	public Property<string> VPointsProperty
	{
		get { return _privateVPointsProperty; }
	}

	public string VPoints
	{
		get { return VPointsProperty.GetValue(); }
		set { VPointsProperty.SetValue(value); }
	}

	private readonly Property<string> _privateTimeoutInfoProperty = new Property<string>();
	public Property<string> TimeoutInfoProperty
	{
		get { return _privateTimeoutInfoProperty; }
	}

	public string TimeoutInfo
	{
		get { return TimeoutInfoProperty.GetValue(); }
		set { TimeoutInfoProperty.SetValue(value); }
	}

	private readonly Property<string> _privateTimeTextProperty = new Property<string>();
	public Property<string> TimeTextProperty
	{
		get { return _privateTimeTextProperty; }
	}

	public string TimeText
	{
		get { return TimeTextProperty.GetValue(); }
		set { TimeTextProperty.SetValue(value); }
	}

	private readonly Property<bool> _privateTimeoutVisibleProperty = new Property<bool>();
	public Property<bool> TimeoutVisibleProperty
	{
		get { return _privateTimeoutVisibleProperty; }
	}

	public bool TimeoutVisible
	{
		get { return TimeoutVisibleProperty.GetValue(); }
		set { TimeoutVisibleProperty.SetValue(value); }
	}

	private readonly Property<string> _privateInfoProperty = new Property<string>();
	public Property<string> InfoProperty
	{
		get { return _privateInfoProperty; }
	}

	public string Info
	{
		get { return InfoProperty.GetValue(); }
		set { InfoProperty.SetValue(value); }
	}

	private readonly Property<string> _privateHelpBtnLabelProperty = new Property<string>();
	public Property<string> HelpBtnLabelProperty
	{
		get { return _privateHelpBtnLabelProperty; }
	}

	public string HelpBtnLabel
	{
		get { return HelpBtnLabelProperty.GetValue(); }
		set { HelpBtnLabelProperty.SetValue(value); }
	}

	private readonly Property<bool> _privateHelpAllEnabledProperty = new Property<bool>();
	public Property<bool> HelpAllEnabledProperty
	{
		get { return _privateHelpAllEnabledProperty; }
	}

	public bool HelpAllEnabled
	{
		get { return HelpAllEnabledProperty.GetValue(); }
		set { HelpAllEnabledProperty.SetValue(value); }
	}

	/// <summary>
	/// Height of the points block, set by UpdatePositions to 80, or to 160 while the countdown row
	/// is shown.
	/// </summary>
	private readonly Property<int> _privatePointsBlockHeightProperty = new Property<int>();
	public Property<int> PointsBlockHeightProperty
	{
		get { return _privatePointsBlockHeightProperty; }
	}

	public int PointsBlockHeight
	{
		get { return PointsBlockHeightProperty.GetValue(); }
		set { PointsBlockHeightProperty.SetValue(value); }
	}

	private readonly Property<Vector3> _privateHelpAllPositionProperty = new Property<Vector3>();
	public Property<Vector3> HelpAllPositionProperty
	{
		get { return _privateHelpAllPositionProperty; }
	}

	public Vector3 HelpAllPosition
	{
		get { return HelpAllPositionProperty.GetValue(); }
		set { HelpAllPositionProperty.SetValue(value); }
	}

	#endregion Properties

	public AllianceHelpAllContent() : base("AlliancePanel/AllianceHelpAllControl")
	{
	}

	public override Point PreferableSize
	{
		// Passes the current cooldown state to the size controller before the base size is read,
		// so the reported size depends on whether the countdown row is shown.
		get
		{
			_preferableSizeController.SetParameter("hasCooldown", HasCooldown);
			return base.PreferableSize;
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		TitleText = Language.Alliance_PlayerIn_HelpClan_Screen.PointsTodayEarned;
		LCaption = Language.Alliance_PlayerIn_HelpClan_Screen.Loyalty;
		VCaption = Language.Alliance_PlayerIn_HelpClan_Screen.Prowess;
		Info = Language.Alliance_PlayerIn_HelpClan_Screen.HelpParticipantsInYourClanTheHigherLevelOfPalaceTheMoreHelpYouCanGet;
		HelpBtnLabel = Language.Common.HelpAll;
		TimeoutInfo =
			Language.Alliance_PlayerIn_HelpClan_Screen.TodayYouEarnedMaximumPointsAbilityGetPointsWillBeAvailableThrough;
		UpdateData();
		// Detached again in Clean; otherwise the manager would keep calling UpdateData on a
		// cleaned control.
		CoreBase.Game.AllianceManager.HelpPointsChanged += PointsHandler;
	}

	protected virtual void UpdatePositions()
	{
		// Both values shift by the same 80 units: with cooldown the block grows from 80 to 160 and
		// the button moves from y -176 to -256, so it stays just under the block.
		PointsBlockHeight = HasCooldown ? 160 : 80;
		HelpAllPosition = new Vector3(368, HasCooldown ? -256 : -176, 0);
	}

	public override void Clean()
	{
		CoreBase.Game.AllianceManager.HelpPointsChanged -= PointsHandler;
		base.Clean();
	}

	private void PointsHandler()
	{
		UpdateData();
	}

	/// <summary>
	/// Builds each counter as current points over a target constant, e.g. loyalty 350 against a
	/// target of 1000 gives 350 and 1000 joined by a slash, each formatted by
	/// FormatNumberWithSeparator with no decimals.
	/// </summary>
	private void UpdateData()
	{
		LPoints = Helper.FormatNumberWithSeparator(CoreBase.Game.User.HelpPointsData.Loyalty, 0) + "/" +
				   Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.GetConstant(Dictionary.CommonConstants.DESIRED_COUNT_POINTS_GET_HIGH_BUFF), 0);
		VPoints = Helper.FormatNumberWithSeparator(CoreBase.Game.User.HelpPointsData.Valor, 0) + "/" +
				   Helper.FormatNumberWithSeparator(CoreBase.Game.Dictionary.GetConstant(Dictionary.CommonConstants.DESIRED_COUNT_POINTS_GET_SUPER_BUFF), 0);

		TimeoutVisible = HasCooldown;
		UpdatePositions();
		// TimeText is rewritten only during cooldown; outside it the old text stays but its row is
		// hidden.
		if (HasCooldown)
		{
			TimeText = Helper.SecondsToString(CoreBase.Game.User.HelpPointsData.RemainingTime);
		}
		// Asks the parent to refresh, since the block height may just have changed.
		Parent.Update();
	}

	public void HelpClick()
	{
		SoundManager.Instance.PlaySoundByName("tap_help");
		// Sends the ids of every pending request in one call; the received-requests tab disables
		// this button when the list is empty.
		CoreBase.Server.Alliance.HelpRequestComplete(CoreBase.Game.User.AllianceHelpRequests.Select(itm => itm.RequestId).ToList());
	}

	protected bool HasCooldown
	{
		// True once loyalty, compared after an int cast, reaches the high-buff target; e.g. with a
		// target of 1000, loyalty 999 gives false and 1000 gives true.
		get { return (int) CoreBase.Game.User.HelpPointsData.Loyalty >= CoreBase.Game.Dictionary.GetConstant(Dictionary.CommonConstants.DESIRED_COUNT_POINTS_GET_HIGH_BUFF); }
	}

	protected override void FrameUpdate()
	{
		base.FrameUpdate();
		// While cooldown holds, UpdateData runs every frame so the countdown text keeps moving;
		// outside it, refreshes come only from HelpPointsChanged.
		if (HasCooldown)
		{
			UpdateData();
		}
	}
}
