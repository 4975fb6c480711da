/*
 * Chat tab for the kingdom battle competition room. Above the shared message list it shows a
 * running-competition header, or an end header once the competition is completed. It rebuilds
 * these when CompetitionsManager reports the competition opened or changed status. Deleting the
 * tracked competition clears the room and leaves only the end header, and alliance removal tears
 * down the chat controls. Clean detaches every manager and server handler that CreateControls
 * attached.
 */
using Data;

using Braredex.Vikings.Server.API;
using Braredex.Vikings.Server.API.Dictionary;

public class CompetitionChatTab : BaseChatTab
{
	private DynamicControl				_warningMessage;
	private VBorderSpacingControl		_spacingoControl;
	private CompetitionChatHeader		_chatHeader;
	private CompetitionChatEndHeader	_chatEndHeader;
	private CompetitionOverChatControl	_competitionOver;

	/// <summary>
	/// The id is captured in CreateControls; DeletedHandler compares against it, not against the
	/// manager's current id.
	/// </summary>
	private int _currentCompetitionId;

	public CompetitionChatTab() : base(ChatRoomType.Competition)
	{

	}

	public override void Clean()
	{
		base.Clean();

		CoreBase.Server.Alliance.AllianceRemoved -= this.AllianceOnAllianceRemoved;
		CoreBase.Server.Alliance.AllianceRemoveUser -= this.AllianceRemoveUserHandler;


		CoreBase.Game.CompetitionsManager.Opened -= this.EventOpenedHandler;
		CoreBase.Game.CompetitionsManager.UpdateStatus -= this.EventUpdateStatusHandler;
		CoreBase.Game.CompetitionsManager.Deleted -= this.DeletedHandler;
	}

	private void DeletedHandler(int v)
	{
		// Deletions of other competitions are ignored. After a match, the chat controls are not
		// rebuilt, so only the end header remains.
		if (v == _currentCompetitionId)
		{
			RemoveChatControls();

			CoreBase.Game.ChatManager.ClearRoom(ChatRoomType.Competition);

			this._chatEndHeader = new CompetitionChatEndHeader();
			this.AddChild(this._chatEndHeader);

			this.ParentPanel.Update();
		}
	}

	protected override void CreateControls()
	{
		base.CreateControls();

		// This spacer is added first so that it sits above the header. RemoveChatControls removes
		// it, and UpdateCompetition does not add it back.
		this._spacingoControl = new VBorderSpacingControl(10);
		this.AddChild(this._spacingoControl);

		CompetitionData competitionData;
		CoreBase.Game.User.Competitions.TryGetValue(CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, out competitionData);


		_currentCompetitionId = CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId;

		// With no entry for this id, no header is added, but the chat controls below are still
		// built.
		if (competitionData != null)
		{
			if (competitionData.CompetitionStatus != CompetitionStatus.Completed)
			{
				this._chatHeader = new CompetitionChatHeader(competitionData);
				this.AddChild(this._chatHeader);
			}
			else
			{
				this._chatEndHeader = new CompetitionChatEndHeader();
				this.AddChild(this._chatEndHeader);
			}
		}

		CoreBase.Server.Alliance.AllianceRemoveUser += this.AllianceRemoveUserHandler;
		CoreBase.Server.Alliance.AllianceRemoved += this.AllianceOnAllianceRemoved;


		CoreBase.Game.CompetitionsManager.Opened += this.EventOpenedHandler;
		CoreBase.Game.CompetitionsManager.UpdateStatus += this.EventUpdateStatusHandler;
		CoreBase.Game.CompetitionsManager.Deleted += this.DeletedHandler;


		this.AddChatControls();
	}

	private void UpdateCompetition()
	{
		CompetitionData competitionData;
		CoreBase.Game.User.Competitions.TryGetValue(CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, out competitionData);

		if (competitionData != null)
		{
			if (competitionData.CompetitionStatus != CompetitionStatus.Completed)
			{
				// An existing header is refreshed in place. Otherwise the tab is rebuilt as
				// remove, add header, add chat controls, in that order so the header stays on top.
				if (this._chatHeader == null)
				{
					this.RemoveChatControls();

					this._chatHeader = new CompetitionChatHeader(competitionData);
					this.AddChild(this._chatHeader);
					this.AddChatControls();

					this.ParentPanel.Update();
				}
				else
				{
					this._chatHeader.UpdateCompetitionData(competitionData);
				}
			}
			else
			{
				// A completed status always rebuilds with the end header, even when one is already
				// shown.
				this.RemoveChatControls();

				this._chatEndHeader = new CompetitionChatEndHeader();
				this.AddChild(this._chatEndHeader);
				this.AddChatControls();

				this.ParentPanel.Update();
			}
		}
	}

	private void EventUpdateStatusHandler(CompetitionData v)
	{
		this.UpdateCompetition();
	}

	private void EventOpenedHandler(CompetitionData v)
	{
		this.UpdateCompetition();
	}

	private void AllianceOnAllianceRemoved()
	{
		this.RemoveChatControls();
	}

	private void AllianceRemoveUserHandler()
	{
		// This reads User.Alliance.Id, so User.Alliance must be non-null when a member is removed.
		CoreBase.Game.AllianceManager.GetAllianceInfo(CoreBase.Game.User.Alliance.Id);
	}

	protected override void AddChatControls()
	{
		base.AddChatControls();

		// Stored messages are loaded after the base builds the container they are added to.
		this.CreateMessages();
	}

	private void AddCompetitionOver()
	{
		this._spacingoControl = new VBorderSpacingControl(300);
		this.AddChild(this._spacingoControl);


		CompetitionData competitionData;
		CoreBase.Game.User.Competitions.TryGetValue(CoreBase.Game.CompetitionsManager.KingdomBattleCompetitionId, out competitionData);

		this._competitionOver = new CompetitionOverChatControl(competitionData);
		this.AddChild(this._competitionOver);
	}

	protected override void RemoveChatControls()
	{
		// Each control is removed only if present; the base then removes the message list and
		// input.
		if (this._spacingoControl != null)
		{
			this.RemoveChild(this._spacingoControl);
			this._spacingoControl.Clean();
		}

		if (this._chatHeader != null)
		{
			this.RemoveChild(this._chatHeader);
			this._chatHeader.Clean();
		}

		if (this._competitionOver != null)
		{
			this.RemoveChild(this._competitionOver);
			this._competitionOver.Clean();
		}

		if (this._chatEndHeader != null)
		{
			this.RemoveChild(this._chatEndHeader);
			this._chatEndHeader.Clean();
		}


		this._spacingoControl = null;

		base.RemoveChatControls();
	}

	protected override BaseMessage CreateMessage(ChatData message)
	{
		return IoCSetup.Resolve<BaseMessage>(message, this._chatFieldControl, true);
	}
}
