/*
 * One row in the alliance battle mail list, built from a ReportMailData. Each bindable value is a
 * Property<T> with a plain getter and setter wrapped over it. UpdateData uses the report's
 * MessageType and the battle's BattleMailType to set the victory flag, the headline text in
 * Nickname, an icon index, the names of both sides and the enemy's crest or avatar. It then
 * formats the date through a helper resolved in CreateControls. Which side counts as the own side
 * flips between attack-type and defence-type reports.
 */
using System;
using EZData;
using UnityEngine;
using Data;
using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class AllianceBattleMailListItem : MailListItem
{
	#region Fields

	private IAllianceBattleMailListItemHelper _helper;

	/// <summary>
	/// Put before the headline text on a victory, and LostColor on a defeat; both are followed by
	/// the text and then "[-]".
	/// </summary>
	protected string VictoryColor = "[81c422]";

	protected string LostColor = "[ff1c04]";

	private readonly Property<bool> _privateVictoryProperty = new Property<bool>();

	private readonly Property<int> _privateReportIconProperty = new Property<int>();

	private readonly Property<string> _privateLastMessageOtherProperty = new Property<string>();

	private readonly Property<bool> _privateIsAttackProperty = new Property<bool>();

	private readonly Property<string> _privateEnemyAllianceNameProperty = new Property<string>();

	private readonly Property<Texture2D> _privateEnemyIconProperty = new Property<Texture2D>();

	private readonly Property<Texture2D> _privateEnemyFormProperty = new Property<Texture2D>();

	private readonly Property<bool> _privateEnamyHasAllianceProperty = new Property<bool>();

	#endregion Fields

	#region Constructors

	public AllianceBattleMailListItem(ReportMailData mail)
		: base(mail, "AlliancePanel/ClanWars/ListItem")
	{
	}

	#endregion Constructors

	#region Properties

	public Property<bool> VictoryProperty
	{
		get
		{
			return _privateVictoryProperty;
		}
	}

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

	public Property<int> ReportIconProperty
	{
		get
		{
			return _privateReportIconProperty;
		}
	}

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

	public Property<string> LastMessageOtherProperty
	{
		get
		{
			return _privateLastMessageOtherProperty;
		}
	}

	public string LastMessageOther
	{
		get
		{
			return LastMessageOtherProperty.GetValue();
		}
		set
		{
			LastMessageOtherProperty.SetValue(value);
		}
	}

	public Property<bool> IsAttackProperty
	{
		get
		{
			return _privateIsAttackProperty;
		}
	}

	public bool IsAttack
	{
		get
		{
			return IsAttackProperty.GetValue();
		}
		set
		{
			IsAttackProperty.SetValue(value);
		}
	}

	public Property<string> EnemyAllianceNameProperty
	{
		get
		{
			return _privateEnemyAllianceNameProperty;
		}
	}

	public string EnemyAllianceName
	{
		get
		{
			return EnemyAllianceNameProperty.GetValue();
		}
		set
		{
			EnemyAllianceNameProperty.SetValue(value);
		}
	}

	public Property<Texture2D> EnemyIconProperty
	{
		get
		{
			return _privateEnemyIconProperty;
		}
	}

	public Texture2D EnemyIcon
	{
		get
		{
			return EnemyIconProperty.GetValue();
		}
		set
		{
			EnemyIconProperty.SetValue(value);
		}
	}

	public Property<Texture2D> EnemyFormProperty
	{
		get
		{
			return _privateEnemyFormProperty;
		}
	}

	public Texture2D EnemyForm
	{
		get
		{
			return EnemyFormProperty.GetValue();
		}
		set
		{
			EnemyFormProperty.SetValue(value);
		}
	}

	public Property<bool> EnamyHasAllianceProperty
	{
		get
		{
			return _privateEnamyHasAllianceProperty;
		}
	}

	public bool EnamyHasAlliance
	{
		get
		{
			return EnamyHasAllianceProperty.GetValue();
		}
		set
		{
			EnamyHasAllianceProperty.SetValue(value);
		}
	}

	/// <summary>
	/// Typed view of the base Mail; it reads null when Mail is not a ReportMailData.
	/// </summary>
	public ReportMailData ReportMail
	{
		get
		{
			return Mail as ReportMailData;
		}
		set
		{
			Mail = value;
		}
	}

	#endregion Properties

	#region Overrides

	protected override void CreateControls()
	{
		// UpdateData formats the date with _helper, so _helper must be resolved before UpdateData
		// runs.
		_helper = IoCSetup.Resolve<IAllianceBattleMailListItemHelper>();

		base.CreateControls();
	}

	protected override void UpdateData()
	{
		UserData me = ReportMail.User;

		// A missing user or battle returns early and leaves every bound value, the date included,
		// unchanged.
		if (me == null)
			return;

		BattleMailData battle = ReportMail.Battle;

		if (battle == null)
			return;

		Victory = ReportMail.Battle.ResultType == BattleResultType.Victory;

		// Attack and assault reports put the own side on the attacker, and defence reports put it
		// on the defender. LastMessage holds the own side's name, while LastMessageOther,
		// EnemyAllianceName and the icon come from the other side. Report types not listed here
		// only get Victory and the date.
		switch (ReportMail.AllianceType)
		{
			case MessageType.AllianceBattleAttackReport:
				{
					IsAttack = true;
					// Default icon pair for attack reports; a victory takes the first value of
					// each pair. Spy and counterspy battles override it with 6 and 7.
					ReportIcon = Victory ? 0 : 1;

					// Battle types not listed keep the previous Nickname.
					switch (battle.Type)
					{
						case BattleMailType.BT_Attack:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulAttack + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulAttack + "[-]";
							break;
						case BattleMailType.BT_Defense:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulDefense + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulDefense + "[-]";
							break;
						case BattleMailType.BT_Spy:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulEspionage + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulEspionage + "[-]";
							ReportIcon = Victory ? 6 : 7;
							break;
						case BattleMailType.BT_Counterspy:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.ClansBattleSpyDetected + "[-]" : LostColor + Language.Mail_Dialog.EnemySuccessfullyConductedEspionage + "[-]";
							ReportIcon = Victory ? 6 : 7;
							break;
						case BattleMailType.BT_Onslaught:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulOnslaught + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulOnslaught + "[-]";
							break;
						case BattleMailType.BT_AssaultAttack:
							// In attack reports an assault attack reuses the onslaught wording.
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulOnslaught + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulOnslaught + "[-]";
							break;
					}

					LastMessageOther = GetUserName(battle.Defender.User);
					LastMessage = GetUserName(battle.Attacker.User);
					EnemyAllianceName = GetAllianceName(battle.Defender.User);
					SetEnemyIcon(battle.Defender.User);
				}
				break;
			case MessageType.AllianceBattleDefenceReport:
				{
					IsAttack = false;
					// Example: a lost spy battle in a defence report sets 5 here, then the BT_Spy
					// case changes it to 3.
					ReportIcon = Victory ? 4 : 5;

					switch (battle.Type)
					{
						case BattleMailType.BT_Attack:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulAttack + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulAttack + "[-]";
							break;
						case BattleMailType.BT_Defense:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulDefense + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulDefense + "[-]";
							break;
						case BattleMailType.BT_Spy:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulEspionage + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulEspionage + "[-]";
							ReportIcon = Victory ? 2 : 3;
							break;
						case BattleMailType.BT_Counterspy:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.ClansBattleSpyDetected + "[-]" : LostColor + Language.Mail_Dialog.EnemySuccessfullyConductedEspionage + "[-]";
							ReportIcon = Victory ? 2 : 3;
							break;
						case BattleMailType.BT_Onslaught:
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulOnslaught + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulOnslaught + "[-]";
							break;
						case BattleMailType.BT_AssaultAttack:
							// In defence reports an assault attack is shown with the defense
							// wording.
							Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulDefense + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulDefense + "[-]";
							break;
					}

					LastMessageOther = GetUserName(battle.Attacker.User);
					LastMessage = GetUserName(battle.Defender.User);
					EnemyAllianceName = GetAllianceName(battle.Attacker.User);

					SetEnemyIcon(battle.Attacker.User);
				}
				break;
			case MessageType.AllianceBattleAssaultReport:
				{
					IsAttack = true;
					// Assault reports have fixed wording and no battle-type switch.
					Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulOnslaught + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulOnslaught + "[-]";
					LastMessageOther = GetUserName(battle.Defender.User);
					LastMessage = GetUserName(battle.Attacker.User);
					ReportIcon = Victory ? 0 : 1;
					EnemyAllianceName = GetAllianceName(battle.Defender.User);
					SetEnemyIcon(battle.Defender.User);
				}
				break;
			case MessageType.AllianceBattleAssaultDefenceReport:
				{
					IsAttack = false;
					Nickname = Victory ? VictoryColor + Language.Mail_Dialog.SuccessfulDefense + "[-]" : LostColor + Language.Mail_Dialog.UnsuccessfulDefense + "[-]";
					LastMessageOther = GetUserName(battle.Attacker.User);
					LastMessage = GetUserName(battle.Defender.User);
					ReportIcon = Victory ? 4 : 5;
					EnemyAllianceName = GetAllianceName(battle.Attacker.User);
					SetEnemyIcon(battle.Attacker.User);
				}
				break;
		}

		DateTimeText = _helper.FormatDateTime(Mail.Date);
	}

	#endregion Overrides

	#region Events

	/// <summary>
	/// Checks in order. A null user yields LocationType.NONE as text. Otherwise it returns the
	/// user's own name, then the localized wonder name indexed by location type, then the alliance
	/// name. When none of these apply it also falls back to LocationType.NONE.
	/// </summary>
	private string GetUserName(UserData user)
	{
		if (user == null)
			return LocationType.NONE.ToString();

		if (user.Name.Length > 0)
			return user.Name;

		if (user.Location != null && user.Location.IsWonder)
			return Language.Locations.Name[(int) user.Location.Type];

		if (user.Alliance == null)
			return LocationType.NONE.ToString();

		return user.Alliance.Name;
	}

	private string GetAllianceName(UserData user)
	{
		// An alliance Id of 0 is treated like having no alliance.
		if (user.Alliance == null || user.Alliance.Id == 0)
			return string.Empty;

		// For example, tag "ABC" and name "North" give "[ABC] North".
		return "[" + user.Alliance.Tag + "] " + user.Alliance.Name;
	}

	private void SetEnemyIcon(UserData user)
	{
		string crest, form;
		// The crest is used only when the alliance has a positive Id and DataHelper resolves its
		// Gerb into crest and form images. Otherwise the user's photo is loaded as the icon and
		// EnamyHasAlliance is false.
		if (user.Alliance != null && user.Alliance.Id > 0 && DataHelper.GetAllianceCrest(user.Alliance.Gerb, out crest, out form))
		{
			SetImage(EnemyIconProperty, crest);
			SetImage(EnemyFormProperty, form);
			EnamyHasAlliance = true;
		}
		else
		{
			EnamyHasAlliance = false;
			Helper.LoadUserAvatar(user.Photo, EnemyIconProperty);
		}
	}

	#endregion Events
}
