/*
 * A list row for a report mail. Non-alert mails show their type name as the nickname. Alert mails
 * take a localized title by system subtype and a preview line from SystemMessageText. The date,
 * unread flag and an icon chosen by subtype follow. SystemMessageText fills the subtype's
 * localized template from the system payload: user names, "[tag] name" alliance labels,
 * competition figures, wonder state or dignity title. Unlisted subtypes fall back to the raw
 * message.
 */
using Data;
using EZData;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using SimpleJson;
using System;

public class SystemMailListItem : MailListItem
{
	private readonly global::EZData.Property<string> _privateIconProperty = new global::EZData.Property<string>();

	public global::EZData.Property<string> IconProperty
	{
		get
		{
			return this._privateIconProperty;
		}
	}

	public string Icon
	{
		get
		{
			return this.IconProperty.GetValue();
		}
		set
		{
			this.IconProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Kept as the typed report so its System payload is reachable; the base Mail property is used
	/// for the date and unread state.
	/// </summary>
	public ReportMailData ReportMail
	{
		get;
		set;
	}

	public SystemMailListItem(ReportMailData mail) : base(mail, "Mail/System/ListItem")
	{
		this.ReportMail = mail;
	}

	protected override void UpdateData()
	{
		if (this.ReportMail.Type != MailType.Alert)
		{
			// For non-alert mail only the nickname is set here; LastMessage is not assigned.
			this.Nickname = this.ReportMail.Type.ToString();
		}
		else
		{
			SystemMailData systemMail = this.ReportMail.System;
			// The title list is indexed by the subtype's numeric value.
			this.Nickname = (string)Language.Types_Of_System_Messages.Title[(int)systemMail.SubType];
			if (systemMail.SubType == SystemMailType.AllianceApplicationSuccess)
			{
				// Only the application-success title gets its {0} filled with the user's name.
				this.Nickname = string.Format(this.Nickname, DataHelper.GetUserName(systemMail.User));
			}
			this.LastMessage = this.SystemMessageText(systemMail);
		}
		// The date is converted to local time and shown as hour:minute, then day/month/year.
		this.DateTimeText = string.Format("{0:HH}:{0:mm} {0:dd}/{0:MM}/{0:yyyy}", this.Mail.Date.ToLocalTime());
		this.Unread = this.Mail.Unread;
		// This reads System for every mail, including non-alert ones, so System is expected to be
		// present. Subtypes without a case get the generic mail icon, and several subtypes share
		// the same icon.
		switch (this.ReportMail.System.SubType)
		{
		case SystemMailType.AdminMessage:
			this.Icon = "icon_85_message_support";
			return;
		case SystemMailType.AllianceDisbanded:
			this.Icon = "icon_44_rasformirovat_alliance";
			return;
		case SystemMailType.AllianceMemberKicked:
			this.Icon = "icon_36_getout_klan";
			return;
		case SystemMailType.AllianceConfirmInvite:
			this.Icon = "icon_42_priziv_v_alliance";
			return;
		case SystemMailType.AllianceApplicationFail:
			this.Icon = "icon_36_getout_klan";
			return;
		case SystemMailType.AllianceLeaderIsChanged:
			this.Icon = "icon_43_peredacha_liderstva";
			return;
		case SystemMailType.MessageToAllianceMembers:
			this.Icon = "icon_35_sms_all";
			return;
		case SystemMailType.AllianceLeave:
			this.Icon = "icon_36_getout_klan";
			return;
		case SystemMailType.AllianceApplicationSuccess:
		case SystemMailType.AllianceMemberIsAdd:
			this.Icon = "icon_36_getout_klan";
			return;
		case SystemMailType.AllianceAdminRequestMessage:
			this.Icon = "icon_37_zajavki_na_vstuplenie";
			return;
		case SystemMailType.AllianceLeaderRefuseToLead:
			this.Icon = "icon_43_peredacha_liderstva";
			return;
		case SystemMailType.AllianceWallMessage:
			this.Icon = "icon_32_stena_klana";
			return;
		case SystemMailType.AllianceAdminApplyRequest:
		case SystemMailType.AllianceAdminRejectRequest:
			this.Icon = "icon_37_zajavki_na_vstuplenie";
			return;
		}
		this.Icon = "icon_64_mail";
	}

	private string SystemMessageText(SystemMailData msg)
	{
		// A null template returns an empty string, even for subtypes such as AdminMessage that
		// replace the template anyway.
		JSONNode message = Language.Types_Of_System_Messages.Message[(int)msg.SubType];
		if (message == null)
		{
			return string.Empty;
		}
		// UpdateData passes ReportMail.System as msg, so system and msg are the same object here;
		// the cases use both names.
		SystemMailData system = this.ReportMail.System;
		switch (msg.SubType)
		{
		case SystemMailType.AdminMessage:
			message = system.Title;
			break;
		case SystemMailType.AllianceApplicationSuccess:
		case SystemMailType.AllianceAdminRequestMessage:
		case SystemMailType.AllianceMemberIsAdd:
			{
				// The mail's own alliance is preferred when its Id is positive, then the user's
				// alliance, otherwise none. For example, an alliance with Id 0 and a user in a
				// clan uses the user's clan.
				AllianceData allianceData = (system.Alliance != null && system.Alliance.Id > 0) ? system.Alliance : ((system.User != null) ? system.User.Alliance : null);
				// {0} is the user name and {1} is "[TAG] Name", or empty when no alliance was
				// found.
				message = string.Format((string)message, DataHelper.GetUserName(system.User), (allianceData == null) ? string.Empty : string.Concat(new string[]
				{
					"[",
					allianceData.Tag,
					"] ",
					allianceData.Name
				}));
				break;
			}
		case SystemMailType.AllianceLeaderRefuseToLead:
		case SystemMailType.AllianceWallMessage:
			message = string.Format((string)message, DataHelper.GetUserName(system.User));
			break;
		case SystemMailType.AllianceDisbanded:
		case SystemMailType.AllianceMemberKicked:
		case SystemMailType.AllianceConfirmInvite:
		case SystemMailType.AllianceLeave:
			{
				AllianceData allianceData = (system.Alliance != null && system.Alliance.Id > 0) ? system.Alliance : ((system.User != null) ? system.User.Alliance : null);
				message = string.Format((string)message, (allianceData == null) ? string.Empty : ("[" + allianceData.Tag + "] " + allianceData.Name));
				break;
			}
		case SystemMailType.AllianceApplicationFail:
			{
				// This case uses a separate localized sentence instead of the subtype template,
				// and takes the alliance from the user, so User must be set.
				AllianceData alliance = system.User.Alliance;
				string allianceName = (alliance == null) ? string.Empty : ("[" + alliance.Tag + "] " + alliance.Name);
				message = string.Format(Language.MailMoreDetailed_Dialogs.YourRequestForJoiningClanBeenRejected, allianceName);
				break;
			}
		case SystemMailType.AllianceLeaderIsChanged:
			{
				// The alliance is read directly with no fallback, so Alliance must be non-null
				// here.
				AllianceData alliance = system.Alliance;
				message = string.Format((string)message, "[" + alliance.Tag + "] " + alliance.Name);
				break;
			}
		case SystemMailType.MessageToAllianceMembers:
			message = msg.Title;
			break;
		case SystemMailType.AllianceAdminApplyRequest:
			{
				AllianceData allianceData = (system.Alliance != null && system.Alliance.Id > 0) ? system.Alliance : ((system.User != null) ? system.User.Alliance : null);
				message = string.Format((string)message, (allianceData == null) ? string.Empty : ("[" + allianceData.Tag + "] " + allianceData.Name));
				break;
			}
		case SystemMailType.AllianceAdminRejectRequest:
			{
				AllianceData alliance = system.Alliance;
				message = string.Format((string)message, "[" + alliance.Tag + "] " + alliance.Name);
				break;
			}
		// Player, country and province templates get rounded points as {0}, the place as {1} and
		// the caption as {2}. Alliance and castle templates get the caption as {0} and the
		// separated points as {1}.
		case SystemMailType.CompetitionPlayerGoldFinish:
			message = string.Format((string)message, new object[]
			{
				Math.Round((double)system.CompetitionMessage.Points),
				system.CompetitionMessage.Place,
				system.CompetitionMessage.GetCaption()
			});
			break;
		case SystemMailType.CompetitionAllianceGoldFinish:
			// Math.Round uses banker's rounding before the separator formatting, so 2.5 becomes 2
			// and 3.5 becomes 4.
			message = string.Format((string)message, system.CompetitionMessage.GetCaption(), Helper.FormatNumberWithSeparator(Math.Round((double)system.CompetitionMessage.Points), 0, ",", false));
			break;
		case SystemMailType.CompetitionPlayerSilverFinish:
			message = string.Format((string)message, new object[]
			{
				Math.Round((double)system.CompetitionMessage.Points),
				system.CompetitionMessage.Place,
				system.CompetitionMessage.GetCaption()
			});
			break;
		case SystemMailType.CompetitionAllianceSilverFinish:
			message = string.Format((string)message, system.CompetitionMessage.GetCaption(), Helper.FormatNumberWithSeparator(Math.Round((double)system.CompetitionMessage.Points), 0, ",", false));
			break;
		case SystemMailType.CompetitionCastleFinish:
			message = string.Format((string)message, system.CompetitionMessage.GetCaption(), Helper.FormatNumberWithSeparator(Math.Round((double)system.CompetitionMessage.Points), 0, ",", false));
			break;
		case SystemMailType.CompetitionCountryFinish:
			message = string.Format((string)message, new object[]
			{
				Math.Round((double)system.CompetitionMessage.Points),
				system.CompetitionMessage.Place,
				system.CompetitionMessage.GetCaption()
			});
			break;
		case SystemMailType.CompetitionProvinceFinish:
			message = string.Format((string)message, new object[]
			{
				Math.Round((double)system.CompetitionMessage.Points),
				system.CompetitionMessage.Place,
				system.CompetitionMessage.GetCaption()
			});
			break;
		case SystemMailType.WonderCaptured:
		case SystemMailType.WonderLost:
		case SystemMailType.PlaceOfPowerCaptured:
		case SystemMailType.PlaceOfPowerLost:
			// These subtypes return their template unformatted.
			break;
		case SystemMailType.WonderStateChanged:
		{
			// The state label defaults to Open; Battle gives Siege and Protected gives
			// UnderProtection.
			string stateName = (string)Language.Locations_Dialog.Open;
			if (system.WonderState == WonderLocationState.Battle)
			{
				stateName = (string)Language.Locations_Dialog.Siege;
			}
			else
			{
				if (system.WonderState == WonderLocationState.Protected)
				{
					stateName = (string)Language.Locations_Dialog.UnderProtection;
				}
			}
			message = string.Format((string)message, stateName);
			break;
		}
		case SystemMailType.PlaceOfPowerStateChanged:
			// DignityId is cast to an index into the localized title list.
			message = string.Format((string)message, Language.PlaceOfPower_Title_Dialog.Titles_Name[(int)system.DignityId].Value);
			break;
		case SystemMailType.WinSocialBonusActivate:
			message = string.Format((string)message, CoreBase.Game.SocialManager.GetSocialName(system.SocialService));
			break;
		case SystemMailType.AllianceGiftReceived:
			break;
		default:
			// The raw system message replaces the template for any subtype not listed above.
			message = system.Message;
			break;
		}
		// The JSON node or string is cast back to a plain string for the caller.
		return (string)message;
	}
}
