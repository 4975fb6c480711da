/*
 * A list row for one report mail. UpdateData turns the mail's type and result into a coloured
 * title (Nickname), a Victory flag, an icon number (ReportIcon), a target or sender line
 * (LastMessage), a date and an unread flag. A first switch sets the title and Victory from the
 * mail alone. A second switch, which needs the related user from GetUser, sets the icon and the
 * text line. The row also listens to MailOpen, subscribed in CreateControls and removed in Clean,
 * to keep its mail in step with the full copy.
 */
using Data;
using EZData;
using Veltelix;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;
using UnityEngine;

public class ReportMailListItem : MailListItem
{
	/// <summary>
	/// Related user found by GetUser during UpdateData; null for some mails.
	/// </summary>
	private Data.UserData _user;

	/// <summary>
	/// EZData properties back Victory and ReportIcon so bound views see changes; the plain
	/// properties read and write through them.
	/// </summary>
	private readonly Property<bool> _privateVictoryProperty = new Property<bool>();

	public Property<bool> VictoryProperty => _privateVictoryProperty;

	public bool Victory
	{
		get
		{
			return VictoryProperty.GetValue();
		}
		set
		{
			VictoryProperty.SetValue(value);
		}
	}

	private readonly Property<int> _privateReportIconProperty = new Property<int>();

	public Property<int> ReportIconProperty => _privateReportIconProperty;

