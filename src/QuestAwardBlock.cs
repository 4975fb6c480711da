/*
 * The reward of the quest in the quest panel (PanelData QuestKey): what it gives, and its button:
 * once the quest's task is done it takes the reward (act.qsc) and closes the panel; before, it goes
 * to the task (the panels close; the tutorial spotlights it to start a quest). It follows the quest's
 * status as the server changes it.
 */
using System.Linq;
using DictionaryInfo;
using EZData;
using UnityEngine;

public class QuestAwardBlock : BaseBlock
{
    private readonly Property<string> _privateTitleProperty = new Property<string>();
    private readonly Property<string> _privateAwardsProperty = new Property<string>();
    private readonly Property<string> _privateTakeButtonTextProperty = new Property<string>();
    private readonly Property<bool> _privateTakeButtonVisibleProperty = new Property<bool>();
    private readonly Property<GameObject> _privateTakeQuestButtonGameObjectProperty = new Property<GameObject>();

    private QuestBase _quest;

    public QuestAwardBlock() : base("Quests/QuestAwardBlock")
    {
    }

    public Property<string> TitleProperty { get { return _privateTitleProperty; } }
    public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    public Property<string> AwardsProperty { get { return _privateAwardsProperty; } }
    public string Awards { get { return AwardsProperty.GetValue(); } set { AwardsProperty.SetValue(value); } }

    public Property<string> TakeButtonTextProperty { get { return _privateTakeButtonTextProperty; } }
    public string TakeButtonText { get { return TakeButtonTextProperty.GetValue(); } set { TakeButtonTextProperty.SetValue(value); } }

    public Property<bool> TakeButtonVisibleProperty { get { return _privateTakeButtonVisibleProperty; } }
    public bool TakeButtonVisible { get { return TakeButtonVisibleProperty.GetValue(); } set { TakeButtonVisibleProperty.SetValue(value); } }

    /// <summary>The take button, which the tutorial spotlights; bound from the prefab.</summary>
    public Property<GameObject> TakeQuestButtonGameObjectProperty { get { return _privateTakeQuestButtonGameObjectProperty; } }
    public GameObject TakeQuestButtonGameObject { get { return TakeQuestButtonGameObjectProperty.GetValue(); } set { TakeQuestButtonGameObjectProperty.SetValue(value); } }

    protected override void CreateControls()
    {
        base.CreateControls();

        Title = Language.Quests_Dialog.QuestReward;

        if (!CoreBase.Game.Dictionary.Quests.TryGetValue(Data.QuestKey, out _quest))
            return;

        Awards = string.Join("\n", _quest.Awards.Where(a => a != null)
            .Select(a => string.Format("{0} {1}", a.GetLocalizedDescription(), Helper.FormatNumberWithSeparator(a.Value)))
            .ToArray());
        QuestUpdated();
    }

    protected override void QuestUpdated()
    {
        if (_quest == null)
            return;
        QuestStatus status = CoreBase.Game.User.Quests.GetQuestStatus(_quest.Id);
        TakeButtonText = status == QuestStatus.Completed ? Language.Common.Take : Language.Common.GoTo;
        TakeButtonVisible = status != QuestStatus.Closed;
    }

    public void TakeClick()
    {
        if (_quest == null || !TakeButtonVisible || Server.BasePlugin.IsWaitCommand)
            return;
        if (CoreBase.Game.User.Quests.GetQuestStatus(_quest.Id) != QuestStatus.Completed)
        {
            PanelManager.CloseAll();
            return;
        }
        CoreBase.Server.Quest.Close(_quest.Id);
        PanelManager.Back();
    }
}
