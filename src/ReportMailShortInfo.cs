/*
 * Fills the short summary block at the top of a report mail and lets the player jump to the
 * reported place on the map. CreateControls runs after the base block is set up. For alliance
 * mails it fills the fields from the battle's defender; for all other mails AddSimpleInfo chooses
 * the icon and the target by mail type. GetReportLocation supplies the fallback location.
 * GoToPosition repeats the same branch order, so the place shown in the summary matches where
 * navigation goes.
 */
using System;
using Braredex.Vikings.Server.API;

public class ReportMailShortInfo : ReportMailBattleBlock
{
	public ReportMailShortInfo() : base("ShortInfo")
	{

	}

	private readonly EZData.Property<string> _privateLocationNameProperty = new EZData.Property<string>();
	public EZData.Property<string> LocationNameProperty { get { return _privateLocationNameProperty; } }
	public string LocationName { get { return LocationNameProperty.GetValue(); } set { LocationNameProperty.SetValue(value); } }

	private readonly EZData.Property<string> _privateLocationProperty = new EZData.Property<string>();
	public EZData.Property<string> LocationProperty { get { return _privateLocationProperty; } }
	/// <summary>
	/// Write-only setter that updates three bound values together: the formatted coordinate text
	/// from Helper.CoordToUIString and the separate X and Y integers.
	/// </summary>
	public Point Location { set { LocationProperty.SetValue(Helper.CoordToUIString(value)); LocationX = value.X; LocationY = value.Y; } }

	private readonly EZData.Property<int> _privateLocationXProperty = new EZData.Property<int>();
	public EZData.Property<int> LocationXProperty { get { return _privateLocationXProperty; } }
	public int LocationX { get { return LocationXProperty.GetValue(); } set { LocationXProperty.SetValue(value); } }

	private readonly EZData.Property<int> _privateLocationYProperty = new EZData.Property<int>();
	public EZData.Property<int> LocationYProperty { get { return _privateLocationYProperty; } }
	public int LocationY { get { return LocationYProperty.GetValue(); } set { LocationYProperty.SetValue(value); } }

	private readonly EZData.Property<string> _privateDateTextProperty = new EZData.Property<string>();
	public EZData.Property<string> DateTextProperty { get { return _privateDateTextProperty; } }
	public string DateText { get { return DateTextProperty.GetValue(); } set { DateTextProperty.SetValue(value); } }

	private readonly EZData.Property<string> _privateTimeTextProperty = new EZData.Property<string>();
	public EZData.Property<string> TimeTextProperty { get { return _privateTimeTextProperty; } }
	public string TimeText { get { return TimeTextProperty.GetValue(); } set { TimeTextProperty.SetValue(value); } }

	private readonly EZData.Property<int> _privateReportIconProperty = new EZData.Property<int>();
	public EZData.Property<int> ReportIconProperty { get { return _privateReportIconProperty; } }
	public int ReportIcon { get { return ReportIconProperty.GetValue(); } set { ReportIconProperty.SetValue(value); } }

	/// <summary>
	/// Picks map coordinates and a kingdom id with the same type checks as AddSimpleInfo, then
	/// navigates there. If GetReportLocation returns null, the defaults of zero are sent, so the
	/// navigation target becomes point (0, 0) in kingdom 0.
	/// </summary>
	public void GoToPosition()
	{
		var x = 0;
		var y = 0;
		var kingdomId = 0;
		if (this.Mail.IsAlliance)
		{
			var loc = this.Mail.Battle.Defender.User.Location;
			x = loc.Point.X;
			y = loc.Point.Y;
			kingdomId = loc.KingdomId;
		}
		else if (this.Mail.Type == MailType.Reinforce && this.Mail.Reinforce != null)
        {
			x = this.Mail.Reinforce.Receiver.User.Location.Point.X;
			y = this.Mail.Reinforce.Receiver.User.Location.Point.Y;
			kingdomId = this.Mail.Reinforce.Receiver.User.Location.KingdomId;
        }
        else if (this.Mail.Type == MailType.Recall)
        {
			x = CoreBase.Game.User.CurrentCity.Point.X;
			y = CoreBase.Game.User.CurrentCity.Point.Y;
			kingdomId = CoreBase.Game.User.CurrentCity.KingdomId;
		}
        else if (this.Mail.Type == MailType.MonsterDefeat)
        {
			// The point comes from the mail's user location, but the kingdom is always the
			// viewer's current city kingdom, so the target is taken to be in the player's own
			// kingdom.
			x = this.Mail.User.Location.Point.X;
			y = this.Mail.User.Location.Point.Y;
			kingdomId = CoreBase.Game.User.CurrentCity.KingdomId;
		}
        else if (this.Mail.Type == MailType.MonsterLoss)
        {
			if (this.Mail.User != null && this.Mail.User.Location.IsMonsterLair)
            {
				x = this.Mail.User.Location.Point.X;
				y = this.Mail.User.Location.Point.Y;
				kingdomId = CoreBase.Game.User.CurrentCity.KingdomId;
            }
			else
            {
				x = this.Mail.MonsterFail.Defender.User.Location.Point.X;
				y = this.Mail.MonsterFail.Defender.User.Location.Point.Y;
				kingdomId = CoreBase.Game.User.CurrentCity.KingdomId;
			}
			
		}
		else
        {
			var loc = GetReportLocation();
			if (loc != null)
			{
				x = loc.Point.X;
				y = loc.Point.Y;
				kingdomId = loc.KingdomId;
			}
		}

		CoreBase.Game.KingdomManager.NavigateToLocation(new Point(x, y, kingdomId), true);
	}

