/*
 * Tile in the alliance menu. Its integer Type picks the caption and icon when controls are created
 * and chooses the click sound. A click raises Selected with that Type so the owner can tell which
 * entry was chosen. Count is a bound number updated through UpdateCount.
 */
using System;
using EZData;
using UnityEngine;

public class AllianceMenuBlockControl : DynamicControl
{
	#region Public properties

	/// <summary>
	/// Menu entry id passed in by the creator. It drives caption, icon and click sound.
	/// </summary>
	public int Type { get; private set; }

	#endregion

	#region Private properties

	private readonly Property<string> _privateCaptionProperty = new Property<string>();
	private readonly Property<string> _privateIconNameProperty = new Property<string>();
	private readonly Property<int> _privateCountProperty = new Property<int>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
	
	#endregion

	#region Public event

	/// <summary>
	/// Raised with Type on every click. Clean removes all subscribers.
	/// </summary>
	public event ParameterHandler<int> Selected;

	#endregion

	#region Public full properties

	public Property<string> CaptionProperty { get { return _privateCaptionProperty; } }
	public string Caption { get { return CaptionProperty.GetValue(); } set { CaptionProperty.SetValue(value); } }

	public Property<string> IconNameProperty { get { return _privateIconNameProperty; } }
	public string IconName { get { return IconNameProperty.GetValue(); } set { IconNameProperty.SetValue(value); } }

	public Property<int> CountProperty { get { return _privateCountProperty; } }
	public int Count { get { return CountProperty.GetValue(); } set { CountProperty.SetValue(value); } }

    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }
	#endregion

	#region Constructor

	public AllianceMenuBlockControl(int menuListType, int count = 0, string prefab = "AlliancePanel/AllianceMenuBlockControl")
		:base (prefab)
	{
		Type = menuListType;
		Count = count;
	}

	#endregion

	#region Public methods

	public void Clicked()
	{
        
		// Types 17 and 18 play the "items" sound. Every other type, including 19, plays the
		// category tap sound.
		switch (Type)
		{
			case 17:
			case 18:
                SoundManager.Instance.PlaySoundByName("items", string.Empty);
				break;
			default:
                SoundManager.Instance.PlaySoundByName("clan_category_tap", string.Empty);
				break;
		}
		// Skipped when nobody has subscribed, for example after Clean.
		if (Selected != null)
		{
			Selected(Type);
		}
	}

    public void PressStart()
	{
        ClickEffectEnable = true;
	}

    public void PressEnd()
	{
        ClickEffectEnable = false;
	}
	public void UpdateCount(int count)
	{
		Count = count;
	}

	public override void Clean()
	{
		base.Clean();
		// Drops every handler, so a cleaned tile no longer keeps its listeners referenced or calls
		// them.
		Selected = null;
	}
	#endregion

	#region Protected methods

	protected override void CreateControls()
	{
		base.CreateControls();
		// Types without a case, such as 20, leave Caption and IconName unset. Type 3 uses a
		// literal caption instead of a Language entry and shares type 16's icon, and types 5 and
		// 17 share an icon.
		switch (Type)
		{
			case 17:
				Caption = Language.ClanStore_Dialog.Store;
				IconName = "icon_77_magazin";
				break;
			case 18:
				Caption = Language.ClanStore_Dialog.ItemCatalogue;
				IconName = "icon_78_catalog";
				break;
			case 19:
				Caption = Language.ClanStore_Dialog.ClanPurchaseHistory;
				IconName = "icon_79_history";
				break;
			case 0: 
                Caption = Language.Alliance_PlayerIn_Dialog.WallWithPosts;
                IconName = "icon_32_stena_klana";
                break;

			case 1:
            Caption = Language.Alliance_PlayerIn_Dialog.Statistics;
                IconName = "icon_33_statistiks";
                break;
			case 2: 
                Caption = Language.Alliance_PlayerIn_Dialog.BattlesOfClanParticipants;
                IconName = "icon_34_bitva_klanov";
                break;
			case 4: 
                Caption = Language.Alliance_PlayerIn_Dialog.HelpOfClanParticipants;
                IconName = "icon_61_help_resources";
                break;
			case 6: 
                Caption = Language.WarBloc_Dialog.Tab_Onslaughts;
                IconName = "icon_16_number_of_units_in_training";
                break;
			case 5: 
                Caption = Language.ClanStore_Dialog.ClanStore;
                IconName = "icon_77_magazin";
                break;
			case 7: 
                Caption = Language.Alliance_PlayerIn_Dialog.MessageToAllClanParticipants;
                IconName = "icon_35_sms_all";
                break;
			case 8: 
                Caption = Language.Alliance_PlayerIn_Dialog.QuitClan;
                IconName = "icon_36_getout_klan";
                break;
			case 9: 
                Caption = Language.Alliance_PlayerIn_Dialog.EnlistmentToClan;
                IconName = "icon_42_priziv_v_alliance";
                break;
			case 10: 
                Caption = Language.Alliance_PlayerIn_Dialog.ApplicationsForMembership;
                IconName = "icon_37_zajavki_na_vstuplenie";
                break;
			case 11: 
                Caption = Language.Alliance_PlayerIn_Dialog.SentInvitations;
                IconName = "icon_38_otpravlennie_priglashenia";
                break;
			case 12: 
                Caption = Language.Alliance_PlayerIn_Dialog.ChangeName;
                IconName = "icon_39_izmenit_nazvanie";
                break;
			case 13: 
                Caption = Language.Alliance_PlayerIn_Dialog.ChangeEmblem;
                IconName = "icon_40_izmenit_gerb";
                break;
			case 14: 
                Caption = Language.Alliance_PlayerIn_Dialog.ChangeDescription;
                IconName = "icon_41_izmenit_opisanie";
                break;
			case 15: 
                Caption = Language.Alliance_PlayerIn_Dialog.TransferPower;
                IconName = "icon_43_peredacha_liderstva";
                break;
			case 16: 
                Caption = Language.Alliance_PlayerIn_Dialog.DisbandClan;
                IconName = "icon_44_rasformirovat_alliance";
                break;
		case 3: 
                Caption = "@Подарки клану@";
                IconName = "icon_44_rasformirovat_alliance";
                break;
        }
	}

	#endregion

	#region Private methods

	#endregion
}
