/*
 * One quest in the quest list: its group's icon and its name. A tap opens the quest; a quest whose
 * task is done shows the award button, which takes the reward (act.qsc). "active" marks a quest
 * that can be opened from the list; "inCompletedGroup" one listed among the done quests.
 */
using DictionaryInfo;
using EZData;
using UnityEngine;

public class QuestListItem : DynamicControl
{
    /// <summary>
    /// All nine backing Properties live as long as the item; SetContent overwrites six of them,
    /// while ClickEffectEnable and the two GameObject properties are driven by presses and by the
    /// prefab.
    /// </summary>
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateIconProperty = new Property<string>();
    private readonly Property<string> _privateAwardButtonTextProperty = new Property<string>();
    private readonly Property<bool> _privateAwardVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateArrowVisibleProperty = new Property<bool>();
    private readonly Property<bool> _privateIsCompletedGroupProperty = new Property<bool>();
    private readonly Property<bool> _privateClickEffectEnableProperty = new Property<bool>();
    private readonly Property<GameObject> _privateTutorialRectGameObjectProperty = new Property<GameObject>();
    private readonly Property<GameObject> _privateAwardButtonGameObjectProperty = new Property<GameObject>();

    /// <summary>
    /// Delegates to SetContent, so an item built here and one refilled later through SetContent end
    /// in the same state; iconName defaults to empty.
    /// </summary>
    public QuestListItem(QuestBase quest, bool active, bool inCompletedGroup = false, string iconName = "")
        : base("Quests/QuestListItem")
    {
        SetContent(quest, active, inCompletedGroup, iconName);
    }

    /// <summary>
    /// May be null: then the title is empty, no award button shows, and Click and AwardClick do
    /// nothing.
    /// </summary>
    public QuestBase Quest { get; private set; }

    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    public Property<string> IconProperty { get { return _privateIconProperty; } }
    public string Icon { get { return IconProperty.GetValue(); } set { IconProperty.SetValue(value); } }

    public Property<string> AwardButtonTextProperty { get { return _privateAwardButtonTextProperty; } }
    public string AwardButtonText { get { return AwardButtonTextProperty.GetValue(); } set { AwardButtonTextProperty.SetValue(value); } }

    public Property<bool> AwardVisibleProperty { get { return _privateAwardVisibleProperty; } }
    public bool AwardVisible { get { return AwardVisibleProperty.GetValue(); } set { AwardVisibleProperty.SetValue(value); } }

    public Property<bool> ArrowVisibleProperty { get { return _privateArrowVisibleProperty; } }
    public bool ArrowVisible { get { return ArrowVisibleProperty.GetValue(); } set { ArrowVisibleProperty.SetValue(value); } }

    public Property<bool> IsCompletedGroupProperty { get { return _privateIsCompletedGroupProperty; } }
    public bool IsCompletedGroup { get { return IsCompletedGroupProperty.GetValue(); } set { IsCompletedGroupProperty.SetValue(value); } }

    public Property<bool> ClickEffectEnableProperty { get { return _privateClickEffectEnableProperty; } }
    public bool ClickEffectEnable { get { return ClickEffectEnableProperty.GetValue(); } set { ClickEffectEnableProperty.SetValue(value); } }

    /// <summary>The item's background, which the tutorial spotlights; bound from the prefab.</summary>
    public Property<GameObject> TutorialRectGameObjectProperty { get { return _privateTutorialRectGameObjectProperty; } }
    public GameObject TutorialRectGameObject { get { return TutorialRectGameObjectProperty.GetValue(); } set { TutorialRectGameObjectProperty.SetValue(value); } }

    /// <summary>The award button; bound from the prefab.</summary>
    public Property<GameObject> AwardButtonGameObjectProperty { get { return _privateAwardButtonGameObjectProperty; } }
    public GameObject AwardButtonGameObject { get { return AwardButtonGameObjectProperty.GetValue(); } set { AwardButtonGameObjectProperty.SetValue(value); } }

    public void SetContent(QuestBase quest, bool active, bool inCompletedGroup, string iconName)
    {
        Quest = quest;
        // The name is looked up by quest id among the localized quest names and passed through
        // Helper.LocalizedToNGUIString before it reaches the label.
        Title = quest != null ? Helper.LocalizedToNGUIString(Language.Quests.QuestsName[quest.Id]) : string.Empty;
        Icon = iconName;
        ArrowVisible = active;
        IsCompletedGroup = inCompletedGroup;
        // The button text is always the same take label, whatever the quest's status.
        AwardButtonText = Language.Common.Take;
        // Read once, when SetContent runs: the button does not follow later status changes unless
        // SetContent is called again.
        AwardVisible = quest != null && CoreBase.Game.User.Quests.GetQuestStatus(quest.Id) == QuestStatus.Completed;
    }

    public void Click()
    {
        // Opens the quest whether or not the item was made active; active only shows the arrow.
        if (Quest != null)
            PanelManager.OpenQuest(Quest);
    }

    public void AwardClick()
    {
        // Three guards: no quest, the button hidden, or Server.BasePlugin.IsWaitCommand set; any
        // one of them makes the tap do nothing.
        if (Quest == null || !AwardVisible || Server.BasePlugin.IsWaitCommand)
            return;
        // The item does not hide its button after sending; AwardVisible changes only when
        // SetContent runs again.
        CoreBase.Server.Quest.Close(Quest.Id);
    }

    public void PressStart()
    {
        // PressStart and PressEnd are a pair: the click effect stays on from the press until its
        // release.
        ClickEffectEnable = true;
    }

    public void PressEnd()
    {
        ClickEffectEnable = false;
    }
}
