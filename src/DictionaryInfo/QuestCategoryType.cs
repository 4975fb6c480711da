namespace DictionaryInfo
{
    /// <summary>
    /// Категория квеста
    /// </summary>
    public enum QuestCategoryType
    {
        Undefined,
        Personal,
        DailyQuest,
        GlobalQuest
    }
}
