/*
 * A quest list window. CreateControls builds a fixed frame, fills the list once, subscribes to
 * quest changes and then raises Created. Each change schedules a rebuild one frame later. A
 * rebuild updates the recommended quest and refills the scroll with up to five completed quests,
 * then each category's unfinished quests. Quest 986 is left out of both lists. Subclasses can
 * track completed items through CleanCompletedList, AddcompletedQuestToList and
 * CompletedQuestsList, and can change spacing through AddLastSpacing.
 */
using System;
using System.Collections.Generic;

using Braredex.Vikings.Server.API.Dictionary;

public class QuestListPanel : CaptionPanel
{
	/// <summary>
	/// Raised at the end of CreateControls, after the first fill and subscription.
	/// </summary>
	public event EmptyHandler Created;

	DynamicControl _background;
	
	QuestListItem _recommended;
	DynamicControl _recommendedSeparator;

	/// <summary>
	/// Not filled here; subclasses fill it through AddcompletedQuestToList, and Clean empties it.
	/// </summary>
	protected List<QuestListItem> CompletedQuestsList;

	protected Scroll _scroll;

	DynamicControl _message;

	IQuestListPanelHelper _helper;

	public QuestListPanel() : base()
	{}

	protected override void CreateControls()
	{
		base.CreateControls();

		_helper = IoCSetup.Resolve<IQuestListPanelHelper>();

		// DontCleanPanel is set so the panel is kept rather than cleaned.
		DontCleanPanel = true;
		Caption = Language.Quests_Dialog.Win_Name;
		// PrepareControls must run before UpdateQuests, which uses _background, _message, _scroll
		// and _recommendedSeparator.
		PrepareControls();
		UpdateQuests();

        CoreBase.Game.QuestManager.Changed += QuestManagerOnChanged;

		if (Created != null)
			Created();
	}

	public override void Clean()
	{
		base.Clean();

		if (CompletedQuestsList != null)
			CompletedQuestsList.Clear();

        CoreBase.Game.QuestManager.Changed -= QuestManagerOnChanged;
	}

	/// <summary>
	/// Stopping the pending wait with the same key first collapses several changes in one frame
	/// into a single rebuild.
	/// </summary>
	void QuestManagerOnChanged(Data.QuestEventData questEventData, QuestChangedType type)
	{
		Helper.StopWait("QuestListPanel.QuestManagerOnChanged");
		Helper.Wait1Frame(UpdateQuests, "QuestListPanel.QuestManagerOnChanged");
	}

