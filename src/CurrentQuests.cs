/*
 * Tracks quest statuses received as lists of ids and derives three views from the global quest
 * dictionary: one recommended quest, the completed list, and up to MAX_COMPLETE_QUESTS_COUNT shown
 * quests per category. Statuses live only in _questStatuses, where a missing id means Active.
 * CompleteQuests and CloseQuests write into that dictionary and then call Update, which rebuilds
 * the views in a fixed order because the category step must exclude the recommended quest. If the
 * game dictionary or its quests are not loaded yet, Update does nothing and the previous views
 * remain.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

public class CurrentQuests
{
    /// <summary>
    /// Caps each category list built in UpdateCategoryQuests, and that list holds both Active and
    /// Completed quests.
    /// </summary>
    public const int MAX_COMPLETE_QUESTS_COUNT = 5;
    private Dictionary<QuestCategory, ICollection<DictionaryInfo.QuestBase>> _categoryQuests;
    private readonly Dictionary<int, QuestStatus> _questStatuses = new Dictionary<int, QuestStatus>();

    public CurrentQuests()
    {
        Completed = new Collection<DictionaryInfo.QuestBase>();
        InitCategoryQuestsDictionary();
    }

    public DictionaryInfo.QuestBase Recommended { get; private set; }

    public ICollection<DictionaryInfo.QuestBase> Completed { get; private set; }

    public Dictionary<int, QuestStatus> QuestStatuses
    {
        get { return _questStatuses; }
    }

    /// <summary>
    /// Every enum value gets a list at construction and on each rebuild, so any category returns a
    /// list, which may be empty.
    /// </summary>
    public ICollection<DictionaryInfo.QuestBase> this[QuestCategory category]
    {
        get { return _categoryQuests[category]; }
    }

    /// <summary>
    /// True when every category list is empty, which also holds before the first Update that finds
    /// the quest dictionary loaded.
    /// </summary>
    public bool IsAllQuestsFinished
    {
        get
        {
            foreach (QuestCategory category in Enum.GetValues(typeof (QuestCategory)))
            {
                ICollection<DictionaryInfo.QuestBase> categoryQuests;
                if (_categoryQuests.TryGetValue(category, out categoryQuests) && categoryQuests.Count != 0)
                    return false;
            }

            return true;
        }
    }

    private void InitCategoryQuestsDictionary()
    {
        _categoryQuests = new Dictionary<QuestCategory, ICollection<DictionaryInfo.QuestBase>>();
        foreach (QuestCategory category in Enum.GetValues(typeof (QuestCategory)))
        {
            _categoryQuests[category] = new List<DictionaryInfo.QuestBase>();
        }
    }

    public void CompleteQuests(IEnumerable<int> questIds)
    {
        foreach (var questId in questIds)
        {
            // A later call for the same id overwrites the earlier status.
            QuestStatuses[questId] = QuestStatus.Completed;
        }

        Update();
    }

    public void CloseQuests(IEnumerable<int> questIds)
    {
        foreach (var questId in questIds)
        {
            QuestStatuses[questId] = QuestStatus.Closed;
        }

        Update();
    }

    public QuestStatus GetQuestStatus(int id)
    {
        QuestStatus questStatus;
        // Ids never reported by CompleteQuests or CloseQuests count as Active.
        return QuestStatuses.TryGetValue(id, out questStatus) ? questStatus : QuestStatus.Active;
    }

    public void Update()
    {
        if (CoreBase.Game.Dictionary == null || CoreBase.Game.Dictionary.Quests == null)
            return;

        UpdateRecommendedQuest();
        UpdateCompletedQuests();
        UpdateCategoryQuests();
    }

    private void UpdateRecommendedQuest()
    {
        var recommendedQuests = new List<DictionaryInfo.QuestBase>();
        foreach (var quest in CoreBase.Game.Dictionary.Quests.Values)
        {
            if (quest.RecommendedSortId > 0)
                recommendedQuests.Add(quest);
        }

        // Quests with RecommendedSortId of 0 or below never take part. Example: quest A with 1
        // (closed) and quest B with 3 (enabled, active) sort as A, B; A is skipped and B becomes
        // Recommended.
        recommendedQuests.Sort((i1, i2) => (i1.RecommendedSortId.CompareTo(i2.RecommendedSortId)));

        // Reset first so that Recommended ends up null when no quest qualifies.
        Recommended = null;
        for (int i = 0; i < recommendedQuests.Count; i++)
        {
            var quest = recommendedQuests[i];

            var isEnabled = quest.Enabled;
            var isQuestActive = GetQuestStatus(quest.Id) == QuestStatus.Active;
            var isRecommended = isEnabled && isQuestActive;

            if (isRecommended)
            {
                Recommended = quest;
                return;
            }
        }
    }

    private void UpdateCompletedQuests()
    {
        // Holds only enabled quests with Completed status, in SortId order. Closed quests are left
        // out here, though GetCompletedQuestCount counts them.
        Completed = new List<DictionaryInfo.QuestBase>();
        DictionaryInfo.Dictionary dictionary = CoreBase.Game.Dictionary;
        List<DictionaryInfo.QuestBase> quests = new List<DictionaryInfo.QuestBase>(dictionary.Quests.Values);
        quests.Sort((item1, item2) => item1.SortId.CompareTo(item2.SortId));
        for (int i = 0; i < quests.Count; i++)
        {
            DictionaryInfo.QuestBase quest = quests[i];

            var isEnabled = quest.Enabled;
            var isQuestCompleted = GetQuestStatus(quest.Id) == QuestStatus.Completed;
            var isCompleted = isEnabled && isQuestCompleted;

            if (isCompleted)
                Completed.Add(quest);
        }
    }

    private void UpdateCategoryQuests()
    {
        // Recreating the dictionary drops the lists from the previous run.
        InitCategoryQuestsDictionary();

        DictionaryInfo.Dictionary dictionary = CoreBase.Game.Dictionary;
        List<DictionaryInfo.QuestBase> quests = new List<DictionaryInfo.QuestBase>(dictionary.Quests.Values);
        quests.Sort((item1, item2) => item1.SortId.CompareTo(item2.SortId));
        for (int i = 0; i < quests.Count; i++)
        {
            DictionaryInfo.QuestBase quest = quests[i];

            // Quest 975 is never listed in any category.
            if (quest.Id == 975) continue;

            var isEnabled = quest.Enabled;
            var isQuestActive = GetQuestStatus(quest.Id) == QuestStatus.Active ||
                                GetQuestStatus(quest.Id) == QuestStatus.Completed;
            var isNotRecommended = quest != Recommended;
            var isAchievement = quest.Id == 986;

            // Keeps enabled quests that are Active or Completed, skipping the recommended quest
            // and quest 986.
            if (!isEnabled || !isQuestActive || !isNotRecommended || isAchievement) continue;

            ICollection<DictionaryInfo.QuestBase> categoryQuests = _categoryQuests[quest.Category];
            // Quests arrive in SortId order, so each category keeps its first five by SortId and
            // drops the rest.
            if (categoryQuests.Count == MAX_COMPLETE_QUESTS_COUNT)
                continue;

            categoryQuests.Add(quest);
        }
    }

    public int GetCompletedQuestCount()
    {
        int completedQuestCount = 0;
        // Counts every stored Closed or Completed status, including ids that are disabled or
        // absent from the quest dictionary.
        foreach (var questStatus in _questStatuses.Values)
            if (questStatus == QuestStatus.Closed || questStatus == QuestStatus.Completed)
                completedQuestCount++;
        return completedQuestCount;
    }
}
