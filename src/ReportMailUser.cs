/*
 * Fills the report-mail block for one battle side, either the lead attacker or defender or one
 * support entry chosen by index. It resolves the user to show and the action label. It also counts
 * the members of an onslaught, sets the enemy-kingdom marker and shows power with any power lost.
 * A user id of 0 turns the block into a "no defenders" notice.
 */
using System;
using Data;
using Braredex.Vikings.Server.API;

public class ReportMailUser : ReportMailBattlePartyBlock
{
	private readonly Int32 _supportIndex;

	/// <summary>
	/// With the default supportIndex of -1 the block shows the party's own user. A non-negative
	/// index picks an entry from Battle.Attackers for the attacker side or from Battle.Reinforces
	/// for the defender side.
	/// </summary>
	public ReportMailUser(Boolean attacker, String prefabName = "User", Int32 supportIndex = -1) : base(attacker, prefabName)
	{
		_supportIndex = supportIndex;
	}

	private readonly EZData.Property<Int32> _privateReinforceCountProperty = new EZData.Property<Int32>();
	public EZData.Property<Int32> ReinforceCountProperty { get { return _privateReinforceCountProperty; } }
	public Int32 ReinforceCount { get { return ReinforceCountProperty.GetValue(); } set { ReinforceCountProperty.SetValue(value); } }

	private readonly EZData.Property<Boolean> _privateInfoExistsProperty = new EZData.Property<Boolean>();
	public EZData.Property<Boolean> InfoExistsProperty { get { return _privateInfoExistsProperty; } }
	public Boolean InfoExists { get { return InfoExistsProperty.GetValue(); } set { InfoExistsProperty.SetValue(value); } }

	private readonly EZData.Property<string> _privateInfoTextProperty = new EZData.Property<string>();
	public EZData.Property<string> InfoTextProperty { get { return _privateInfoTextProperty; } }
	public string InfoText { get { return InfoTextProperty.GetValue(); } set { InfoTextProperty.SetValue(value); } }

	private readonly EZData.Property<string> _privateReinforceCountTextProperty = new EZData.Property<string>();
	public EZData.Property<string> ReinforceCountTextProperty { get { return _privateReinforceCountTextProperty; } }
	public string ReinforceCountText { get { return ReinforceCountTextProperty.GetValue(); } set { ReinforceCountTextProperty.SetValue(value); } }

	private readonly EZData.Property<Boolean> _privateIsEnemyKingdomProperty = new EZData.Property<Boolean>();
	public EZData.Property<Boolean> IsEnemyKingdomProperty { get { return _privateIsEnemyKingdomProperty; } }
	public Boolean IsEnemyKingdom { get { return IsEnemyKingdomProperty.GetValue(); } set { IsEnemyKingdomProperty.SetValue(value); } }
	protected override void CreateControls()
	{
		base.CreateControls();

		this._user = this.Party.User;
		if (_supportIndex >= 0)
		{
			this._user = this._attacker ? this.Battle.Attackers[_supportIndex].User : this.Battle.Reinforces[_supportIndex].User;
		}
		// Without a user nothing else is filled, including the avatar, the labels and the
		// position.
		if (_user == null) return;
		AddAvatar();

		var type = this.Battle.Type;

		Victory = IsWon;

		InitEnemyMarker();

		//hardcode
		if (this.Mail.IsAlliance)
		{
			switch (type)
			{
				case BattleMailType.NormalAttack:
				case BattleMailType.Storm:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Attacked : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
				case BattleMailType.Assault:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Spied : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
				case BattleMailType.Spy:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Spied : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
				case BattleMailType.DropAttack:
				case BattleMailType.TektAttack:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Attacked : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
			}
		}
		else
		{
			switch (type)
			{
				case BattleMailType.NormalAttack:
				case BattleMailType.Storm:
				case BattleMailType.Reinforce:
				case BattleMailType.DropAttack:
				case BattleMailType.TektAttack:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Attacked : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
				case BattleMailType.Assault:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Spied : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
				case BattleMailType.Spy:
					ActionText = _attacker ? Language.ReportsMoreDetailed_Dialogs.Spied : Language.ReportsMoreDetailed_Dialogs.Defended;
					break;
			}
		}

		if (_attacker && this.Battle != null)
		{
			if (type == BattleMailType.DropAttack ||
				type == BattleMailType.TektAttack ||
				type == BattleMailType.NormalAttack ||
				type == BattleMailType.Storm)
			{
				// Counts attackers whose user differs from the lead attacker, then adds one for
				// the lead when any were found. For example, a lead with two joiners gives 2, then
				// 3. A lone attacker stays at 0, so no member count is shown.
				for (var i = 0; i < this.Battle.Attackers.Count; i++)
				{
					if (this.Battle.Attacker.User.Id != this.Battle.Attackers[i].User.Id)
						ReinforceCount++;
				}
				if (ReinforceCount > 0)
				{
					ReinforceCount++;
				}

				ReinforceCountText = Language.ReportsMoreDetailed_Dialogs.OnslaugthMembers;

			}
		}

		// Id 0 stands for an empty side. All player fields are cleared and the InfoText notice
		// replaces them.
		if (this._user.Id == 0)
		{
			Nickname = String.Empty;
			Power = String.Empty;
			PowerDelta = String.Empty;
			PowerLabel = String.Empty;

			InfoExists = true;
			InfoText = Language.ReportsMoreDetailed_Dialogs.NoDefenders;
		}
		else
		{
			Nickname = DataHelper.GetUserName(this._user);

			Power = Helper.FormatNumberWithSeparator(this._user.PowerTotal);
			SetPower(Party.ReceivePower);
			PowerLabel = Language.Stronghold_Dialog.Power;
		}

		this.Position = this._user.Location.Point;
	}

	/// <summary>
	/// PowerDelta shows "(-" plus the formatted amount and ")". It is shown only when the party's
	/// ReceivePower is positive, whatever value an override passes as power.
	/// </summary>
	protected virtual void SetPower(Int32 power)
	{
		PowerDelta = this.Party.ReceivePower > 0 ? "(-" + Helper.FormatNumberWithSeparator(power) + ")" : String.Empty;
	}

	/// <summary>
	/// Marks the opposing side as being from another kingdom when exactly one of the two users has
	/// a CityPhantom. For attack and assault battles the defender block is compared with the
	/// attacker; for storm, spy and Tekt battles the attacker block is compared with the defender.
	/// The flag is only ever set to true here.
	/// </summary>
	private void InitEnemyMarker()
	{
		var type = this.Battle.Type;
		switch (type)
		{
			case BattleMailType.NormalAttack:
			case BattleMailType.Assault:
			case BattleMailType.DropAttack:
				if (!_attacker)
				{
					if ((this.Battle.Attacker.User.CityPhantom != null && this._user.CityPhantom == null) ||
						(this.Battle.Attacker.User.CityPhantom == null && this._user.CityPhantom != null))
					{
						IsEnemyKingdom = true;
					}
				}
				break;
			case BattleMailType.Storm:
			case BattleMailType.Spy:
			case BattleMailType.TektAttack:
				if (_attacker)
				{
					if ((this.Battle.Defender.User.CityPhantom != null && this._user.CityPhantom == null) ||
						(this.Battle.Defender.User.CityPhantom == null && this._user.CityPhantom != null))
					{
						IsEnemyKingdom = true;
					}
				}
				break;
		}
	}
}