	/// <summary>
	/// The alliance branch shows the opposing player's name as ActionText. It uses the defender's
	/// point as the location and fixes the icon to 0 for an attacker win and 1 otherwise. Date and
	/// time are filled for every mail kind.
	/// </summary>
	protected override void CreateControls()
	{
		base.CreateControls();

		if (this.Mail.IsAlliance)
		{
			if (this.Mail.AllianceType == MessageType.Defense)
			{
				ActionText = this.Mail.Battle.Attacker.User.Name;
				LocationName = Language.ReportsMoreDetailed_Dialogs.Attacked;
			}
			else
			{
				ActionText = this.Mail.Battle.Defender.User.Name;
				LocationName = Language.ReportsMoreDetailed_Dialogs.Defended;
			}

			ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 0 : 1;
			Location = this.Mail.Battle.Defender.User.Location.Point;
		}
		else
		{
			AddSimpleInfo();
		}

		// Renders the mail date as day/month/four-digit year and the time as 24-hour
		// hours:minutes, with two-digit padding.
		DateText = String.Format("{0:dd}/{0:MM}/{0:yyyy}", this.Mail.Date);
		TimeText = String.Format("{0:HH}:{0:mm}", this.Mail.Date);
	}

	/// <summary>
	/// Loot mails call this. The default gives icon 10, the same icon used for battle
	/// reinforcements and recalls. A subclass can pick another icon here.
	/// </summary>
	protected virtual void SetResourceCollectIcon()
	{
		ReportIcon = 10;
	}

