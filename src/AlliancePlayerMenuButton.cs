/*
 * One action button in the alliance player menu, chosen by an integer cast to ButtonsIds. On
 * creation it decides whether the action is available and sets the icon and text. Unavailable
 * buttons are drawn at half alpha and ignore press and click. Click routes to the matching action,
 * each of which opens another panel or edits the chat input.
 */
using System;
using UnityEngine;
using EZData;
using Data;
using Braredex.Vikings.Server.API;

public class AlliancePlayerMenuButton : DynamicControl
{
	#region Public types

	/// <summary>
	/// The numeric values match the integer ids given to the constructor.
	/// </summary>
	public enum ButtonsIds
	{
		CopyName = 0,
		SendMessage = 1,
		SendResources = 2,
		SendReinforcement = 3,
		SendGift = 4,
	}

	#endregion

	#region Private fields

	private readonly ButtonsIds _id;
	private readonly AllianceMemberData _allianceMemberData;
	private bool _isEnabled;

	#endregion

	#region Private properties

	private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
	private readonly Property<Texture2D> _privateIconProperty = new Property<Texture2D>();
	private readonly Property<string> _privateTextProperty = new Property<string>();

	#endregion

	#region Public properties

	public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
	public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

	public Property<Texture2D> IconProperty { get { return _privateIconProperty; } }
	public Texture2D Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); } }
	
	public Property<string> TextProperty { get { return _privateTextProperty; } }
	public string Text { get { return TextProperty.GetValue(); } set { TextProperty.SetValue(value); } }

	#endregion

	#region Constructor

	public AlliancePlayerMenuButton(int id, AllianceMemberData allianceMemberData)
		:base ("AlliancePanel/AlliancePlayerMenuButton")
	{
		// An int outside the enum gives a value that matches no case, so the button gets no icon
		// or text and its click does nothing.
		_id = (ButtonsIds) id;
		_allianceMemberData = allianceMemberData;
	}

	#endregion

	#region Click methods

	public void Click()
	{
		if (!_isEnabled)
		{
			return;
		}
		switch (_id)
		{
			case ButtonsIds.SendMessage:
				SendMessage();
				break;
			case ButtonsIds.SendReinforcement:
				// Reinforcement requires attack units or spies in the current city. Otherwise an
				// alert is shown whose close action goes back.
				bool hasAttackUnits = DataHelper.HasUnits(MarchType.Attack, CoreBase.Game.User.CurrentCityId);
				bool hasSpies = DataHelper.HasUnits(MarchType.Spy, CoreBase.Game.User.CurrentCityId);
				if (!hasAttackUnits && !hasSpies)
				{
                    PanelManager.OpenAlertDialog(Language.Message.Attention, Language.Message.NoAvailableForces, PanelManager.Back
					                           , Language.Common.Close,null);
					return;
				}
				SendReinforcement();
				break;
			case ButtonsIds.SendResources:
				SendResources();
				break;
			case ButtonsIds.SendGift:
				SendGift();
				break;
			case ButtonsIds.CopyName:
				CopyName();
				break;
		}
	}

	public void PressStart()
	{
		if (!_isEnabled)
		{
			return;
		}
		ClickEffectEnable = true;
	}

	public void PressEnd()
	{
		if (!_isEnabled)
		{
			return;
		}
		ClickEffectEnable = false;
	}

	#endregion

	#region Protected methods

	protected override void CreateControls()
	{
		base.CreateControls();
		UpdateIsEnable();
		UpdateInfo();
	}

	#endregion

	#region Private methods

	private void UpdateIsEnable()
	{
		// Starts enabled, so SendMessage and CopyName are always usable. SendGift is always
		// disabled.
		_isEnabled = true;
		switch (_id)
		{
			case ButtonsIds.SendGift:
				_isEnabled = false;
				break;
			case ButtonsIds.SendResources:
				// Resources need the member in the viewer's kingdom, a Market building in the
				// data, and a view for that building in the city view.
				_isEnabled = _allianceMemberData.User.Location != null && CoreBase.Game.User.CurrentCity.KingdomId == _allianceMemberData.User.Location.Point.Z;
				if (_isEnabled)
				{
					BuildingData buildingData = DataHelper.GetBuildingByType(DictionaryInfo.BuildingType.Market);
					if (buildingData == null)
					{
						_isEnabled = false;
					}
					else
					{
						BuildingView buildingView = CityView_v2.Instance.GetBuildingViewByKey(buildingData.Key);
						if (buildingView == null)
						{
							_isEnabled = false;    
						}
					}
				}
				break;
			case ButtonsIds.SendReinforcement:
				_isEnabled = _allianceMemberData.User.Location != null && CoreBase.Game.User.CurrentCity.KingdomId == _allianceMemberData.User.Location.Point.Z;
				break;
		}
		if (!_isEnabled)
		{
			// Dims the whole button. PressStart, PressEnd and Click already return early when the
			// button is disabled.
			UIWidget.alpha = 0.5f;
		}
	}

	private void UpdateInfo()
	{
		switch (_id)
		{
			case ButtonsIds.SendMessage:
				SetImageFromResource(IconProperty, "AllianceButtons/pismo", false, false);
				Text = Language.Alliance_PlayerIn_PlayerMenu_Screen.SendMessage;
				break;
			case ButtonsIds.SendReinforcement:
				SetImageFromResource(IconProperty, "AllianceButtons/podkreplenie", false, false);
				Text = Language.Alliance_PlayerIn_PlayerMenu_Screen.SendReinforcements;
				break;
			case ButtonsIds.SendResources:
				SetImageFromResource(IconProperty, "AllianceButtons/pomosh", false, false);
				Text = Language.Alliance_PlayerIn_PlayerMenu_Screen.SendResources;
				break;
			case ButtonsIds.SendGift:
				SetImageFromResource(IconProperty, "AllianceButtons/bonus", false, false);
				Text = Language.Alliance_PlayerIn_PlayerMenu_Screen.SendPresent;
				break;
			case ButtonsIds.CopyName:
				SetImageFromResource(IconProperty, "AllianceButtons/kopirovat_imya", false, false);
				Text = Language.Chat_Dialog.CopyName;
				break;
		}
	}

	private void SendMessage()
	{
		PanelData panelData = new PanelData();
		panelData.Set("leader", _allianceMemberData.User);
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		PanelManager.Instance.OpenPanel(IoCSetup.ResolveType<EnemyAllianceLeaderWriteMailPanel>(), panelData, -1f);
	}

	private void SendReinforcement()
	{
		if (_allianceMemberData.User.Location == null)
		{
			return;
		}
		// Builds a world target from the member's location point, which the send-units panel and
		// the march check use.
		WorldLocationData locationData = new WorldLocationData(_allianceMemberData.User.Location.Point, _allianceMemberData.User.Location, 0f);
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		// The second argument is whether the target is not the player's own location.
		if (!MarchManager.CanSendMarch(CoreBase.Game.User.CurrentCityId, !locationData.IsMyLocation))
		{
			return;
		}
		PanelManager.ShowWorldSendUnitsPanel(locationData, MarchType.Reinforcement);
	}

	private void SendResources()
	{
		if (_allianceMemberData.User.Location == null)
		{
			return;
		}
		if (!MarchManager.CanSendMarch(CoreBase.Game.User.CurrentCityId))
		{
			return;
		}
		// The source city id comes from this control's panel data.
		PanelManager.OpenSendResourcePanel(_allianceMemberData, Data.CityId);
	}

	private void SendGift()
	{
		SoundManager.Instance.PlaySoundByName("click_base", string.Empty);
		CoreBase.LogWarning("SendGift");
	}
    /// <summary>
    /// Reads the chat input control and chat data from panel data. It inserts the trimmed "First
    /// Last" name into the chat input, focuses it and goes back. If the chat control has no
    /// instance, it only goes back. Trim covers an empty part, for example "Ann" and "" give "Ann".
    /// </summary>
    void CopyName()
    {
        var chatContoll = Data.Get<ChatInputFieldControl>("ChatContoll");
        var chatData = Data.Get<ChatData>("ChatData");

        if(chatContoll.Instance == null)
        {
            PanelManager.Back();
            return;
        }
        UIInputEx input = chatContoll.Instance.gameObject.GetComponentInChildren<UIInputEx>();
        string name = chatData.FirstName + " " + chatData.LastName;
        input.InsertWithSpacing(name.Trim(), true, true);
        input.OnSelectEvent();
        PanelManager.Back();
    }
	#endregion
}
