/*
 * Shows one battle-group report mail in a scrolling dialog with previous, next and remove buttons.
 * CreateControls builds the scroll, hint, navigation bar and a waiting block, then listens for
 * MailOpen. When the opened mail's Key matches this dialog's mail, the full copy replaces Mail and
 * UpdateMail fills in the caption and report blocks. Next either fires the base navigation when a
 * following mail is already known, or asks the server for one more mail and waits for MailAdd. The
 * position reached is kept as "currentStartIndex" in Data, so UpdateNavigation and later clicks
 * share it.
 */
using Data;
public class ReportMailDialog : MailDialog
{
	private Scroll _scroll;

	private MailLoadMore _moreBlock;

	private ReportMailNavigationBlock _nav;

	private ReportMailDetailsInformation _detailsInformation;

	private HintControl _hint;

	private int _currentStartIndex;

	/// <summary>
	/// True only when UpdateNavigation got a next mail; when false, Next loads one from the server
	/// instead of moving.
	/// </summary>
	private bool _nexIsEnabled;

	/// <summary>
	/// Set while a server request started by Next is pending, so repeated clicks send only one
	/// request; cleared by MailAddHandler and Clean.
	/// </summary>
	private bool _isWaitingNext;

	private Data.ReportMailData Mail
	{
		get
		{
			return MailData as Data.ReportMailData;
		}
		set
		{
			MailData = value;
		}
	}

	private int MailCount => CoreBase.Game.User.BattleCount;

	public ReportMailDialog(string prefab = "EmptyControlWithBackgroundAndSpace")
		: base(prefab)
	{
	}

	public override void UpdateMail()
	{
		// The lock is held for the whole refresh and released even when the mail is not full;
		// UpdateMail expects Mail.IsFull, which MailOpenHandler sets before calling it.
		LockUpdate(Lock: true);
		if (!Mail.IsFull)
		{
			CoreBase.LogError("Invalid email state");
		}
		else
		{
			UpdateCaption();
			// The waiting block shown since CreateControls gives way to the navigation bar once
			// the full report has arrived.
			_moreBlock.Visible = false;
			_nav.Visible = true;
			AddBlocks();
		}
		LockUpdate(Lock: false);
	}

	public override void UpdateNavigation(Data.MailData prev, Data.MailData next)
	{
		_nav.IsPrevEnabled = prev != null;
		// Next starts enabled only when a next mail is loaded and BattleCount is above zero.
		_nav.IsNextEnabled = (_nexIsEnabled = next != null && MailCount > 0);
		// Without a next mail, the button stays usable while BattleCount exceeds the saved start
		// index, e.g. 20 against 5; _nexIsEnabled stays false, so a click fetches from the server.
		if (next == null)
		{
			_currentStartIndex = Data.Get<int>("currentStartIndex");
			_nav.IsNextEnabled = MailCount > _currentStartIndex;
		}
	}

	public override void Clean()
	{
		if (_hint != null)
		{
			_hint.Clean();
			_hint = null;
		}
		base.Clean();
		// Dropping the MailAdd handler and the waiting flag here ends a Next request still pending
		// when the dialog closes.
		CoreBase.Server.Mail.MailAdd -= MailAddHandler;
		_isWaitingNext = false;
		CoreBase.Server.Mail.MailOpen -= MailOpenHandler;
	}

	protected override void CreateControls()
	{
		base.CreateControls();
		AddUpSpacing();
		_scroll = this.AddChild<Scroll>();
		AddAfterScrollSpacing();
		// The hint is attached to the scroll's instance, so it has to be made after the scroll
		// exists.
		_hint = new HintControl(_scroll.Instance, 19);
		Data.Set("hint", _hint);
		_nav = this.AddChild<ReportMailNavigationBlock>();
		_nav.PrevClicked += PrevClickedHandler;
		_nav.NextClicked += NextClickedHandler;
		_nav.RemoveClicked += RemoveClickedHandler;
		_currentStartIndex = Data.Get<int>("currentStartIndex");
		_moreBlock = _scroll.AddChild<MailLoadMore>();
		// Stays in the waiting state until UpdateMail hides it.
		_moreBlock.IsWaiting = true;
		// MailOpen is what brings the full report; UpdateMail is reached from here only through
		// MailOpenHandler.
		CoreBase.Server.Mail.MailOpen += MailOpenHandler;
	}

