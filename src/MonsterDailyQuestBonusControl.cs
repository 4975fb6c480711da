/*
 * Shows a competition info panel built from the CompetitionData passed in under the "competition"
 * key. CreateControls reads that data once to fill the title, the remaining time and, when a URL
 * is given, a web-loaded icon. FrameUpdate then refreshes the time text every frame from the same
 * stored object. BackClick plays a close sound and returns to the previous panel.
 */
using UnityEngine;
using EZData;

public class MonsterDailyQuestBonusControl : DynamicControl
{
    CompetitionData _competitionData;
    #region Binding props
    readonly Property<string> _privateTimeTextProperty = new Property<string>(); public Property<string> TimeTextProperty { get { return _privateTimeTextProperty; } } public string TimeText { get { return TimeTextProperty.GetValue(); } set { TimeTextProperty.SetValue(value); } }

    readonly Property<Texture2D> _privateItemIconProperty = new Property<Texture2D>(); public Property<Texture2D> ItemIconProperty { get { return _privateItemIconProperty; } }
    public Texture2D ItemIcon
    {
        get { return ItemIconProperty.GetValue(); }
        set { ItemIconProperty.SetValue(value); }
    }

    readonly Collection<MonsterItem> _privateSkins = new Collection<MonsterItem>(false); public Collection<MonsterItem> Skins { get { return _privateSkins; } }

    readonly Property<string> _privateTitleProperty = new Property<string>(); public Property<string> TitleProperty { get { return _privateTitleProperty; } } public string Title { get { return TitleProperty.GetValue(); } set { TitleProperty.SetValue(value); } }

    #endregion

    public MonsterDailyQuestBonusControl() : base("Quest/MonsterCompetitionInfo")
    { }

    protected override void CreateControls()
    {
        base.CreateControls();
        _competitionData = Data.Get<CompetitionData>("competition");
        // Falls back to a visible placeholder naming the current language when the description has
        // no entry for it, so a missing translation shows on screen instead of throwing.
        Title =  _competitionData.Description.ContainsKey(LanguageInitializer.currentLang) ? _competitionData.Description[LanguageInitializer.currentLang] : "LOCALIZATION IS EMPTY FOR LANGUAGE " + LanguageInitializer.currentLang;            
        TimeText = Helper.SecondsToString(_competitionData.RemainingTime, " ");

        // With an empty IconUrl no load starts and ItemIcon keeps whatever value it already had.
        if (_competitionData.IconUrl.Length > 0)
        {
            MonsterDailyQuestBonusControl cur = this;
            Helper.LoadWebTexture(_competitionData.IconUrl, ItemIconProperty, null, cur);    
        }
    }


    protected override void FrameUpdate()
    {
        base.FrameUpdate();
        // FrameUpdate can run before CreateControls has stored the data, so the refresh is skipped
        // until it exists.
        if (_competitionData == null) return;
        TimeText = Helper.SecondsToString(_competitionData.RemainingTime, " ");
    }

    public void BackClick()
    {
        SoundManager.Instance.PlaySoundByName("window_close", false);
        PanelManager.Back();
    }

    void AddElement(MonsterItem item)
    {
        // Stops adding at five items; any later items are dropped without notice.
        if (Skins.Count == 5) return;
        Skins.Add(item);
    }
}