	/// <summary>
	/// Icons come in win/loss pairs: normal 0/1, spy 2/3, storm 4/5, assault 6/7, with drop and
	/// Tekt attacks reusing 0/1 and 4/5. Reinforce direction gives 8 or 9, and 10 is the neutral
	/// icon. Any battle or mail type not listed leaves ReportIcon at its previous value.
	/// </summary>
	private void AddSimpleInfo()
	{
		switch (this.Mail.Type)
		{
			case MailType.Battle:
				switch (this.Mail.Battle.Type)
				{
					case BattleMailType.NormalAttack:
						ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 0 : 1;
						break;
					case BattleMailType.Storm:
						ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 4 : 5;
						break;
					case BattleMailType.Assault:
						ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 6 : 7;
						break;
					case BattleMailType.Spy:
						ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 2 : 3;
						break;
					case BattleMailType.Reinforce:
						ReportIcon = 10;
						break;
					case BattleMailType.DropAttack:
						ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 0 : 1;
						break;
					case BattleMailType.TektAttack:
						ReportIcon = (this.Mail.Battle.ResultType == BattleResultType.AttackerWin) ? 4 : 5;
						break;
				}
				break;
			case MailType.Reinforce:
				// A reinforce mail with no reinforce data returns here before ActionText or any
				// location field is set.
				if(this.Mail.Reinforce == null)
                {
					return;
                }
				ReportIcon = (this.Mail.Reinforce.Direction == ReinforceDirection.ToTarget) ? 8 : 9;
				break;
			case MailType.MonsterDefeat:
				// The damage ratio becomes a percentage rounded up and capped at 100. Only a
				// result of exactly 0 selects the loss icon 1; the cap does not change which icon
				// is chosen.
				var percentHealth = Math.Ceiling((this.Mail.Monster.Damage / this.Mail.Monster.DictionaryInfo.MaxHealth) * 100d);
				if (percentHealth > 100)
					percentHealth = 100;
				ReportIcon = percentHealth == 0 ? 1 : 0;
				break;
			case MailType.ReinforceFail:
				ReportIcon = 9;
				break;
			case MailType.AttackFail:
				ReportIcon = 1;
				break;
			case MailType.SpyFail:
				ReportIcon = 7;
				break;
			case MailType.Loot:
				SetResourceCollectIcon();
				break;
			case MailType.Recall:
				ReportIcon = 10;
				break;
			case MailType.AssaultFail:
				ReportIcon = 1;
				break;
			case MailType.MonsterLoss:
				ReportIcon = 1;
				break;
		}

		// Default label; the monster branches below replace it.
		ActionText = Language.ReportsMoreDetailed_Dialogs.Target;

		if (this.Mail.Type == MailType.Reinforce)
		{
			LocationName = this.Mail.Reinforce.Receiver.User.Location.Name;
			Location = this.Mail.Reinforce.Receiver.User.Location.Point;
		}
		else if (this.Mail.Type == MailType.Recall)
		{
			LocationName = CoreBase.Game.User.CurrentCity.Name;
			Location = CoreBase.Game.User.CurrentCity.Point;
		}
		else if (this.Mail.Type == MailType.MonsterDefeat)
		{
			ActionText = Language.ReportsMoreDetailed_Dialogs.TargetInvaders;
			if (!this.Mail.User.Location.IsMonsterLair)
			{
				// Looks up the monster's localized name for the current language. If the monster
				// is missing or has no entry for that language, the literal text "null" is shown.
				var name = Monster != null && Monster.DictionaryInfo.Names.ContainsKey(LanguageInitializer.currentLang) ? Monster.DictionaryInfo.Names[LanguageInitializer.currentLang] : "null";
				LocationName = name;
			}
			else
			{
				LocationName = Language.InvadersReport_Dialog.InvaderLair;
			}

			Location = this.Mail.User.Location.Point;
		}
		else if (this.Mail.Type == MailType.MonsterLoss)
		{
			// Uses the same test as GoToPosition, so a loss at a lair shows and navigates to the
			// lair. Otherwise both show and navigate to the MonsterFail defender's location.
			if (this.Mail.User != null && this.Mail.User.Location.IsMonsterLair)
            {
				ActionText = Language.CommandCenter_MarchMoreDetailed_Screen.Target;
				LocationName = Language.InvadersReport_Dialog.InvaderLair;
				Location = this.Mail.User.Location.Point;
			}
			else
            {
				ActionText = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted;
				LocationName = String.Empty;
				Location = this.Mail.MonsterFail.Defender.User.Location.Point;

			}
			

		}
		else
		{
			// When no location can be found, LocationName and Location stay unset and the block
			// shows no target place.
			var loc = GetReportLocation();
			if (loc != null)
			{
				if (loc.Type == Braredex.Vikings.Server.API.Dictionary.LocationType.None)
				{
					LocationName = String.Empty;
				}
				else if (loc.IsMonsterLair)
				{
					LocationName = Language.InvadersReport_Dialog.InvaderLair;
				}
				else
				{
					// A resource tile is labelled with the localized name of its type, indexed by
					// the enum's integer value. Other locations show their own name.
					LocationName = IsResourceLocation(loc.Type) ? Language.Locations.Name[(int)loc.Type].Value : loc.Name;
				}
				Location = loc.Point;
			}
		}
	}

	/// <summary>
	/// The mail's own user location always takes precedence. Otherwise the location comes from the
	/// data for the mail type: plain battle mails give null, and a reinforce mail without reinforce
	/// data also gives null.
	/// </summary>
	private Data.LocationData GetReportLocation()
	{
		if (this.Mail.User != null) return this.Mail.User.Location;

		switch (this.Mail.Type)
		{
			case MailType.Battle:
				return null;
			case MailType.Reinforce:
				return this.Mail.Reinforce == null ? null : this.Mail.Reinforce.Receiver.User.Location;
			case MailType.ReinforceFail:
				return this.Mail.ReinforceFail.Defender.User.Location;
			case MailType.AttackFail:
				return this.Mail.AttackFail.Defender.User.Location;
			case MailType.SpyFail:
				return this.Mail.SpyFail.Defender.User.Location;
			case MailType.AssaultFail:
				return this.Mail.AssaultFail.Defender.User.Location;
			case MailType.Loot:
				return this.Mail.Loot.Location;
		}

		return null;
	}

	/// <summary>
	/// The eight resource-tile types whose label in AddSimpleInfo comes from the type name table
	/// rather than the location's own name.
	/// </summary>
	private Boolean IsResourceLocation(Braredex.Vikings.Server.API.Dictionary.LocationType type)
	{
		switch (type)
		{
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Forest:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Quarry:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.IronMine:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Plain:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Arable:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Gold:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Gelidus:
			case Braredex.Vikings.Server.API.Dictionary.LocationType.Food:
				return true;
			default:
				return false;
		}
	}
}