	/// <summary>
	/// Overridable spacing hooks let derived dialogs change the gaps above and below the scroll.
	/// </summary>
	protected virtual void AddUpSpacing()
	{
		AddChild(new VBorderSpacingControl(14));
	}

	protected virtual void AddAfterScrollSpacing()
	{
		AddChild(new VBottomBorderSpacingControl(12));
	}

	private void AddBlocks()
	{
		// Reset before the report panels are built so a new report starts at the top; if
		// ShowMailReport returns null, the details handler is not hooked and _detailsInformation
		// keeps its earlier value.
		_scroll.ResetPosition();
		PanelManager.MailReportResult mailReportResult = PanelManager.ShowMailReport(_scroll, Mail);
		if (mailReportResult != null)
		{
			_scroll.Update();
			mailReportResult.DetailsSwitcher.StateChanged += DetailsChangedHandler;
			_detailsInformation = mailReportResult.Details;
		}
	}

	private void UpdateCaption()
	{
		// Picks the caption from the mail type and, for battles, the Victory result; types with no
		// case keep the caption already set, and Collect is titled successful whatever the result.
		switch (Mail.Type)
		{
		case Braredex.Vikings.Server.API.MailType.Battle:
		{
			bool isVictory = Mail.Battle.ResultType == Braredex.Vikings.Server.API.BattleResultType.Victory;
			switch (Mail.Battle.Type)
			{
			case Braredex.Vikings.Server.API.BattleMailType.Attack:
				PanelCaption = (isVictory ? Language.Mail_Dialog.SuccessfulAttack : Language.Mail_Dialog.UnsuccessfulAttack);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Defence:
			case Braredex.Vikings.Server.API.BattleMailType.DefenceWithoutResult:
				PanelCaption = (isVictory ? Language.Mail_Dialog.SuccessfulDefense : Language.Mail_Dialog.UnsuccessfulDefense);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Spy:
				PanelCaption = (isVictory ? Language.Mail_Dialog.SuccessfulEspionage : Language.Mail_Dialog.UnsuccessfulEspionage);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.SpyOnMe:
				PanelCaption = (isVictory ? Language.Mail_Dialog.YouExposedEspionage : Language.Mail_Dialog.EnemySuccessfullyConductedEspionage);
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Collect:
				PanelCaption = Language.Mail_Dialog.SuccessfulCollectionOfResources;
				break;
			case Braredex.Vikings.Server.API.BattleMailType.Adjutant:
				PanelCaption = (isVictory ? Language.Mail_Dialog.SuccessfulOnslaught : Language.Mail_Dialog.UnsuccessfulOnslaught);
				break;
			}
			break;
		}
		case Braredex.Vikings.Server.API.MailType.Reinforce:
			PanelCaption = ((Mail.Reinforce.Direction == Braredex.Vikings.Server.API.ReinforceDirection.Arrive) ? Language.Mail_Dialog.ArrivedReinforcements : Language.Mail_Dialog.YouHaveBeenLeftByReinforcements);
			break;
		case Braredex.Vikings.Server.API.MailType.BattleGold:
			// Gold harvest counts as failed only when all three hold: a gold location, zero gold
			// looted and a completed march.
			PanelCaption = ((DataHelper.IsGoldLocation(Mail.User.Location.Type) && Mail.Loot.Gold == 0 && Mail.Loot.MarchCompleted) ? Language.Mail_Dialog.UnsuccessfulGoldHarvest : Language.Mail_Dialog.SuccessfulCollectionOfResources);
			break;
		case Braredex.Vikings.Server.API.MailType.Resources:
			PanelCaption = Language.Mail_Dialog.ResourcesReceived;
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterBattle:
		{
			// Damage as a percent of MaxHealth, rounded up and capped at 100; when the division
			// gives a fraction, 0.1 becomes 1, so only no damage reaches the Fail caption.
			// Otherwise, health at or below zero after the damage means the invaders were
			// destroyed.
			double damagePercent = System.Math.Ceiling(Mail.Monster.Damage / Mail.Monster.DictionaryInfo.MaxHealth * 100.0);
			if (damagePercent > 100.0)
			{
				damagePercent = 100.0;
			}
			if (damagePercent == 0.0)
			{
				PanelCaption = Language.ReportsMoreDetailed_Dialogs.Fail;
				break;
			}
			PanelCaption = ((!(Mail.Monster.MonsterHealth - Mail.Monster.Damage <= 0.0)) ? Language.ReportsMoreDetailed_Dialogs.Success : Language.InvadersReport_Dialog.InvadersDestroyed);
			break;
		}
		case Braredex.Vikings.Server.API.MailType.MonsterSpy:
		case Braredex.Vikings.Server.API.MailType.BorderBreachedSpy:
		case Braredex.Vikings.Server.API.MailType.BorderBreachedWar:
			PanelCaption = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted;
			break;
		case Braredex.Vikings.Server.API.MailType.BorderBreachedAssault:
			PanelCaption = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted;
			break;
		case Braredex.Vikings.Server.API.MailType.MonsterBattleWithoutResult:
			PanelCaption = Language.ReportsMoreDetailed_Dialogs.ActionNotCompleted;
			break;
		}
	}

