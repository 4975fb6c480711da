/*
 * Supplies icon names for completed quests and for each QuestCategory, the item spacing, and the
 * borders and recommended quest block for quest list layouts.
 */
using System.Collections.Generic;

public interface IQuestListPanelHelper
{
    string completedIconName { get; } 
    Dictionary<QuestCategory, string> categoryIconNames { get; } 
    int spaceBetweenItems { get; }
    void AddTopBorder(DynamicControl layout);
    void AddRecommendedQuest(DynamicControl layout);
    DynamicControl AddRecommendedSeparator(DynamicControl layout);
    void AddBottomBorder(DynamicControl layout);
}