	public int ReportIcon
	{
		get
		{
			return ReportIconProperty.GetValue();
		}
		set
		{
			ReportIconProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Typed view of the base Mail; other mail types read as null.
	/// </summary>
	public Data.ReportMailData ReportMail
	{
		get
		{
			return Mail as Data.ReportMailData;
		}
		set
		{
			Mail = value;
		}
	}

	public ReportMailListItem(Data.ReportMailData mail)
		: base(mail, "Mail/Report/ListItem")
	{
	}

	public override void Clean()
	{
		base.Clean();
		CoreBase.Server.Mail.MailOpen -= MailOpenHandler;
	}

	protected override void UpdateData()
	{
		// Success texts get the first colour tag and failures the second, matching the Victory
		// value set beside them.
		switch (ReportMail.Type)
		{
		case Braredex.Vikings.Server.API.MailType.Battle:
		{
			Data.BattleMailData battle = ReportMail.Battle;
			// A battle mail without battle data leaves the row unchanged, including its date and
			// unread state.
			if (battle == null)
			{
				return;
			}
			Victory = battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory;
			switch (battle.Type)
			{
			case Braredex.Vikings.Server.API.BattleMailType.Attack:
				Nickname = (Victory ? ("[81c422]" + Language.Mail_Dialog.SuccessfulAttack + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.UnsuccessfulAttack + "[-]"));
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Defence:
				Nickname = (Victory ? ("[81c422]" + Language.Mail_Dialog.SuccessfulDefense + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.UnsuccessfulDefense + "[-]"));
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Spy:
				Nickname = (Victory ? ("[81c422]" + Language.Mail_Dialog.SuccessfulEspionage + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.UnsuccessfulEspionage + "[-]"));
				break;
			case Braredex.Vikings.Server.API.BattleMailType.SpyOnMe:
				Nickname = (Victory ? ("[81c422]" + Language.Mail_Dialog.YouExposedEspionage + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.EnemySuccessfullyConductedEspionage + "[-]"));
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Adjutant:
				Nickname = (Victory ? ("[81c422]" + Language.Mail_Dialog.SuccessfulOnslaught + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.UnsuccessfulOnslaught + "[-]"));
				break;
			case Braredex.Vikings.Server.API.BattleMailType.DefenceWithoutResult:
				Nickname = (Victory ? ("[81c422]" + Language.Mail_Dialog.SuccessfulDefense + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.UnsuccessfulDefense + "[-]"));
				break;
			}
			break;
		}
		case Braredex.Vikings.Server.API.MailType.Reinforce:
			Victory = ReportMail.Reinforce.Direction == Braredex.Vikings.Server.API.ReinforceDirection.Arrive;
			Nickname = ((ReportMail.Reinforce.Direction == Braredex.Vikings.Server.API.ReinforceDirection.Arrive) ? ("[81c422]" + Language.Mail_Dialog.ArrivedReinforcements + "[-]") : ("[ff1c04]" + Language.Mail_Dialog.YouHaveBeenLeftByReinforcements + "[-]"));
			break;
		case Braredex.Vikings.Server.API.MailType.BattleGold:
			if (DataHelper.IsGoldLocation(ReportMail.User.Location.Type) && ReportMail.Loot.Gold == 0 && ReportMail.Loot.MarchCompleted)
			{
				Victory = false;
				Nickname = "[ff1c04]" + Language.Mail_Dialog.UnsuccessfulGoldHarvest + "[-]";
			}
			else
			{
				Victory = true;
				Nickname = "[81c422]" + Language.Mail_Dialog.SuccessfulCollectionOfResources + "[-]";
			}
			break;
		case Braredex.Vikings.Server.API.MailType.Resources:
			Victory = true;
			Nickname = "[81c422]" + Language.Mail_Dialog.ResourcesReceived + "[-]";
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterBattle:
		{
			// Same percent rule as the dialog caption: rounded up and capped at 100. Only zero
			// marks a failed attack with icon 1; otherwise the icon is 0 and the text is destroyed
			// or successful, by the health left after damage.
			double damagePercent = System.Math.Ceiling(ReportMail.Monster.Damage / ReportMail.Monster.DictionaryInfo.MaxHealth * 100.0);
			if (damagePercent > 100.0)
			{
				damagePercent = 100.0;
			}
			string resultText;
			if (damagePercent == 0.0)
			{
				resultText = Language.Mail_Dialog.UnsuccessfulAttack;
				Victory = false;
				Nickname = "[ff1c04]" + resultText + "[-]";
				ReportIcon = 1;
			}
			else
			{
				Victory = true;
				ReportIcon = 0;
				resultText = ((!(ReportMail.Monster.MonsterHealth - ReportMail.Monster.Damage <= 0.0)) ? Language.Mail_Dialog.SuccessfulAttack : Language.InvadersReport_Dialog.InvadersDestroyed);
				Nickname = "[81c422]" + resultText + "[-]";
			}
			break;
		}
		case Braredex.Vikings.Server.API.MailType.MonsterSpy:
		case Braredex.Vikings.Server.API.MailType.BorderBreachedSpy:
		case Braredex.Vikings.Server.API.MailType.BorderBreachedWar:
		case Braredex.Vikings.Server.API.MailType.BorderBreachedAssault:
			Victory = false;
			Nickname = "[ff1c04]" + Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted + "[-]";
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterBattleWithoutResult:
			Victory = false;
			Nickname = "[ff1c04]" + Language.Mail_Dialog.UnsuccessfulAttack + "[-]";
			break;
		// Unknown types show the raw type in the title and count as a victory.
		default:
			Victory = true;
			Nickname = "UNKNOWN MAILTYPE: " + ReportMail.Type;
			break;
		}
		// Rows without a related user stop here, except Resources, whose text comes from the
		// sender; such rows get no icon, text line, date or unread update in this call.
		_user = GetUser();
		if (_user == null && Mail.Type != Braredex.Vikings.Server.API.MailType.Resources)
		{
			return;
		}
		switch (Mail.Type)
		{
		case Braredex.Vikings.Server.API.MailType.Battle:
			// Battle icons come in pairs, the first for Victory and the second for any other
			// result: 0/1 for attack and onslaught, 4/5 for defence, 6/7 for spy, 2/3 for being
			// spied on.
			switch (ReportMail.Battle.Type)
			{
			case Braredex.Vikings.Server.API.BattleMailType.Attack:
				ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 0 : 1);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Defence:
				ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 4 : 5);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Spy:
				ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 6 : 7);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.SpyOnMe:
				ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 2 : 3);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Adjutant:
				ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 0 : 1);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.DefenceWithoutResult:
				ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 4 : 5);
				break;
			}
			LastMessage = string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target, "[fff5bb]" + GetLocationName(_user));
			break;
		case Braredex.Vikings.Server.API.MailType.Reinforce:
			LastMessage = "[dca563]" + Language.Information_AboutOtherPlayers_Dialog.Tab_Player + "[-] [fff5bb]";
			// The alliance tag and name are added, and the icon set to 8 on arrival or 9 on leave,
			// only when reinforce data exists.
			if (ReportMail.Reinforce != null)
			{
				if (_user != null && _user.Alliance != null)
				{
					LastMessage = LastMessage + "[" + _user.Alliance.Tag + "]";
				}
				LastMessage = LastMessage + DataHelper.GetUserName(_user) + "[-]";
				ReportIcon = ((ReportMail.Reinforce.Direction == Braredex.Vikings.Server.API.ReinforceDirection.Arrive) ? 8 : 9);
			}
			break;
		case Braredex.Vikings.Server.API.MailType.BattleGold:
			LastMessage = string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target, "[fff5bb]" + GetLocationName(_user));
			ReportIcon = 10;
			break;
		case Braredex.Vikings.Server.API.MailType.Resources:
			LastMessage = "[dca563]" + Language.Information_AboutOtherPlayers_Dialog.Tab_Player + "[-] [fff5bb]";
			// The tag is shown only for an alliance with a positive Id.
			if (ReportMail.Resources.Sender.Alliance != null && ReportMail.Resources.Sender.Alliance.Id > 0)
			{
				LastMessage = LastMessage + "[" + ReportMail.Resources.Sender.Alliance.Tag + "]";
			}
			LastMessage = LastMessage + DataHelper.GetUserName(ReportMail.Resources.Sender) + "[-]";
			// Derived rows can change the resources icon through this virtual call; the default is
			// 10.
			SetResourcesSupportIcon();
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterBattle:
		{
			// The monster name is looked up for the current language and left empty when that
			// language has no entry.
			string monsterName = (!ReportMail.Monster.DictionaryInfo.Names.ContainsKey(LanguageInitializer.currentLang)) ? string.Empty : ReportMail.Monster.DictionaryInfo.Names[LanguageInitializer.currentLang];
			LastMessage = string.Format("[dca563]" + Language.ReportsMoreDetailed_Dialogs.TargetInvaders + " {0}", "[fff5bb]" + monsterName);
			break;
		}
		case Braredex.Vikings.Server.API.MailType.BorderBreachedSpy:
			LastMessage = string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target + "[-]", "[fff5bb]" + GetLocationName(_user));
			ReportIcon = 1;
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterSpy:
			LastMessage = string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target + "[-]", "[fff5bb]" + GetLocationName(_user));
			ReportIcon = 7;
			break;
		case Braredex.Vikings.Server.API.MailType.BorderBreachedWar:
			LastMessage = string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target + "[-]", "[fff5bb]" + GetLocationName(_user));
			ReportIcon = 9;
			break;
		case Braredex.Vikings.Server.API.MailType.BorderBreachedAssault:
			LastMessage = string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target + "[-]", "[fff5bb]" + GetLocationName(_user));
			ReportIcon = 1;
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterBattleWithoutResult:
			// A lair location gets the lair target text; anything else, including no user, gets
			// the not-completed text.
			LastMessage = ((_user == null || !_user.Location.IsMonsterLair) ? string.Format("[dca563]" + Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted, "[-]") : string.Format("[dca563]" + Language.CommandCenter_MarchMoreDetailed_Screen.Target + "[-]", Language.InvadersReport_Dialog.InvaderLair));
			ReportIcon = 1;
			break;
		default:
			LastMessage = "Default";
			break;
		}
		DateTimeText = ReportMailListItemConst.FormatDateTime(Mail.Date);
		Unread = Mail.Unread;
		// Alliance mails take the battle result icon, 0 or 1, over whatever was set above, and
		// read Battle data for it.
		if (Mail.IsAlliance)
		{
			ReportIcon = ((ReportMail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory) ? 0 : 1);
		}
	}

	protected virtual void SetResourcesSupportIcon()
	{
		ReportIcon = 10;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		CoreBase.Server.Mail.MailOpen += MailOpenHandler;
	}

	/// <summary>
	/// Prefers the mail's own User; otherwise takes the user from the first sub-report present, in
	/// the order below, or null if none exists.
	/// </summary>
	private Data.UserData GetUser()
	{
		if (ReportMail == null)
		{
			return null;
		}
		Data.UserData userData = ReportMail.User;
		if (userData == null)
		{
			if (ReportMail.Reinforce != null)
			{
				userData = ReportMail.Reinforce.Sender.User;
			}
			else if (ReportMail.AttackFail != null)
			{
				userData = ReportMail.AttackFail.Defender.User;
			}
			else if (ReportMail.SpyFail != null)
			{
				userData = ReportMail.SpyFail.Defender.User;
			}
			else if (ReportMail.ReinforceFail != null)
			{
				userData = ReportMail.ReinforceFail.Defender.User;
			}
			else if (ReportMail.AssaultFail != null)
			{
				userData = ReportMail.AssaultFail.Attacker.User;
			}
			else if (ReportMail.Monster != null)
			{
				userData = ReportMail.Monster.BattlePlace;
			}
			else if (ReportMail.MonsterFail != null)
			{
				userData = ReportMail.MonsterFail.Defender.User;
			}
		}
		return userData;
	}

	private string GetLocationName(Data.UserData user)
	{
		// Captain's towers show their own name, monster lairs a fixed text, and other locations
		// the localized name indexed by location type.
		if (user.Location.Type == LocationType.CaptainsTower)
		{
			return user.Location.Name;
		}
		if (user.Location.IsMonsterLair)
		{
			return Language.InvadersReport_Dialog.InvaderLair;
		}
		return Language.Locations.Name[(int)user.Location.Type].Value;
	}

	private void MailOpenHandler(MailReportEventData data)
	{
		for (int i = 0; i < data.List.Count; i++)
		{
			Data.ReportMailData reportMailData = data.List[i];
			// Replaces the held mail with the full copy that has the same Key and marks it full;
			// the shown fields are not recomputed here.
			if (!(reportMailData.Key != ReportMail.Key))
			{
				ReportMail = reportMailData;
				ReportMail.IsFull = true;
			}
		}
	}
}