	private void DetailsChangedHandler(bool visible)
	{
		// Locks only if the caller has not already done so, so a change raised during UpdateMail
		// does not release the outer lock early.
		bool isUpdateLocked = IsUpdateLocked;
		if (!isUpdateLocked)
		{
			LockUpdate(Lock: true);
		}
		_detailsInformation.Toggle();
		// The scroll jumps back to the top only when the details are not moving forward.
		if (!_detailsInformation.Forward)
		{
			_scroll.ResetPosition();
		}
		if (!isUpdateLocked)
		{
			LockUpdate(Lock: false);
		}
	}

	private void PrevClickedHandler()
	{
		FirePrevClicked();
	}

	private void NextClickedHandler()
	{
		// Example: BattleCount 20 and start index 5 send 14 and 1 to RequestDialogs, then the
		// index becomes 6 and is written back to Data for UpdateNavigation.
		if (!_nexIsEnabled)
		{
			if (_isWaitingNext)
			{
				return;
			}
			_isWaitingNext = true;
			CoreBase.Server.Mail.MailAdd += MailAddHandler;
			CoreBase.Server.Mail.RequestDialogs(Braredex.Vikings.Server.API.MailGroup.Battle, MailCount - _currentStartIndex - 1, 1);
			_currentStartIndex++;
			Data.Set("currentStartIndex", _currentStartIndex);
		}
		else
		{
			FireNextClicked();
		}
	}

	private void RemoveClickedHandler()
	{
		FireRemoveClicked();
	}

	private void MailOpenHandler(MailReportEventData data)
	{
		for (int i = 0; i < data.List.Count; i++)
		{
			Data.ReportMailData reportMailData = data.List[i];
			// Only the entry whose Key equals this dialog's mail is taken; it replaces the shown
			// mail, is marked full, and the dialog is rebuilt.
			if (!(reportMailData.Key != Mail.Key))
			{
				Mail = reportMailData;
				Mail.IsFull = true;
				UpdateMail();
			}
		}
	}

	private void MailAddHandler(MailReportEventData data)
	{
		// Unsubscribes first so only the first MailAdd after a request moves the dialog on.
		CoreBase.Server.Mail.MailAdd -= MailAddHandler;
		_isWaitingNext = false;
		FireNextClicked();
	}
}