	void PrepareControls()
	{
		_background = AddChild(new BackgroundControl());
		_helper.AddTopBorder(_background);
        _helper.AddRecommendedQuest(_background);
        _recommendedSeparator = _helper.AddRecommendedSeparator(_background);
        _message = _background.AddChild<QuestsFinishedMessageBlock>();
        _message.Visible = false;
        _scroll = _background.AddChild<Scroll>();
		_helper.AddBottomBorder(_background);
	}

#region NewActions
	void UpdateQuests()
	{
	    if (CoreBase.Game == null || CoreBase.Game.User == null)
			return;

        // When every quest is finished, the finished message replaces the scroll and no rebuild
        // happens.
        if (CoreBase.Game.User.Quests.IsAllQuestsFinished)
	    {
	        _scroll.Visible = false;
	        _message.Visible = true;
	        return;
	    }

		CleanCompletedList();

		// Layout updates are locked for the whole rebuild and unlocked before the scroll position
		// is restored.
		LockUpdate(true);

		CurrentQuests quests = CoreBase.Game.User.Quests;

		if (quests.Recommended != null)
		{
			bool finished = quests.GetQuestStatus(quests.Recommended.Id) == QuestStatus.Completed;

			// An existing recommended item is refreshed in place; otherwise one is created once
			// and added with _recommendedSeparator as the second argument.
			if (_recommended != null)
				_recommended.SetContent(quests.Recommended, finished, false, string.Empty);
			else
			{
				_recommended = (QuestListItem)_background.AddChild(IoCSetup.Resolve<QuestListItem>(quests.Recommended, finished), _recommendedSeparator);
			}
		}

		// The scroll offset is saved before the children are cleared and restored at the end, so a
		// rebuild keeps the user's place.
		_scroll.SavePosition(string.Empty);
		_scroll.CleanChilds();

        // Works on a copy, so the user's completed collection is not changed. The scan from the
        // end removes only the last entry with Id 986.
        List<DictionaryInfo.QuestBase> compl = new List<DictionaryInfo.QuestBase>(quests.Completed);
		for (int i = compl.Count - 1; i >= 0; i--)
			if (compl[i].Id == 986)
			{
				compl.RemoveAt(i);
				break;
			}

		if (compl.Count > 0)
		{
			_scroll.AddChild(new QuestListCategory(Language.Quests_Dialog.Done, _helper.completedIconName, true));
			_scroll.AddChild(new VBorderSpacingControl(_helper.spaceBetweenItems));

			int count = 0;
			foreach (DictionaryInfo.QuestBase quest in compl)
			{
				if (count == 5) // Show no more than 5 completed quests.
					break;

				if (quest.Id == 986)
					continue;

				++count;

				// For example, with 3 completed quests the third is last, and with 8 the fifth is
				// last.
				bool isLast = count == 5 || count == compl.Count;

				QuestListItem questListItem = new QuestListItem(quest, true, true, _helper.completedIconName);
				AddcompletedQuestToList(questListItem);
				_scroll.AddChild(questListItem);
				AddLastSpacing(isLast);
			}
		}

		// Categories appear in enum declaration order, and the (int) value indexes the localized
		// category names.
		Array categoryTypes = Enum.GetValues(typeof(QuestCategory));
		for (int j = 0; j < categoryTypes.Length; j++)
		{
			QuestCategory category = (QuestCategory)categoryTypes.GetValue(j);

			ICollection<DictionaryInfo.QuestBase> collection = quests[category];

			// First pass: count is the number of unfinished quests and decides whether the
			// category appears. shown excludes 986, so isLast can match the final item actually
			// added.
			int count = 0;
			int shown = 0;
			foreach (DictionaryInfo.QuestBase quest in collection)
			{
				if (CoreBase.Game.User.Quests.GetQuestStatus(quest.Id) != QuestStatus.Completed)
				{
					++count;
					if (quest.Id != 986)
						++shown;
				}
			}
			if (count == 0)
				continue;
			// A category with no icon entry gets an empty icon name.
			string categoryIconName = _helper.categoryIconNames.ContainsKey(category) ? _helper.categoryIconNames[category] : string.Empty;
			_scroll.AddChild(new QuestListCategory(Language.Quests_Dialog.QuestsCategory[(int)category], categoryIconName, false));
			_scroll.AddChild(new VBorderSpacingControl(_helper.spaceBetweenItems));
			count = 0;
			foreach (DictionaryInfo.QuestBase quest in collection)
			{
				if (CoreBase.Game.User.Quests.GetQuestStatus(quest.Id) == QuestStatus.Completed)
					continue;
				if (quest.Id == 986)
					continue;

				++count;

				// For example, with shown equal to 3, the third added item is last.
				bool isLast = count == shown;

				_scroll.AddChild(new QuestListItem(quest, true, false, categoryIconName));

				AddLastSpacing(isLast);
			}
		}

		LockUpdate(false);

		_scroll.RestorePosition(string.Empty);
	}

    /// <summary>
    /// Empty hook; subclasses can reset their completed-item tracking before each rebuild.
    /// </summary>
    protected virtual void CleanCompletedList()
    {}

    protected virtual void AddcompletedQuestToList(QuestListItem quest)
    {}

    /// <summary>
    /// The base version ignores isLast and adds the same spacer after every item.
    /// </summary>
    protected virtual void AddLastSpacing(bool isLast)
    {
        _scroll.AddChild(new VBorderSpacingControl(_helper.spaceBetweenItems));
    }
#endregion
}
